/*
 * Tests an ImageButton by driving its inner face control through non-public Control event methods
 * and sampling one painted pixel to see which colour pair the face uses in each mouse state. Raise
 * invokes a protected handler by reflection, and Face renders the face into an offscreen bitmap
 * and reads the pixel back.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SetupManager.Tests
{
    public class ButtonTests
    {
        static void Raise(Control c, string handler, EventArgs e)
        {
            // The On* method is looked up on Control but invoked on the face, so virtual dispatch
            // runs the face's own override as if the event had really fired.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e });
        }

        static Color Face(ImageButton.ImageButton b)
        {
            using (var bmp = new Bitmap(b.Width, b.Height))
            {
                Control face = b.Controls[0];
                using (var g = Graphics.FromImage(bmp))
                {
                    Raise(face, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, b.Width, b.Height)));
                }
                // Each colour pair has equal top and bottom colours, so whatever gradient is
                // drawn, the sampled pixel near the corner must show that one colour.
                return bmp.GetPixel(3, 3);
            }
        }

        [Fact]
        public void ButtonPaintsItsFaceInTheColoursOfItsState()
        {
            var b = new ImageButton.ImageButton();
            b.ButtonUpTopColour = b.ButtonUpBottomColour = Color.Red;
            b.ButtonPressedTopColour = b.ButtonPressedBottomColour = Color.Blue;
            Control face = b.Controls[0];

            Assert.Equal(Color.Red.ToArgb(), Face(b).ToArgb());

            // Enter is raised before the press so the face sees the same event order a real
            // pointer would produce.
            Raise(face, "OnMouseEnter", EventArgs.Empty);
            Raise(face, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.Equal(Color.Blue.ToArgb(), Face(b).ToArgb());

            // Leaving alone, with no mouse-up, is expected to return the face to its up colours.
            Raise(face, "OnMouseLeave", EventArgs.Empty);
            Assert.Equal(Color.Red.ToArgb(), Face(b).ToArgb());
        }
    }
}
