/*
 * Crops a 20 by 10 bitmap whose left half is red and whose right half, x 10 to 19, is blue. The
 * rect (8, 2, 6, 4) covers source x 8 to 13 and y 2 to 5. Cropped pixel (1, 0) maps to source (9,
 * 2), which is red, and (2, 3) maps to source (10, 5), which is blue.
 */
using System.Drawing;
using NUnit.Framework;
using Testing.Helpers.Images;

namespace Testing.Helpers.Tests.Images
{
    [TestFixture]
    public class CropImageHelperTests
    {
        [Test]
        public void CropImageCopiesTheArea()
        {
            using (var image = new Bitmap(20, 10))
            {
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    graphics.Clear(Color.Red);
                    graphics.FillRectangle(Brushes.Blue, 10, 0, 10, 10);
                }

                using (var cropped = (Bitmap)CropImageHelper.CropImage(image, new Rectangle(8, 2, 6, 4)))
                {
                    Assert.AreEqual(new Size(6, 4), cropped.Size);
                    Assert.AreEqual(Color.Red.ToArgb(), cropped.GetPixel(1, 0).ToArgb());
                    Assert.AreEqual(Color.Blue.ToArgb(), cropped.GetPixel(2, 3).ToArgb());
                }
            }
        }
    }
}
