/*
 * Three tests run the OpenGL canvas on the shared UI thread. The first checks that init, resize
 * and render run on one thread that is not the UI thread, that mouse input reaches the point cloud
 * view, and that this thread ends when the form closes. The second checks Load, one paint per
 * paint message, and that drawing goes on after the handle is recreated or at a rate below one
 * frame a second. The third checks that a canvas with a failed context reports why and never
 * renders.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using OGLCanvas;
using Xunit;

namespace K2MapKit.Tests
{
    public unsafe class CanvasTests
    {
        [Fact]
        public void CanvasRunsItsEventsOnItsOwnThreadUntilTheWindowCloses()
        {
            Ui.Run(() =>
            {
                Scene.Sensor();
                PointCloudForm form = new PointCloudForm();
                OpenGLCanvas canvas = Ui.Get<OpenGLCanvas>(form, "pointCloudCanvas");
                PointCloudView* view = (PointCloudView*)Ui.Pointer(form, "pointCloudView");
                ConcurrentDictionary<string, int> threads = new ConcurrentDictionary<string, int>();
                canvas.OpenGLInit += (s, e) => threads["init"] = Thread.CurrentThread.ManagedThreadId;
                canvas.OpenGLResize += (s, e) => threads["resize"] = Thread.CurrentThread.ManagedThreadId;
                canvas.OpenGLRender += (s, e) => threads["render"] = Thread.CurrentThread.ManagedThreadId;
                form.Show();
                // Waiting for all three events before the asserts, since resize and render can
                // still be pending after a few frames.
                Ui.Until(() => canvas.RenderedFrameCount > 5 && threads.Count == 3);
                // One distinct id means init, resize and render all ran on the same thread.
                Assert.Single(threads.Values.Distinct());
                Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, threads["render"]);
                // The resize handler has passed the canvas width on to the view.
                Assert.Equal(canvas.Width, view->width);

                // mouse button, move and wheel reach the form's handlers
                Ui.Call(canvas, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0));
                Ui.Call(canvas, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 150, 100, 0));
                Ui.Call(canvas, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 150, 100, 0));
                // A 50 pixel drag to the right must leave yaw at exactly 20 and the button state
                // cleared by the mouse-up.
                Ui.Until(() => view->yaw == 20f && !view->mouseDown);
                float distance = view->distance;
                // A wheel delta of 120 must bring the camera nearer.
                Ui.Call(canvas, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 100, 100, 120));
                Ui.Until(() => view->distance < distance);

                // The thread is taken before Close so the test can still check that it stops
                // afterwards.
                Thread thread = Ui.Get<Thread>(canvas, "ActionThread");
                form.Close();
                Ui.Until(() => !thread.IsAlive);
            });
        }

        /// <summary>
        /// A canvas that counts the paint messages it gets and its paints.
        /// </summary>
        class CountingCanvas : OpenGLCanvas
        {
            public int PaintMessages, Paints;

            protected override void WndProc(ref Message m)
            {
                PaintMessages += m.Msg == 15 ? 1 : 0;
                base.WndProc(ref m);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Paints++;
                base.OnPaint(e);
            }

            /// <summary>
            /// Makes the protected RecreateHandle callable from the test.
            /// </summary>
            public void Recreate() => RecreateHandle();
        }

        [Fact]
        public void CanvasLoadsPaintsOnceAMessageAndDrawsOnThroughAHandleRecreation()
        {
            Ui.Run(() =>
            {
                // a window disposed before it was shown
                new PointCloudPlaybackForm().Dispose();

                Form form = new Form();
                CountingCanvas canvas = new CountingCanvas { Text = "canvas", Dock = DockStyle.Fill };
                bool loaded = false;
                canvas.Load += (s, e) => loaded = true;
                form.Controls.Add(canvas);
                form.Show();
                Ui.WaitFrames(canvas, 3);
                Assert.True(loaded);

                int messages = canvas.PaintMessages;
                canvas.Invalidate();
                // Each paint message must lead to exactly one OnPaint, neither skipped nor
                // doubled.
                Ui.Until(() => canvas.PaintMessages > messages);
                Assert.Equal(canvas.PaintMessages, canvas.Paints);

                canvas.Recreate();
                Ui.WaitFrames(canvas, 3);

                // under one frame a second: a frame every 1/0.9 s
                canvas.MaxFrameRate = 0.9f;
                // At 0.9 frames a second two frames take about 2.2 s, well inside Until's 15 s
                // limit.
                Ui.WaitFrames(canvas, 2);
                form.Close();
            });
        }

        [Fact]
        public void CanvasWithoutAContextShowsWhyAndTheWindowStaysUsable()
        {
            Ui.Run(() =>
            {
                Form form = new Form();
                // With Stereo set, context creation fails on this machine, and the error text must
                // name stereo.
                OpenGLCanvas canvas = new OpenGLCanvas { Text = "canvas", Stereo = true, Dock = DockStyle.Fill };
                bool rendered = false;
                canvas.OpenGLRender += (s, e) => rendered = true;
                form.Controls.Add(canvas);
                form.Show();
                Ui.Until(() => Ui.Get<string>(canvas, "ErrorMessage") != null);
                Assert.Contains("stereo", Ui.Get<string>(canvas, "ErrorMessage"));
                Assert.False(Ui.Get<bool>(canvas, "Activated"));
                // Waits 300 ms so that any render that would still happen gets the chance to fire.
                Ui.Wait(300);
                Assert.False(rendered);
                form.Close();
                Assert.True(form.IsDisposed);
            });
        }
    }
}
