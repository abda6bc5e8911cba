/*
 * Each test gets a fresh native view and interaction volume, because xUnit builds a new class
 * instance per test. The constructor feeds a copy of the first scene frame whose two top-left
 * pixels are pushed out to 3000 mm. Each test then moves the camera and reads back the
 * camera-space point that SetPlaneVolumeCorner stores for a window position.
 */
using System;
using Xunit;

namespace K2MapKit.Tests
{
    /// <summary>
    /// The view's camera, seen through what a click on the window picks (as Set Corners does).
    /// </summary>
    public unsafe class ViewTests
    {
        /// <summary>
        /// Window size in pixels; Pick scales its fractions by this, so Pick(0.5, 0.99) clicks at
        /// (500, 792).
        /// </summary>
        const int Width = 1000, Height = 800;
        readonly PointCloudView* view;
        readonly InteractionVolume* volume;

        public ViewTests()
        {
            view = Module1.PointCloudView_construct((PointCloudView*)Module1.@new(200));
            volume = Module1.InteractionVolume_construct((InteractionVolume*)Module1.@new(4 * 4 * 101));
            Module1.PointCloudView_init(view);
            Module1.PointCloudView_resize(view, Width, Height);
            // Corner picks made by the view are written into this volume's corners array.
            Module1.PointCloudView_setSurfaceVolume(view, volume);
            // Cloned so that Scene.Frames[0], which the sensor-view test uses for its expected
            // points, stays unchanged.
            byte[] scene = (byte[])Scene.Frames[0].Clone();
            // Stores 3000 as a little-endian 16-bit depth in pixels 0 and 1: low byte 184, high
            // byte 11, and 11 * 256 + 184 = 3000.
            scene[0] = scene[2] = 3000 & 255;
            scene[1] = scene[3] = 3000 >> 8;
            fixed (byte* frame = scene)
            {
                // Passes the depth block and the colour block, which begins W * H * 2 bytes in,
                // while the array is pinned.
                Module1.PointCloudView_setFrame(view, (ushort*)frame, frame + Scene.W * Scene.H * 2);
            }
        }

        float[] Pick(double x, double y)
        {
            // Sets corner 0, then returns its three floats x, y and z.
            Module1.PointCloudView_SetPlaneVolumeCorner(view, 0, (int)(x * Width), (int)(y * Height));
            return new[] { volume->corners[0], volume->corners[1], volume->corners[2] };
        }

        [Fact]
        public void InTheSensorViewAClickPicksThePixelsOwnPoint()
        {
            float* expected = stackalloc float[3];
            foreach (var (u, v) in new[] { (100, 80), (411, 343), (240, 200), (10, 400) })
            {
                var (x, y) = Scene.SensorViewPixel(u, v, Width, Height);
                // Corner index 2 fills corners[6..8], three floats per corner.
                Module1.PointCloudView_SetPlaneVolumeCorner(view, 2, x, y);
                Module1.DepthToCameraSpace(u, v, Scene.Depth(Scene.Frames[0], u, v), expected);
                for (int a = 0; a < 3; a++)
                {
                    // Each picked point must match the point computed from the unmodified depth,
                    // to two decimal places.
                    Assert.Equal(expected[a], volume->corners[6 + a], 2);
                }
            }
            // Setting index 2 is asserted to leave the corner count at 3.
            Assert.Equal(3, volume->cornerCount);
        }

        [Fact]
        public void OrthoViewsLookFromTheirSides()
        {
            // Views 2 and 3 are expected to see the 3000 mm and 1900 mm depths at opposite
            // vertical edges, views 0 and 1 at opposite horizontal edges, and view 4 to pick 1900
            // mm at the centre.
            Module1.PointCloudView_setOrthoView(view, 2);
            Assert.Equal(3000f, Pick(0.5, 0.99)[2]);
            Assert.Equal(1900f, Pick(0.5, 0.01)[2]);
            Module1.PointCloudView_setOrthoView(view, 3);
            Assert.Equal(1900f, Pick(0.5, 0.99)[2]);
            Assert.Equal(3000f, Pick(0.5, 0.01)[2]);
            Module1.PointCloudView_setOrthoView(view, 0);
            Assert.Equal(3000f, Pick(0.01, 0.5)[2]);
            Assert.Equal(1900f, Pick(0.99, 0.5)[2]);
            Module1.PointCloudView_setOrthoView(view, 1);
            Assert.Equal(1900f, Pick(0.01, 0.5)[2]);
            Assert.Equal(3000f, Pick(0.99, 0.5)[2]);
            Module1.PointCloudView_setOrthoView(view, 4);
            Assert.Equal(1900f, Pick(0.5, 0.5)[2]);
        }

        [Fact]
        public void MouseAndWheelMoveTheCamera()
        {
            Module1.PointCloudView_setOrthoView(view, 4);
            float before = Pick(0.8, 0.5)[0];
            // Zooming in pulls the point under x = 0.8 more than 50 mm towards the centre, and
            // zooming out restores it to one decimal place.
            Module1.PointCloudView_zoomInOut(view, true);
            Assert.True(Pick(0.8, 0.5)[0] < before - 50f);
            Module1.PointCloudView_zoomInOut(view, false);
            Assert.Equal(before, Pick(0.8, 0.5)[0], 1);

            // right drag: sideways translates, downwards zooms out
            Module1.PointCloudView_onMouse(view, 500, 400, 1, true);
            Module1.PointCloudView_onMotion(view, 600, 400);
            Module1.PointCloudView_onMouse(view, 600, 400, 1, false);
            // Motion after the button is released must not undo the sideways shift.
            Module1.PointCloudView_onMotion(view, 900, 700);
            Assert.True(Pick(0.8, 0.5)[0] < before - 100f);
            float shifted = Pick(0.8, 0.5)[0];
            Module1.PointCloudView_onMouse(view, 500, 400, 1, true);
            Module1.PointCloudView_onMotion(view, 500, 500);
            Assert.True(Pick(0.8, 0.5)[0] > shifted + 50f);

            // left drag from the sensor's view: 225 pixels to the right turn it to look from the left
            Module1.PointCloudView_toggleSensorView(view);
            Assert.True(view->sensorView);
            Module1.PointCloudView_onMouse(view, 100, 400, 0, true);
            Module1.PointCloudView_onMotion(view, 325, 400);
            Assert.False(view->sensorView);
            Assert.Equal(3000f, Pick(0.02, 0.5)[2]);
            Assert.True(Pick(0.98, 0.5)[2] < 2100f);
        }

        [Fact]
        public void SensorViewTogglesWithTheFreeView()
        {
            var (x, y) = Scene.SensorViewPixel(240, 200, Width, Height);
            Module1.PointCloudView_SetPlaneVolumeCorner(view, 0, x, y);
            float sensorPick = volume->corners[0];
            Module1.PointCloudView_toggleSensorView(view);
            Module1.PointCloudView_SetPlaneVolumeCorner(view, 0, x, y);
            Assert.NotEqual(sensorPick, volume->corners[0]);
            // Toggling back must restore exactly the same sensor-view pick.
            Module1.PointCloudView_toggleSensorView(view);
            Module1.PointCloudView_SetPlaneVolumeCorner(view, 0, x, y);
            Assert.Equal(sensorPick, volume->corners[0]);
        }
    }
}
