using System;
using System.Runtime.InteropServices;
using OGLCanvas;

namespace K2MapKit.Tests
{
    /// <summary>
    /// Reads what a canvas drew, on its own thread, right after the form's render handler.
    /// </summary>
    class Readback
    {
        /// <summary>
        /// glReadPixels comes from libGL.so.1, so this works only where that library loads.
        /// </summary>
        [DllImport("libGL.so.1")]
        static extern void glReadPixels(int x, int y, int width, int height, uint format, uint type, byte[] pixels);

        readonly OpenGLCanvas canvas;
        /// <summary>
        /// Set on the test thread and cleared on the canvas thread, so it is volatile.
        /// </summary>
        volatile bool wanted;
        byte[] pixels;
        int width, height;

        public Readback(OpenGLCanvas canvas)
        {
            this.canvas = canvas;
            canvas.OpenGLRender += (sender, e) =>
            {
                if (wanted)
                {
                    // Rows come back starting from the bottom of the window.
                    glReadPixels(0, 0, width, height, 0x1908 /* RGBA */, 0x1401 /* unsigned byte */, pixels);
                    wanted = false;
                }
            };
        }

        /// <summary>
        /// How many pixels of a frame drawn after this call have the colour.
        /// </summary>
        public int Count(Func<byte, byte, byte, bool> colour)
        {
            // A frame already under way when wanted is set may predate the caller's change, so
            // only the second read is counted.
            for (int take = 0; take < 2; take++)
            {
                width = canvas.Width;
                height = canvas.Height;
                // The buffer is sized again on each call, so a resized canvas still fits.
                pixels = new byte[width * height * 4];
                wanted = true;
                Ui.Until(() => !wanted);
            }
            int count = 0;
            for (int i = 0; i < pixels.Length; i += 4)
            {
                // The fourth byte, alpha, is not looked at.
                count += colour(pixels[i], pixels[i + 1], pixels[i + 2]) ? 1 : 0;
            }
            return count;
        }

        public static bool Red(byte r, byte g, byte b) => r > 150 && g < 80 && b < 80;
        public static bool Yellow(byte r, byte g, byte b) => r > 200 && g > 200 && b < 60;
        public static bool Background(byte r, byte g, byte b) => r < 30 && g < 30 && b < 45;
    }
}
