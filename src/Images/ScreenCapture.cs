using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows;

namespace Testing.Helpers.Images
{
    /// <summary>
    /// Captures a region of a window through GDI, with coordinates in screen pixels.
    /// </summary>
    public static class ScreenCapture
    {
        private static class NativeMethods
        {
            [DllImport("user32.dll", SetLastError = false)]
            public static extern IntPtr GetWindowDC(IntPtr hWnd);

            [DllImport("user32.dll", SetLastError = false)]
            public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);


            [DllImport("user32.dll", SetLastError = false)]
            public static extern IntPtr GetWindowRect(IntPtr hWnd, ref RECT rect);


            /// <summary>
            /// GetWindowRect fills right and bottom here; the fields named width and height hold
            /// those coordinates and not sizes.
            /// </summary>
            public struct RECT
            {
                public int left;
                public int top;
                public int width;
                public int height;
            }
        }

        private static class SafeNativeMethods
        {
            /// <summary>
            /// The raster operation that copies the source pixels unchanged.
            /// </summary>
            public const Int32 SRCCOPY = 0x00CC0020;

            /// <summary>
            /// BitBlt - fastest way copying images.
            /// </summary>
            [DllImport("gdi32.dll", SetLastError = false)]
            public static extern bool BitBlt(IntPtr hObject,
            Int32 nXDest,
            Int32 nYDest,
            Int32 nWidth,
            Int32 nHeight,
            IntPtr hObjectSource,
            Int32 nXSrc,
            Int32 nYSrc,
            Int32 dwRop);

            /// <summary>
            /// CreateCompatibleBitmap
            /// </summary>
            [DllImport("gdi32.dll", SetLastError = false)]
            public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC,
            Int32 nWidth,
            Int32 nHeight);

            /// <summary>
            /// CreateCompatibleDC
            /// </summary>
            [DllImport("gdi32.dll", SetLastError = false)]
            public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

            /// <summary>
            /// DeleteDC
            /// </summary>
            [DllImport("gdi32.dll", SetLastError = false)]
            public static extern bool DeleteDC(IntPtr hDC);

            /// <summary>
            /// DeleteObject
            /// </summary>
            [DllImport("gdi32.dll", SetLastError = false)]
            public static extern bool DeleteObject(IntPtr hObject);

            /// <summary>
            /// SelectObject
            /// </summary>
            [DllImport("gdi32.dll", SetLastError = false)]
            public static extern IntPtr SelectObject(
            IntPtr hDC,
            IntPtr hObject);
        }

        /// <summary>
        /// Capture images from the specified window.
        /// </summary>
        /// <param name="handle">Window handle.</param>
        /// <param name="rect">Capture rect.</param>
        public static Image CaptureImage(IntPtr handle, Rect rect)
        {
            IntPtr winDc = NativeMethods.GetWindowDC(handle);

            NativeMethods.RECT winRect = new NativeMethods.RECT();
            // The window origin is needed because the window DC is positioned relative to the
            // top-left corner of the window and not of the screen.
            NativeMethods.GetWindowRect(handle, ref winRect);

            // The fractional WPF Rect values are truncated to whole pixels.
            NativeMethods.RECT shotRect = new NativeMethods.RECT()
            {
                left = (int)rect.Left,
                top = (int)rect.Top,
                width = (int)rect.Width,
                height = (int)rect.Height
            };

            //Retrieve the handle of a memory device context whose properties match those of the specified device context 
            //and it selects the width and height of the screenshot
            var hMemoryDc = SafeNativeMethods.CreateCompatibleDC(winDc);
            var hBitmap = SafeNativeMethods.CreateCompatibleBitmap(winDc, shotRect.width, shotRect.height);
            var preBitmap = SafeNativeMethods.SelectObject(hMemoryDc, hBitmap);

            //Bit block transfer of the device context data into our memory device context, creates a screenshot
            SafeNativeMethods.BitBlt(hMemoryDc, 0, 0, shotRect.width, shotRect.height, winDc, shotRect.left - winRect.left, shotRect.top - winRect.top, SafeNativeMethods.SRCCOPY);

            //Select the bitmap object from memory device context back 
            SafeNativeMethods.SelectObject(hMemoryDc, preBitmap);
            //Clean up, deletion of unmanaged resources
            SafeNativeMethods.DeleteDC(hMemoryDc);
            NativeMethods.ReleaseDC(handle, winDc);

            // FromHbitmap copies the pixels into a managed bitmap, so the GDI bitmap can be
            // deleted right after.
            Image image = Image.FromHbitmap(hBitmap);
            SafeNativeMethods.DeleteObject(hBitmap);

            return image;
        }

        /// <summary>
        /// Capture images from the specified window and save into a file.
        /// </summary>
        /// <param name="handle">Window handle.</param>
        /// <param name="rect">Capture rect. An empty rect saves a blank 1x1 image.</param>
        /// <param name="filename">File name.</param>
        /// <param name="format">File format.</param>
        public static void CaptureImageToFile(IntPtr handle,
        Rect rect, string filename,
        ImageFormat format)
        {
            Image image;
            // An empty Rect has negative infinite size, which would break the pixel conversion, so
            // a 1x1 placeholder is saved instead.
            if (rect == Rect.Empty)
            {
                image = new Bitmap(1, 1);
            }
            else
            {
                image = ScreenCapture.CaptureImage(handle, rect);
            }
            using (image)
            {
                image.Save(filename, format);
            }
        }

    }
}
