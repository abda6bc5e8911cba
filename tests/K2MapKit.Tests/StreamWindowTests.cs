/*
 * Runs the stream window against the scene sensor. The first test reads back drawn pixels to check
 * the colour toggle, mesh mode, the sensor view overlays, the FPS label and pause. The second
 * pauses, exports points and mesh as PLY, and compares the vertices with a pinhole projection of
 * the frame and the face count with a neighbour depth rule.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OGLCanvas;
using Xunit;

namespace K2MapKit.Tests
{
    public unsafe class StreamWindowTests
    {
        static void Check(Form form, string box, bool on) => Ui.Get<CheckBox>(form, box).Checked = on;

        [Fact]
        public void StreamWindowShowsTheSensorWithItsDrawOptionsAndPause()
        {
            Ui.Run(() =>
            {
                Scene.Sensor();
                PointCloudForm form = new PointCloudForm();
                OpenGLCanvas canvas = Ui.Get<OpenGLCanvas>(form, "pointCloudCanvas");
                PointCloudView* view = (PointCloudView*)Ui.Pointer(form, "pointCloudView");
                Readback drawn = new Readback(canvas);
                form.Show();
                Ui.Until(() => view->hasFrame);

                // Each Count waits for frames drawn after it is called, so it sees the effect of
                // the change just made.
                Assert.True(drawn.Count(Readback.Red) > 1000);
                Check(form, "drawColorCheckBox", false);
                Assert.Equal(0, drawn.Count(Readback.Red));
                int points = drawn.Count((r, g, b) => !Readback.Background(r, g, b));
                Ui.Get<RadioButton>(form, "drawMeshRadioButton").Checked = true;
                // The mesh fills the gaps between points, so it must cover clearly more
                // non-background pixels than the points alone.
                Assert.True(drawn.Count((r, g, b) => !Readback.Background(r, g, b)) > points * 1.5);

                Ui.Get<Button>(form, "sensorViewButton").PerformClick();
                Assert.Equal(0, drawn.Count((r, g, b) => r > 240 && g < 20 && b < 20));
                Check(form, "drawAxesCheckBox", true);
                Assert.True(drawn.Count((r, g, b) => r > 240 && g < 20 && b < 20) > 20);
                Assert.Equal(0, drawn.Count(Readback.Yellow));
                Check(form, "drawExtentsCheckBox", true);
                Assert.True(drawn.Count(Readback.Yellow) > 100);
                Assert.Equal(0, drawn.Count((r, g, b) => r == 76 && g == 153 && b == 255));
                Check(form, "drawSensorCheckBox", true);
                Assert.True(drawn.Count((r, g, b) => r == 76 && g == 153 && b == 255) > 20);

                // More than two seconds, so the render handler's one-second counters have rolled
                // over at least once.
                Ui.Wait(2200);
                string[] fps = Ui.Get<ToolStripStatusLabel>(form, "fpsToolStripStatusLabel").Text.Split(' ');
                Assert.Equal("Cam:", fps[1]);
                Assert.InRange(int.Parse(fps[2]), 1, 31);
                // The draw count is at least the camera count, because every render counts a draw
                // but only new sensor frames count for the camera.
                Assert.True(int.Parse(fps[4]) >= int.Parse(fps[2]));

                Ui.Get<Button>(form, "pauseButton").PerformClick();
                Ui.WaitFrames(canvas, 2);
                float marker = view->points[2];
                Ui.WaitFrames(canvas, 5);
                Assert.Equal(marker, view->points[2]);
                Ui.Get<Button>(form, "pauseButton").PerformClick();
                Ui.Until(() => view->points[2] != marker);
                form.Close();
            });
        }

        [Fact]
        public void ExportsWriteTheFramesPointsAndMeshAsPly()
        {
            Ui.Run(() =>
            {
                Scene.Sensor();
                PointCloudForm form = new PointCloudForm();
                PointCloudView* view = (PointCloudView*)Ui.Pointer(form, "pointCloudView");
                string folder = Path.Combine(Scene.Folder, "ply");
                Directory.CreateDirectory(folder);
                // With a stored path, export skips the folder dialog, which would block the UI
                // thread.
                Ui.Set(form, "savePath", folder);
                Ui.Set(form, "savePathSet", true);
                form.Show();
                Ui.Until(() => view->hasFrame);
                // Pausing first means both exports write the same frame.
                Ui.Get<Button>(form, "pauseButton").PerformClick();
                Ui.Wait(100);
                Ui.Get<Button>(form, "exportPointsToPlyButton").PerformClick();
                Ui.Get<Button>(form, "exportMeshButton").PerformClick();
                form.Close();

                // Single also checks that each export wrote exactly one file.
                string[] points = File.ReadAllLines(Directory.GetFiles(folder, "points_*.ply").Single());
                string[] mesh = File.ReadAllLines(Directory.GetFiles(folder, "mesh_*.ply").Single());
                int header = Array.IndexOf(points, "end_header") + 1;
                float[][] vertices = points.Skip(header).Select(line => line.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToArray();
                // The first vertex is pixel (0, 0), whose depth is never zero, so its z marker
                // names the frame.
                byte[] frame = Scene.Frames[((int)vertices[0][2] - 1000) / 10];
                // Frame 1 has one zero depth, at (1, 0), so valid is 217087 there and 217088 for
                // the other frames.
                int valid = Enumerable.Range(0, Scene.W * Scene.H).Count(i => Scene.Depth(frame, i % Scene.W, i / Scene.W) != 0);
                Assert.Equal("element vertex " + valid, points[2]);
                Assert.Equal(valid, vertices.Length);

                // pixel (100, 80), the plane's corner, and (240, 200), on the object: by hand
                double fx = 256 / Math.Tan(35.3 * Math.PI / 180), fy = 212 / Math.Tan(Math.PI / 6);
                foreach (var (u, v, red, green, blue) in new[] { (100, 80, 40, 160, 40), (240, 200, 200, 40, 40) })
                {
                    int z = Scene.Depth(frame, u, v);
                    // Vertices follow pixel order with zero depths skipped, so the missing (1, 0)
                    // shifts every later index down by one.
                    float[] vertex = vertices[v * Scene.W + u - (Scene.Depth(frame, 1, 0) == 0 ? 1 : 0)];
                    Assert.Equal((u + 0.5 - 256) * z / fx, vertex[0], 2);
                    Assert.Equal((212 - v - 0.5) * z / fy, vertex[1], 2);
                    Assert.Equal(new float[] { z, red, green, blue }, vertex.Skip(2));
                }

                int meshHeader = Array.IndexOf(mesh, "end_header") + 1;
                // The mesh's vertex lines must be the points file's lines, in the same order.
                Assert.Equal(points.Skip(header), mesh.Skip(meshHeader).Take(valid));
                int[][] faces = mesh.Skip(meshHeader + valid).Select(line => line.Split(' ').Select(int.Parse).ToArray()).ToArray();
                Assert.Equal("element face " + faces.Length, mesh[9]);
                int expected = 0;
                // Every pixel outside the last row and column is a cell's top-left corner, and
                // each cell can give two triangles.
                for (int i = 0; i < Scene.W * (Scene.H - 1); i++)
                {
                    if (i % Scene.W != Scene.W - 1)
                    {
                        expected += Kept(frame, i, i + Scene.W, i + 1) + Kept(frame, i + 1, i + Scene.W, i + Scene.W + 1);
                    }
                }
                Assert.Equal(expected, faces.Length);
                Assert.All(faces, face =>
                {
                    Assert.Equal(3, face[0]);
                    float[] depths = face.Skip(1).Select(k => vertices[k][2]).ToArray();
                    // No face may join depths more than 50 mm apart.
                    Assert.InRange(depths.Max() - depths.Min(), 0f, 50f);
                });
            });
        }

        static int Kept(byte[] frame, params int[] pixels)
        {
            int[] depths = pixels.Select(i => Scene.Depth(frame, i % Scene.W, i / Scene.W)).ToArray();
            // A triangle is kept only when all its depths are non-zero and within 50 mm; plane
            // 2000 next to object 1900 differs by 100, so that triangle is dropped.
            return depths.Min() > 0 && depths.Max() - depths.Min() <= 50 ? 1 : 0;
        }
    }
}
