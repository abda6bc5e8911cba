/*
 * Wraps a native point cloud view in a struct that Module1 allocates, and passes sizing, mouse
 * input, zoom, camera choice, drawing toggles, frame data and rendering on to the matching
 * PointCloudView functions. New must run first, because every other method reaches the native view
 * through the pointer it stores.
 */
namespace K2MapKit.MKVDKF_FFI2
{
    /// <summary>
    /// A point cloud view that shows the frames of a recording.
    /// </summary>
    public unsafe struct RecordedPointCloudView
    {
        /// <summary>
        /// Native view that New creates; every method dereferences it, so it is only valid after
        /// New.
        /// </summary>
        public PointCloudView* view;

        public static RecordedPointCloudView* New()
        {
            // The wrapper and the view both come from Module1.@new. The view's 200-byte block is
            // passed to the constructor, and the pointer that the constructor returns is the one
            // kept.
            RecordedPointCloudView* recorded = (RecordedPointCloudView*)Module1.@new((ulong)sizeof(RecordedPointCloudView));
            recorded->view = Module1.PointCloudView_construct((PointCloudView*)Module1.@new(200));
            return recorded;
        }

        public static void Initialize(RecordedPointCloudView* recorded)
        {
            Module1.PointCloudView_init(recorded->view);
        }

        public static void Resize(RecordedPointCloudView* recorded, int width, int height)
        {
            Module1.PointCloudView_resize(recorded->view, width, height);
        }

        /// <summary>
        /// Only a button press or release at x, y goes to the native mouse handler here; the
        /// movement that follows goes through MouseMove.
        /// </summary>
        public static void Rotate(RecordedPointCloudView* recorded, int x, int y, int button, bool down)
        {
            Module1.PointCloudView_onMouse(recorded->view, x, y, button, down);
        }

        public static void MouseMove(RecordedPointCloudView* recorded, int x, int y)
        {
            Module1.PointCloudView_onMotion(recorded->view, x, y);
        }

        public static void Zoom(RecordedPointCloudView* recorded, bool towards)
        {
            Module1.PointCloudView_zoomInOut(recorded->view, towards);
        }

        public static void RestoreSensorCamera(RecordedPointCloudView* recorded)
        {
            // The native side only offers a toggle, so the flag is checked first: if the sensor
            // view is already on, this call keeps it on rather than switching it off.
            if (!recorded->view->sensorView)
            {
                Module1.PointCloudView_toggleSensorView(recorded->view);
            }
        }

        public static void SetOrthoView(RecordedPointCloudView* recorded, int side)
        {
            Module1.PointCloudView_setOrthoView(recorded->view, side);
        }

        public static void ToggleRenderingExtent(RecordedPointCloudView* recorded, bool draw)
        {
            Module1.PointCloudView_setDrawExtents(recorded->view, draw);
        }

        public static void ToggleRenderingSensor(RecordedPointCloudView* recorded, bool draw)
        {
            Module1.PointCloudView_setDrawSensor(recorded->view, draw);
        }

        public static void ToggleRenderingAxis(RecordedPointCloudView* recorded, bool draw)
        {
            Module1.PointCloudView_setDrawAxes(recorded->view, draw);
        }

        /// <summary>
        /// Shows one frame of a recording: its depths, then its colours.
        /// </summary>
        public static void ShowFrame(RecordedPointCloudView* recorded, byte* frame)
        {
            // The frame holds PixelCount 16-bit depths, followed by the colours, so the colour
            // part starts PixelCount * 2 bytes in; for example, with PixelCount 1,000 the colours
            // begin at byte 2,000.
            Module1.PointCloudView_setFrame(recorded->view, (ushort*)frame, frame + Module1.PixelCount * 2);
        }

        public static void Render(RecordedPointCloudView* recorded, bool color)
        {
            Module1.PointCloudView_render(recorded->view, color);
        }
    }
}
