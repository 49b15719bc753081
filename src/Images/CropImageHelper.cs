using System.Drawing;

namespace Testing.Helpers.Images
{
    /// <summary>
    /// Crops by copying, so the input image is left unchanged.
    /// </summary>
    public static class CropImageHelper
    {
        /// <summary>
        /// Crop an image.
        /// </summary>
        /// <param name="img">An initial image.</param>
        /// <param name="cropArea">A crop area.</param>
        /// <returns>A cropped image.</returns>
        public static Image CropImage(Image img, Rectangle cropArea)
        {
            // Converts the image to a Bitmap first, since Clone with a crop rectangle exists only
            // on Bitmap; a cropArea outside the image throws.
            using (var bitmapImage = new Bitmap(img))
            {
                return bitmapImage.Clone(cropArea, bitmapImage.PixelFormat);
            }
        }
    }
}
