/*
 * Drives the surface tracker window end to end: it picks four ground-plane corners with simulated
 * clicks, takes snapshots and a timed recording, and reads the file back to check which pixels
 * were kept. Recording files are read as fixed-size frames, so frame n starts at byte n times
 * Frame. Depth of the served scene encodes which source frame was used, which lets the test
 * compare file pixels against the exact input. The steps depend on order: the corners must be set
 * and the volume calculated before any snapshot, and each snapshot appends to the same file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using OGLCanvas;
using Xunit;

namespace K2MapKit.Tests
{
    public unsafe class SurfaceRecorderTests
    {
        /// <summary>
        /// Bytes per recorded frame: two per pixel of depth, then four per pixel of colour, so the
        /// colour block starts at Frame / 3, which is W * H * 2.
        /// </summary>
        const int Frame = Scene.W * Scene.H * 6;

        /// <summary>
        /// Depth value at pixel (u, v) of the given frame, read from a copy of that frame's bytes.
        /// </summary>
        static int Pixel(byte[] file, int frame, int u, int v) => Scene.Depth(file.FrameAt(frame), u, v);

        [Fact]
        public void RecorderWritesTheFramesCutToTheVolumeOverTheCorners()
        {
            Ui.Run(() =>
            {
                Scene.Sensor();
                SurfaceTrackerForm form = new SurfaceTrackerForm();
                OpenGLCanvas canvas = Ui.Get<OpenGLCanvas>(form, "pointCloudCanvas");
                PointCloudView* view = (PointCloudView*)Ui.Pointer(form, "pointCloudView");
                InteractionVolume* volume = (InteractionVolume*)Ui.Pointer(form, "surfaceVolume");
                string folder = Path.Combine(Scene.Folder, "surface");
                string recording = Path.Combine(folder, "surface.k2mk");
                Directory.CreateDirectory(folder);
                form.Show();
                // Waits for a first frame and for the view to match the canvas width, so that
                // click positions map onto the scene.
                Ui.Until(() => view->hasFrame && view->width == canvas.Width);

                Ui.Get<Button>(form, "setGroundPlanebutton").PerformClick();
                Assert.Equal(1, view->drawMode);
                foreach (var (u, v) in new[] { (101, 81), (410, 81), (410, 342), (101, 342) })
                {
                    var (x, y) = Scene.SensorViewPixel(u, v, canvas.Width, canvas.Height);
                    // SensorViewPixel gives y counted from the bottom, as the view's corner setter
                    // takes it, while mouse events count from the top, hence the flip.
                    Ui.Call(canvas, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x, canvas.Height - y, 0));
                }
                Ui.Until(() => volume->calculated);

                // Sets the save folder and its flag directly, so the snapshot writes to
                // surface.k2mk in that folder.
                Ui.Set(form, "savePath", folder);
                Ui.Set(form, "pathSet", true);
                Ui.Get<Button>(form, "snapshotButton").PerformClick();
                byte[] file = File.ReadAllBytes(recording);
                Assert.Equal(Frame, file.Length);
                // Depth at (150, 100) is taken as 2000 plus four times the scene frame index: a
                // depth of 2008 selects Frames[2].
                byte[] served = Scene.Frames[(Pixel(file, 0, 150, 100) - 2000) / 4];
                // Points one pixel outside the clicked corners, such as (100, 80), are still
                // expected to keep their depth and the second colour byte.
                foreach (var (u, v) in new[] { (100, 80), (411, 343), (240, 200), (150, 300) })
                {
                    Assert.Equal(Scene.Depth(served, u, v), Pixel(file, 0, u, v));
                    int colour = Frame / 3 + 4 * (v * Scene.W + u);
                    Assert.Equal(served[colour + 1], file[colour + 1]);
                }
                // Two pixels outside the corners, and the top-left pixels, must come out as zero
                // in both depth and colour.
                foreach (var (u, v) in new[] { (99, 200), (412, 200), (250, 79), (0, 0), (1, 0) })
                {
                    Assert.Equal(0, Pixel(file, 0, u, v));
                    Assert.Equal(0, file[Frame / 3 + 4 * (v * Scene.W + u) + 1]);
                }

                // the object stands 100 mm over the plane: 50 mm above it cut it off
                Ui.Get<TextBox>(form, "aboveTextBox").Text = "50";
                Ui.Get<Button>(form, "recalcButton").PerformClick();
                Ui.Get<Button>(form, "snapshotButton").PerformClick();
                file = File.ReadAllBytes(recording);
                Assert.Equal(2 * Frame, file.Length);
                Assert.Equal(0, Pixel(file, 1, 240, 200));
                // The pixel that identifies the served frame must still have depth, so only the
                // object is cut.
                Assert.NotEqual(0, Pixel(file, 1, 150, 100));

                // padding or an interval that is no number is refused with a message, and the window goes on
                Ui.Get<TextBox>(form, "aboveTextBox").Text = "5O";
                foreach (string button in new[] { "recalcButton", "setGroundPlanebutton" })
                {
                    Func<bool> told = Ui.CloseWhenShown("Volume Padding");
                    Ui.Get<Button>(form, button).PerformClick();
                    Assert.True(told());
                }
                // The refused padding leaves the volume's above value at 50, and no corner setting
                // is started.
                Assert.Equal(50f, volume->above);
                Assert.Equal(-1, Ui.Get<int>(form, "settingPoints"));
                Ui.Get<TextBox>(form, "aboveTextBox").Text = "50";
                Ui.Get<TextBox>(form, "intervalTextBox").Text = "one";
                Func<bool> refused = Ui.CloseWhenShown("Begin Recording");
                Ui.Get<Button>(form, "startButton").PerformClick();
                Assert.True(refused());
                Assert.False(Ui.Get<bool>(form, "recording"));
                // The window must keep rendering after the refusal.
                Ui.WaitFrames(canvas, 3);

                Ui.Get<TextBox>(form, "intervalTextBox").Text = "1";
                Stopwatch watch = Stopwatch.StartNew();
                Ui.Get<Button>(form, "startButton").PerformClick();
                // With an interval of 1, the first four frames are asserted to take at least one
                // second.
                Ui.Until(() => new FileInfo(recording).Length / Frame >= 4);
                Assert.True(watch.ElapsedMilliseconds >= 1000);
                Ui.Get<Button>(form, "stopButton").PerformClick();
                long recorded = new FileInfo(recording).Length / Frame;
                // After Stop, a second and five more rendered frames must not add any frame to the
                // file.
                Ui.Wait(1000);
                Ui.WaitFrames(canvas, 5);
                Assert.Equal(recorded, new FileInfo(recording).Length / Frame);
                form.Close();
            });
        }
    }

    static class Bytes
    {
        /// <summary>
        /// Copies the frame-th block of W * H * 6 bytes; frame 1 starts at byte Frame, and
        /// Array.Copy throws if the file is shorter.
        /// </summary>
        public static byte[] FrameAt(this byte[] file, int frame)
        {
            byte[] one = new byte[Scene.W * Scene.H * 6];
            System.Array.Copy(file, frame * one.Length, one, 0, one.Length);
            return one;
        }
    }
}
