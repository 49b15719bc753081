/*
 * Shows a real red form with an 80 by 50 blue panel and captures a screen rect that extends 10
 * pixels past the panel on every side. It checks the result both directly from CaptureImage and
 * after a PNG round trip through CaptureImageToFile. AssertShowsThePanel checks the pixels on each
 * side of the panel's corners, so an image shifted or scaled by even one pixel fails. TearDown
 * disposes the form so that no window outlives a test.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;
using Testing.Helpers.Images;
using Rect = System.Windows.Rect;

namespace Testing.Helpers.Tests.Images
{
    /// <summary>
    /// Captures a real window: a red form with a blue panel, shown on the X display (Xvfb).
    /// </summary>
    [TestFixture]
    public class ScreenCaptureTests
    {
        private Form _form;
        private Rect _aroundPanel;

        [SetUp]
        public void SetUp()
        {
            _form = new Form
            {
                StartPosition = FormStartPosition.Manual,
                Location = new Point(50, 60),
                Size = new Size(300, 200),
                BackColor = Color.Red
            };
            var panel = new Panel { Location = new Point(40, 30), Size = new Size(80, 50), BackColor = Color.Blue };
            _form.Controls.Add(panel);
            _form.Show();
            // Message pumping for about half a second lets the window map and paint before the
            // screen is read.
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(25);
            }

            // The panel lies 10 pixels inside the rect on every side.
            Point panelOnScreen = panel.PointToScreen(Point.Empty);
            // The panel's origin is taken in screen coordinates, so the rect is 100 by 70: the
            // panel's 80 by 50 plus 10 on each side.
            _aroundPanel = new Rect(panelOnScreen.X - 10, panelOnScreen.Y - 10, 100, 70);
        }

        [TearDown]
        public void TearDown()
        {
            _form.Dispose();
        }

        /// <summary>
        /// Blue runs from pixel 10 to 10 + 80 - 1 = 89 across and to 10 + 50 - 1 = 59 down. Points
        /// (9, 9) and (90, 60) sit just outside the panel and must be red.
        /// </summary>
        private static void AssertShowsThePanel(Bitmap image)
        {
            Assert.AreEqual(new Size(100, 70), image.Size);
            Assert.AreEqual(Color.Red.ToArgb(), image.GetPixel(9, 9).ToArgb());
            Assert.AreEqual(Color.Blue.ToArgb(), image.GetPixel(10, 10).ToArgb());
            Assert.AreEqual(Color.Blue.ToArgb(), image.GetPixel(89, 59).ToArgb());
            Assert.AreEqual(Color.Red.ToArgb(), image.GetPixel(90, 60).ToArgb());
        }

        [Test]
        public void CaptureImageShowsTheWindowInTheRect()
        {
            using (var image = (Bitmap)ScreenCapture.CaptureImage(_form.Handle, _aroundPanel))
            {
                AssertShowsThePanel(image);
            }
        }

        [Test]
        public void CaptureImageToFileSavesTheImage()
        {
            string folder = StubState.NewFolder();
            string path = Path.Combine(folder, "shot.png");
            string emptyPath = Path.Combine(folder, "empty.png");

            ScreenCapture.CaptureImageToFile(_form.Handle, _aroundPanel, path, ImageFormat.Png);
            // An empty rect is still expected to produce a file, holding a 1 by 1 image.
            ScreenCapture.CaptureImageToFile(_form.Handle, Rect.Empty, emptyPath, ImageFormat.Png);

            using (var image = new Bitmap(path))
            using (var empty = new Bitmap(emptyPath))
            {
                // RawFormat shows that the file was written in the requested format.
                Assert.AreEqual(ImageFormat.Png, image.RawFormat);
                AssertShowsThePanel(image);
                Assert.AreEqual(new Size(1, 1), empty.Size);
            }
        }
    }
}
