/*
 * Drives the playback window through a three-frame recording. It loads the file, checks the frame
 * label and the first frame on screen, plays until the view wraps back to frame 0, then stops and
 * checks that view and label stay still. A one-frame file is loaded last. view->points[2] is the
 * depth of pixel (0, 0), which Scene sets to 1000 + 10k for frame k.
 */
using System.Windows.Forms;
using K2MapKit.MKVDKF_FFI2;
using OGLCanvas;
using Xunit;

namespace K2MapKit.Tests
{
    public unsafe class PlaybackTests
    {
        [Fact]
        public void PlaybackLoadsPlaysAndStopsARecording()
        {
            Ui.Run(() =>
            {
                PointCloudPlaybackForm form = new PointCloudPlaybackForm();
                OpenGLCanvas canvas = Ui.Get<OpenGLCanvas>(form, "pointCloudCanvas");
                PointCloudView* view = ((RecordedPointCloudView*)Ui.Pointer(form, "recordedPointCloudView"))->view;
                Label label = Ui.Get<Label>(form, "frameNumbersLabel");
                Readback drawn = new Readback(canvas);
                form.Show();
                Ui.Until(() => canvas.RenderedFrameCount > 2);
                // Before any file is loaded the view has no frame, though the canvas is already
                // drawing.
                Assert.False(view->hasFrame);

                Ui.Call(form, "loadFile", Scene.Write("three.k2mk", Scene.Frames));
                Assert.Equal("1 / 3", label.Text);
                Ui.Until(() => view->hasFrame);
                Assert.Equal(1000f, view->points[2]);
                Assert.True(drawn.Count(Readback.Red) > 1000);

                Ui.Get<Button>(form, "playButton").PerformClick();
                // Frames must follow in order, 1010 then 1020, and after the last one come back to
                // 1000.
                Ui.Until(() => view->points[2] == 1010f);
                Ui.Until(() => view->points[2] == 1020f);
                Ui.Until(() => view->points[2] == 1000f);
                Ui.Wait(400);
                Assert.InRange(Ui.Get<float>(form, "time"), 0f, 0.1f);

                Ui.Get<Button>(form, "stopButton").PerformClick();
                Ui.Wait(150);
                float held = view->points[2];
                string shown = label.Text;
                Ui.Wait(400);
                Assert.Equal(held, view->points[2]);
                Assert.Equal(shown, label.Text);
                // The label number follows from the held depth: 1010 gives (10) / 10 + 1 = 2, so
                // "2 / 3".
                Assert.Equal((int)(held - 1000) / 10 + 1 + " / 3", label.Text);

                // a recording of one frame, as "Record Single Image" writes it
                Ui.Call(form, "loadFile", Scene.Write("one.k2mk", Scene.Frames[2]));
                Assert.Equal("1 / 1", label.Text);
                // The single frame is Scene.Frames[2], so its marker depth is 1020.
                Ui.Until(() => view->points[2] == 1020f);
                form.Close();
            });
        }
    }
}
