/*
 * Reads Kinect v2 depth and colour frames through KinectDevice and can average depth over a ring
 * of recent frames. It turns them into a camera-space point cloud and a grid mesh, which are drawn
 * with legacy OpenGL vertex arrays. The structs hold all state and are passed as pointers to
 * Module1's functions, which fill their unmanaged buffers allocated with @new. A four-corner
 * interaction volume is picked from the projected points nearest to window positions and decides
 * which pixels are appended to a raw frame file. The volume filters only after recalc runs on all
 * four corners; until then writeFrame keeps every pixel.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace K2MapKit
{
    /// <summary>
    /// The Kinect v2 depth sensor, with the smoothing filter over its last frames.
    /// </summary>
    public unsafe struct KinectSensor
    {
        public bool open;
        public bool smoothing;
        /// <summary>
        /// Number of recent frames averaged; the setter clamps it to 1..MaxSmoothingFrames, and
        /// construct starts it at 5.
        /// </summary>
        public int smoothingFrames;
        /// <summary>
        /// Frames stored so far, capped at MaxSmoothingFrames, so smoothing never reads slots that
        /// have not been filled.
        /// </summary>
        public int framesTaken;
        /// <summary>
        /// Ring slot of the last frame taken; the next frame goes to the slot after it, so the
        /// first frame lands in slot 1.
        /// </summary>
        public int newest;
        /// <summary>
        /// Ring of MaxSmoothingFrames raw depth frames, PixelCount readings each.
        /// </summary>
        public ushort* history;
        /// <summary>
        /// Result of the last update: smoothed or raw depth per pixel, 0 where there is no reading.
        /// </summary>
        public ushort* depth;
        /// <summary>
        /// Four bytes per pixel from the latest frame, written straight by the device and never
        /// averaged.
        /// </summary>
        public byte* color;
    }

    /// <summary>
    /// The volume over a surface: four corners and the padding below, above and beside the plane through them.
    /// </summary>
    public unsafe struct InteractionVolume
    {
        /// <summary>
        /// Four corners, x y z each, in camera-space millimetres; only the first cornerCount of
        /// them are set.
        /// </summary>
        public fixed float corners[12];
        public int cornerCount;
        public float below;
        public float above;
        public float side;
        /// <summary>
        /// Set by recalc; until then writeFrame keeps every pixel and render does not draw the
        /// volume as a box.
        /// </summary>
        public bool calculated;
        public fixed float center[3];
        public fixed float normal[3];
        /// <summary>
        /// Corners moved along the normal onto the plane through center, so the quad is flat even
        /// when the picked corners are not.
        /// </summary>
        public fixed float edgePoints[12];
        /// <summary>
        /// For each edge k, running from edge point k to k+1, a unit vector in the plane that
        /// points into the quad.
        /// </summary>
        public fixed float edgeNormals[12];
        /// <summary>
        /// NUL-terminated bytes; setSavePath keeps at most 1023 of them.
        /// </summary>
        public fixed sbyte savePath[1024];
    }

    /// <summary>
    /// A 3D view of one frame, as points or mesh, with its camera and draw options.
    /// </summary>
    public unsafe struct PointCloudView
    {
        public int width;
        public int height;
        /// <summary>
        /// yaw and pitch are in degrees; distance runs from the target to the free camera, in
        /// millimetres.
        /// </summary>
        public float yaw;
        public float pitch;
        public float distance;
        public fixed float target[3];
        /// <summary>
        /// When set, the camera is the sensor itself, and yaw, pitch, distance and ortho are
        /// ignored.
        /// </summary>
        public bool sensorView;
        public bool ortho;
        public bool mouseDown;
        public int mouseButton;
        public int mouseX;
        public int mouseY;
        public bool drawAxes;
        public bool drawSensor;
        public bool drawExtents;
        public bool surface;
        public int drawMode;
        public InteractionVolume* volume;
        public bool hasFrame;
        /// <summary>
        /// Indexed by pixel, three floats each; only the pixels listed in pointIndices hold current
        /// points.
        /// </summary>
        public float* points;
        public byte* colors;
        /// <summary>
        /// Pixel indices of the frame's non-zero depths, pointCount of them, used as draw elements.
        /// </summary>
        public uint* pointIndices;
        public int pointCount;
        /// <summary>
        /// Three pixel indices per triangle; meshCount counts indices, not triangles.
        /// </summary>
        public uint* meshIndices;
        public int meshCount;
        /// <summary>
        /// Minimum x y z, then maximum x y z, of the frame's points.
        /// </summary>
        public fixed float extents[6];
    }

    /// <summary>
    /// The native core of K2MapKit: the sensor, the point cloud view and the surface volume.
    /// </summary>
    public static unsafe class Module1
    {
        public const int DepthWidth = 512;
        public const int DepthHeight = 424;
        public const int PixelCount = DepthWidth * DepthHeight;
        /// <summary>
        /// Six bytes per pixel in a written frame: a 2-byte depth block covering all pixels, then a
        /// 4-byte colour block.
        /// </summary>
        public const int FrameBytes = PixelCount * 6;
        public const int MaxSmoothingFrames = 30;
        /// <summary>
        /// Largest depth difference allowed between any two vertices of a mesh triangle, in the
        /// same units as the depth readings.
        /// </summary>
        public const int MaxMeshDepthJump = 50;

        /// <summary>
        /// Focal lengths in pixels of a pinhole model, from half-angles of 35.3° across and 30°
        /// down: fx = 256 / tan 35.3° ≈ 362, fy = 212 / tan 30° ≈ 367.
        /// </summary>
        static readonly float fx = DepthWidth / 2f / (float)Math.Tan(35.3 * Math.PI / 180.0);
        static readonly float fy = DepthHeight / 2f / (float)Math.Tan(30.0 * Math.PI / 180.0);
        /// <summary>
        /// Shared by render and project, so picking and drawing use the same 30° vertical
        /// half-angle.
        /// </summary>
        static readonly float tanHalfFov = (float)Math.Tan(30.0 * Math.PI / 180.0);
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static KinectSensor* smoothingFilter;

        static Module1()
        {
            // Runs on Module1's first use. The sensor lives in @new memory, so its fields start
            // zeroed, and the device is opened at once; if it does not open, open stays false and
            // update returns false.
            smoothingFilter = KinectSensor_construct((KinectSensor*)@new((ulong)sizeof(KinectSensor)));
            KinectSensor_open(smoothingFilter);
        }

        #region Memory and time

        /// <summary>
        /// Milliseconds since Module1's type initialization started the stopwatch.
        /// </summary>
        public static ulong GetTickCount64()
        {
            return (ulong)clock.ElapsedMilliseconds;
        }

        /// <summary>
        /// Allocates unmanaged memory and zero-fills it byte by byte, so a struct built in it
        /// starts with every field false, zero or null; free it with delete.
        /// </summary>
        public static void* @new(ulong size)
        {
            byte* memory = (byte*)Marshal.AllocHGlobal((IntPtr)(long)size);
            for (ulong i = 0; i < size; i++)
            {
                memory[i] = 0;
            }
            return memory;
        }

        public static void delete(void* memory)
        {
            Marshal.FreeHGlobal((IntPtr)memory);
        }

        #endregion

        #region KinectSensor

        public static KinectSensor* KinectSensor_construct(KinectSensor* sensor)
        {
            sensor->smoothingFrames = 5;
            sensor->history = (ushort*)@new((ulong)MaxSmoothingFrames * PixelCount * 2);
            sensor->depth = (ushort*)@new(PixelCount * 2);
            sensor->color = (byte*)@new(PixelCount * 4);
            return sensor;
        }

        public static bool KinectSensor_open(KinectSensor* sensor)
        {
            sensor->open = KinectDevice.Open();
            return sensor->open;
        }

        public static bool KinectSensor_isOpen(KinectSensor* sensor)
        {
            return sensor->open;
        }

        public static void KinectSensor_close(KinectSensor* sensor)
        {
            KinectDevice.Close();
            sensor->open = false;
        }

        public static void KinectSensor_setSmoothing(KinectSensor* sensor, bool smoothing)
        {
            sensor->smoothing = smoothing;
        }

        public static void KinectSensor_setSmoothingFrames(KinectSensor* sensor, int frames)
        {
            // Clamps to 1..MaxSmoothingFrames: 0 becomes 1 and 50 becomes 30. This keeps update's
            // stackalloc small and every ring index valid.
            sensor->smoothingFrames = Math.Max(1, Math.Min(MaxSmoothingFrames, frames));
        }

        /// <summary>
        /// Takes the device's newest frame, if there is one not taken yet; with smoothing on,
        /// each depth becomes the mean of its non-zero readings over the last frames.
        /// </summary>
        public static bool KinectSensor_update(KinectSensor* sensor)
        {
            if (!sensor->open)
            {
                return false;
            }
            // The device writes into the slot after newest. newest moves only on success, so after
            // a failed acquire the last frame is still the newest.
            int slot = (sensor->newest + 1) % MaxSmoothingFrames;
            if (!KinectDevice.AcquireLatestFrame(sensor->history + slot * PixelCount, sensor->color))
            {
                return false;
            }
            sensor->newest = slot;
            sensor->framesTaken = Math.Min(sensor->framesTaken + 1, MaxSmoothingFrames);
            // Averages at most the frames taken so far: with 5 wanted and 3 taken, 3 are used.
            // Without smoothing, only the new frame is used.
            int frames = sensor->smoothing ? Math.Min(sensor->smoothingFrames, sensor->framesTaken) : 1;
            ushort** last = stackalloc ushort*[frames];
            for (int k = 0; k < frames; k++)
            {
                // Adding MaxSmoothingFrames before % keeps the index non-negative: slot 1 with k 3
                // gives (1 - 3 + 30) % 30 = 28.
                last[k] = sensor->history + (slot - k + MaxSmoothingFrames) % MaxSmoothingFrames * PixelCount;
            }
            for (int i = 0; i < PixelCount; i++)
            {
                uint sum = 0;
                uint count = 0;
                for (int k = 0; k < frames; k++)
                {
                    // Zero means no reading and is left out of the mean, so a pixel that drops out
                    // in one frame keeps the depth from the other frames.
                    ushort reading = last[k][i];
                    if (reading != 0)
                    {
                        sum += reading;
                        count++;
                    }
                }
                // Rounded mean: readings 1000, 0 and 1010 give sum 2010 and count 2, so (2010 + 1)
                // / 2 = 1005. A pixel with no reading in any frame stays 0, and the uint sum
                // easily holds 30 × 65535.
                sensor->depth[i] = count == 0 ? (ushort)0 : (ushort)((sum + count / 2) / count);
            }
            return true;
        }

        /// <summary>
        /// The camera-space point (mm) of depth pixel (u, v) at depth z.
        /// </summary>
        public static void DepthToCameraSpace(int u, int v, float z, float* point)
        {
            // Pinhole back-projection around the image centre (256, 212); +0.5 takes the pixel
            // centre and y is flipped so up is positive. For example, u 0 at z 1000 gives x ≈ (0.5
            // - 256) · 1000 / 362 ≈ -706.
            point[0] = (u + 0.5f - DepthWidth / 2) * z / fx;
            point[1] = (DepthHeight / 2 - v - 0.5f) * z / fy;
            point[2] = z;
        }

        #endregion

        #region InteractionVolume

        /// <summary>
        /// Zeroes every field, so cornerCount stays 0 and calculated stays false until corners are
        /// set and recalc runs.
        /// </summary>
        public static InteractionVolume* InteractionVolume_construct(InteractionVolume* volume)
        {
            *volume = default;
            return volume;
        }

        public static void InteractionVolume_setPadding(InteractionVolume* volume, float below, float above, float side)
        {
            volume->below = below;
            volume->above = above;
            volume->side = side;
        }

        public static void InteractionVolume_setSavePath(InteractionVolume* volume, sbyte* path)
        {
            int i = 0;
            // Stops at the source's NUL or after 1023 bytes, leaving room for the terminator
            // written below.
            for (; i < 1023 && path[i] != 0; i++)
            {
                volume->savePath[i] = path[i];
            }
            volume->savePath[i] = 0;
        }

        /// <summary>
        /// The plane through the corners, its normal turned toward the sensor, and the edges of the quad in it.
        /// </summary>
        public static void InteractionVolume_recalc(InteractionVolume* volume)
        {
            // Needs all four corners; with fewer, calculated keeps its previous value.
            if (volume->cornerCount < 4)
            {
                return;
            }
            float* c = volume->corners;
            float* center = volume->center;
            float* n = volume->normal;
            for (int a = 0; a < 3; a++)
            {
                center[a] = (c[a] + c[3 + a] + c[6 + a] + c[9 + a]) / 4f;
            }
            float* d1 = stackalloc float[3];
            float* d2 = stackalloc float[3];
            for (int a = 0; a < 3; a++)
            {
                // The normal comes from the cross product of the two diagonals: corner 2 minus
                // corner 0, and corner 3 minus corner 1.
                d1[a] = c[6 + a] - c[a];
                d2[a] = c[9 + a] - c[3 + a];
            }
            cross(d1, d2, n);
            normalize(n);
            // The sensor sits at the camera-space origin. Flipping when n·center > 0 makes the
            // normal point from the plane toward the sensor, so "above" is the side between the
            // surface and the sensor.
            if (n[0] * center[0] + n[1] * center[1] + n[2] * center[2] > 0)
            {
                for (int a = 0; a < 3; a++)
                {
                    n[a] = -n[a];
                }
            }
            float* q = volume->edgePoints;
            for (int k = 0; k < 4; k++)
            {
                // offset is the corner's height above the plane through center; subtracting offset
                // · n puts the corner on that plane.
                float offset = (c[3 * k] - center[0]) * n[0] + (c[3 * k + 1] - center[1]) * n[1] + (c[3 * k + 2] - center[2]) * n[2];
                for (int a = 0; a < 3; a++)
                {
                    q[3 * k + a] = c[3 * k + a] - offset * n[a];
                }
            }
            for (int k = 0; k < 4; k++)
            {
                float* m = volume->edgeNormals + 3 * k;
                for (int a = 0; a < 3; a++)
                {
                    d1[a] = q[3 * ((k + 1) % 4) + a] - q[3 * k + a];
                }
                // n × edge lies in the plane at right angles to the edge; the flip below turns it
                // toward center.
                cross(n, d1, m);
                normalize(m);
                if ((center[0] - q[3 * k]) * m[0] + (center[1] - q[3 * k + 1]) * m[1] + (center[2] - q[3 * k + 2]) * m[2] < 0)
                {
                    for (int a = 0; a < 3; a++)
                    {
                        m[a] = -m[a];
                    }
                }
            }
            volume->calculated = true;
        }

        /// <summary>
        /// Whether a point lies within the quad grown by the side padding, from below under the plane to above over it.
        /// </summary>
        public static bool InteractionVolume_contains(InteractionVolume* volume, float* p)
        {
            float* center = volume->center;
            float* n = volume->normal;
            // Signed height along the normal: with below 10 and above 50, a point 60 over the
            // plane fails and a point 5 under it passes.
            float height = (p[0] - center[0]) * n[0] + (p[1] - center[1]) * n[1] + (p[2] - center[2]) * n[2];
            if (height < -volume->below || height > volume->above)
            {
                return false;
            }
            for (int k = 0; k < 4; k++)
            {
                float* q = volume->edgePoints + 3 * k;
                float* m = volume->edgeNormals + 3 * k;
                // Distance inward from edge k's line. A point up to side outside any edge still
                // passes: with side 30, a point 20 outside passes and one 40 outside fails.
                if ((p[0] - q[0]) * m[0] + (p[1] - q[1]) * m[1] + (p[2] - q[2]) * m[2] < -volume->side)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Appends the frame to surface.k2mk in the save path, each pixel outside the volume written as 0.
        /// </summary>
        public static void InteractionVolume_writeFrame(InteractionVolume* volume, ushort* depth, byte* color)
        {
            // Starts zero-filled, so pixels outside the volume stay 0 in both the depth and colour
            // blocks.
            byte[] frame = new byte[FrameBytes];
            float* point = stackalloc float[3];
            for (int i = 0; i < PixelCount; i++)
            {
                DepthToCameraSpace(i % DepthWidth, i / DepthWidth, depth[i], point);
                // Without a calculated volume every pixel is kept, zero depths included. With one,
                // a pixel needs a reading and a point inside the volume.
                if (!volume->calculated || (depth[i] != 0 && InteractionVolume_contains(volume, point)))
                {
                    // Depth is stored little-endian at 2·i, and colour at 2·PixelCount + 4·i,
                    // after the whole depth block.
                    frame[2 * i] = (byte)depth[i];
                    frame[2 * i + 1] = (byte)(depth[i] >> 8);
                    for (int b = 0; b < 4; b++)
                    {
                        frame[2 * PixelCount + 4 * i + b] = color[4 * i + b];
                    }
                }
            }
            string path = Path.Combine(new string(volume->savePath), "surface.k2mk");
            // FileMode.Append creates the file if it is absent, so frames accumulate one after
            // another, FrameBytes each.
            using (FileStream file = new FileStream(path, FileMode.Append, FileAccess.Write))
            {
                file.Write(frame, 0, frame.Length);
            }
        }

        #endregion

        #region PointCloudView

        /// <summary>
        /// Buffers are sized for a full frame: one point, colour and index per pixel, plus two
        /// triangles of three indices for each of the 511 × 423 grid cells.
        /// </summary>
        public static PointCloudView* PointCloudView_construct(PointCloudView* view)
        {
            *view = default;
            view->points = (float*)@new(PixelCount * 3 * 4);
            view->colors = (byte*)@new(PixelCount * 4);
            view->pointIndices = (uint*)@new(PixelCount * 4);
            view->meshIndices = (uint*)@new((DepthWidth - 1) * (DepthHeight - 1) * 6 * 4);
            return view;
        }

        /// <summary>
        /// Starts in the sensor's view; the free view starts above and beside it.
        /// </summary>
        public static void PointCloudView_init(PointCloudView* view)
        {
            view->sensorView = true;
            // Sets ortho false and places the free camera 3 m from the target at yaw 30° and pitch
            // 20°. That placement is seen once the sensor view is toggled off.
            placeCamera(view, false, 30f, 20f, 3000f);
        }

        public static void PointCloudView_resize(PointCloudView* view, int width, int height)
        {
            view->width = width;
            // Keeps aspect = width / height finite in project and render.
            view->height = Math.Max(height, 1);
        }

        public static void PointCloudView_onMouse(PointCloudView* view, int x, int y, int button, bool down)
        {
            view->mouseX = x;
            view->mouseY = y;
            view->mouseButton = button;
            view->mouseDown = down;
        }

        /// <summary>
        /// Left drag rotates; right drag zooms (vertical) and translates (horizontal).
        /// </summary>
        public static void PointCloudView_onMotion(PointCloudView* view, int x, int y)
        {
            if (view->mouseDown)
            {
                int dx = x - view->mouseX;
                int dy = y - view->mouseY;
                // The first drag leaves the sensor view, placing the free camera exactly where the
                // sensor view was (see leaveSensorView).
                leaveSensorView(view);
                if (view->mouseButton == 0)
                {
                    // 0.4° per pixel: a 100-pixel drag turns 40°.
                    view->yaw += dx * 0.4f;
                    view->pitch += dy * 0.4f;
                }
                else
                {
                    // Exponential zoom: 100 pixels down multiplies distance by e^0.5 ≈ 1.65, and
                    // 100 pixels up divides by the same.
                    view->distance *= (float)Math.Exp(dy * 0.005);
                    float yaw = view->yaw * (float)Math.PI / 180f;
                    // The pan step grows with distance. The target moves against the camera's
                    // horizontal right axis, (cos yaw, 0, -sin yaw) in toEye, so the scene follows
                    // the mouse.
                    float step = dx * view->distance * 0.002f;
                    view->target[0] -= (float)Math.Cos(yaw) * step;
                    view->target[2] += (float)Math.Sin(yaw) * step;
                }
            }
            // Stored even with no button held, so the next drag's first delta starts from the
            // current position.
            view->mouseX = x;
            view->mouseY = y;
        }

        public static void PointCloudView_zoomInOut(PointCloudView* view, bool towards)
        {
            leaveSensorView(view);
            // 0.9 and 1/0.9 undo each other, so one step in and one step out return to the same
            // distance.
            view->distance *= towards ? 0.9f : 1f / 0.9f;
        }

        public static void PointCloudView_toggleSensorView(PointCloudView* view)
        {
            // Turning the sensor view off shows the free camera as it was last placed.
            view->sensorView = !view->sensorView;
        }

        /// <summary>
        /// Orthographic view of the frame: 0 left, 1 right, 2 top, 3 bottom, 4 along the sensor's axis.
        /// </summary>
        public static void PointCloudView_setOrthoView(PointCloudView* view, int side)
        {
            // side must be 0 to 4; other values make these arrays throw IndexOutOfRangeException.
            float[] yaws = { 90f, -90f, 0f, 0f, 0f };
            float[] pitches = { 0f, 0f, 90f, -90f, 0f };
            view->sensorView = false;
            placeCamera(view, true, yaws[side], pitches[side], 3000f);
            if (view->hasFrame)
            {
                float* e = view->extents;
                // Frames the whole cloud: extents spanning 1600, 1200 and 4000 mm give distance
                // 4800, with the target at the box centre.
                view->distance = Math.Max(e[3] - e[0], Math.Max(e[4] - e[1], e[5] - e[2])) * 1.2f;
                for (int a = 0; a < 3; a++)
                {
                    view->target[a] = (e[a] + e[3 + a]) / 2f;
                }
            }
        }

        public static void PointCloudView_setDrawAxes(PointCloudView* view, bool draw)
        {
            view->drawAxes = draw;
        }

        public static void PointCloudView_setDrawSensor(PointCloudView* view, bool draw)
        {
            view->drawSensor = draw;
        }

        public static void PointCloudView_setDrawExtents(PointCloudView* view, bool draw)
        {
            view->drawExtents = draw;
        }

        /// <summary>
        /// 0 draws points, 1 the mesh.
        /// </summary>
        public static void PointCloudView_setDrawMode(PointCloudView* view, int mode)
        {
            // render draws the mesh only for 1, and points for any other value.
            view->drawMode = mode;
        }

        public static void PointCloudView_setSurface(PointCloudView* view, bool surface)
        {
            view->surface = surface;
        }

        public static void PointCloudView_setSurfaceVolume(PointCloudView* view, InteractionVolume* volume)
        {
            view->volume = volume;
        }

        /// <summary>
        /// Corner i of the volume becomes the frame's point whose projection falls nearest to window pixel (x, y), y from the bottom.
        /// </summary>
        public static void PointCloudView_SetPlaneVolumeCorner(PointCloudView* view, int i, int x, int y)
        {
            // Needs a volume to edit and projected points to pick from.
            if (view->volume == null || !view->hasFrame)
            {
                return;
            }
            float* window = stackalloc float[2];
            float nearest = float.MaxValue;
            float* corner = null;
            // Tries every point of the frame with the current camera, and the nearest projection
            // in squared pixels wins, so the corner is always a measured point.
            for (int k = 0; k < view->pointCount; k++)
            {
                float* point = view->points + 3 * view->pointIndices[k];
                if (project(view, point, window))
                {
                    float distance = (window[0] - x) * (window[0] - x) + (window[1] - y) * (window[1] - y);
                    if (distance < nearest)
                    {
                        nearest = distance;
                        corner = point;
                    }
                }
            }
            if (corner != null)
            {
                for (int a = 0; a < 3; a++)
                {
                    view->volume->corners[3 * i + a] = corner[a];
                }
                // cornerCount becomes i+1 whatever it was before, so corners are set in order 0 to
                // 3. recalc is not called here.
                view->volume->cornerCount = i + 1;
            }
        }

        /// <summary>
        /// Shows a frame: its points in camera space, their colours, extents and mesh.
        /// </summary>
        public static void PointCloudView_setFrame(PointCloudView* view, ushort* depth, byte* color)
        {
            float* e = view->extents;
            for (int a = 0; a < 3; a++)
            {
                e[a] = float.MaxValue;
                e[3 + a] = float.MinValue;
            }
            view->pointCount = 0;
            for (int i = 0; i < PixelCount; i++)
            {
                // Swaps bytes 0 and 2 of each pixel and sets byte 3 to 255: on a little-endian
                // machine, B G R A bytes become R G B 255, the layout that glColorPointer and
                // writePly read.
                uint bgra = ((uint*)color)[i];
                ((uint*)view->colors)[i] = (bgra & 0x0000FF00u) | (bgra >> 16 & 0xFFu) | (bgra & 0xFFu) << 16 | 0xFF000000u;
                if (depth[i] != 0)
                {
                    // Each point stays in its pixel's slot, 3·i, so pixel indices serve both as
                    // draw elements and as mesh vertices.
                    float* point = view->points + 3 * i;
                    DepthToCameraSpace(i % DepthWidth, i / DepthWidth, depth[i], point);
                    view->pointIndices[view->pointCount++] = (uint)i;
                    for (int a = 0; a < 3; a++)
                    {
                        if (point[a] < e[a])
                        {
                            e[a] = point[a];
                        }
                        if (point[a] > e[3 + a])
                        {
                            e[3 + a] = point[a];
                        }
                    }
                }
            }
            view->meshCount = 0;
            // Stops one row short so that i + DepthWidth stays in range, and the check below skips
            // the last column. Each cell's top-left pixel i then yields two triangles.
            for (int i = 0; i < PixelCount - DepthWidth; i++)
            {
                if (i % DepthWidth != DepthWidth - 1)
                {
                    addTriangle(view, depth, i, i + DepthWidth, i + 1);
                    addTriangle(view, depth, i + 1, i + DepthWidth, i + DepthWidth + 1);
                }
            }
            view->hasFrame = view->pointCount > 0;
        }

        static void addTriangle(PointCloudView* view, ushort* depth, int a, int b, int c)
        {
            int da = depth[a], db = depth[b], dc = depth[c];
            // A triangle needs three readings, each pair within MaxMeshDepthJump, so no face spans
            // a depth jump: depths 1000, 1030 and 1060 are rejected because 1060 - 1000 = 60.
            if (da != 0 && db != 0 && dc != 0 && Math.Abs(da - db) <= MaxMeshDepthJump
                && Math.Abs(db - dc) <= MaxMeshDepthJump && Math.Abs(da - dc) <= MaxMeshDepthJump)
            {
                uint* triangle = view->meshIndices + view->meshCount;
                triangle[0] = (uint)a;
                triangle[1] = (uint)b;
                triangle[2] = (uint)c;
                view->meshCount += 3;
            }
        }

        /// <summary>
        /// Writes the frame as ASCII PLY: its points with their colours, and with mesh its faces.
        /// </summary>
        public static void PointCloudView_writePly(PointCloudView* view, string path, bool mesh)
        {
            // Without a frame, the header declares 0 vertices (and 0 faces), and no data follows.
            int count = view->hasFrame ? view->pointCount : 0;
            int faces = view->hasFrame && mesh ? view->meshCount / 3 : 0;
            // Maps a pixel to its vertex number in the file. Every mesh vertex has non-zero depth,
            // so it is among the written points.
            int[] vertexOf = new int[PixelCount];
            using (StreamWriter ply = new StreamWriter(path, false, new UTF8Encoding(false)))
            {
                // \n line endings, no BOM, and InvariantCulture numbers below, so decimals use a
                // point whatever the locale.
                ply.NewLine = "\n";
                ply.WriteLine("ply");
                ply.WriteLine("format ascii 1.0");
                ply.WriteLine("element vertex " + count);
                ply.WriteLine("property float x");
                ply.WriteLine("property float y");
                ply.WriteLine("property float z");
                ply.WriteLine("property uchar red");
                ply.WriteLine("property uchar green");
                ply.WriteLine("property uchar blue");
                // The face element is declared only with mesh, even when there are 0 faces.
                if (mesh)
                {
                    ply.WriteLine("element face " + faces);
                    ply.WriteLine("property list uchar int vertex_indices");
                }
                ply.WriteLine("end_header");
                for (int k = 0; k < count; k++)
                {
                    uint i = view->pointIndices[k];
                    float* p = view->points + 3 * i;
                    byte* c = view->colors + 4 * i;
                    vertexOf[i] = k;
                    // c[0..2] are red, green and blue after setFrame's byte swap.
                    ply.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5}", p[0], p[1], p[2], c[0], c[1], c[2]));
                }
                for (int f = 0; f < faces; f++)
                {
                    uint* t = view->meshIndices + 3 * f;
                    ply.WriteLine("3 " + vertexOf[t[0]] + " " + vertexOf[t[1]] + " " + vertexOf[t[2]]);
                }
            }
        }

        static void leaveSensorView(PointCloudView* view)
        {
            // With yaw 0, pitch 0, distance 2000 and the target at z 2000, toEye gives (x, y, -z),
            // the same as the sensor view, so the switch does not move the picture.
            if (view->sensorView)
            {
                view->sensorView = false;
                placeCamera(view, false, 0f, 0f, 2000f);
            }
        }

        /// <summary>
        /// The free camera, looking at a point 2 m before the sensor.
        /// </summary>
        static void placeCamera(PointCloudView* view, bool ortho, float yaw, float pitch, float distance)
        {
            view->ortho = ortho;
            view->yaw = yaw;
            view->pitch = pitch;
            view->distance = distance;
            view->target[0] = 0f;
            view->target[1] = 0f;
            view->target[2] = 2000f;
        }

        /// <summary>
        /// A camera-space point in the view's eye space (OpenGL's: x right, y up, looking along -z).
        /// </summary>
        static void toEye(PointCloudView* view, float* p, float* eye)
        {
            // The sensor view only flips z: the sensor looks along +z, while OpenGL's eye looks
            // along -z.
            if (view->sensorView)
            {
                eye[0] = p[0];
                eye[1] = p[1];
                eye[2] = -p[2];
                return;
            }
            // Coordinates are taken relative to the target with z flipped. Yaw then turns about y,
            // pitch about x, and the camera backs off by distance along -z.
            float x = p[0] - view->target[0];
            float y = p[1] - view->target[1];
            float z = view->target[2] - p[2];
            double yaw = view->yaw * Math.PI / 180.0;
            double pitch = view->pitch * Math.PI / 180.0;
            float x1 = (float)(x * Math.Cos(yaw) + z * Math.Sin(yaw));
            float z1 = (float)(-x * Math.Sin(yaw) + z * Math.Cos(yaw));
            eye[0] = x1;
            eye[1] = (float)(y * Math.Cos(pitch) - z1 * Math.Sin(pitch));
            eye[2] = (float)(y * Math.Sin(pitch) + z1 * Math.Cos(pitch)) - view->distance;
        }

        /// <summary>
        /// The window pixel (y from the bottom) a camera-space point falls on; false behind the camera.
        /// </summary>
        static bool project(PointCloudView* view, float* p, float* window)
        {
            float* eye = stackalloc float[3];
            toEye(view, p, eye);
            float aspect = (float)view->width / view->height;
            // Half-height of the visible region at the point: a fixed distance·tan30° for ortho
            // and depth·tan30° for perspective, matching render's glOrtho and glFrustum. A point
            // straight ahead at eye z -1000 lands at the window centre.
            float scale = view->ortho && !view->sensorView ? view->distance * tanHalfFov : -eye[2] * tanHalfFov;
            // In perspective, zero or negative means the point is at or behind the eye plane.
            if (scale <= 0f)
            {
                return false;
            }
            // Maps normalized coordinates -1..1 to 0..width and 0..height, with y up as in OpenGL.
            window[0] = (eye[0] / (scale * aspect) + 1f) * 0.5f * view->width;
            window[1] = (eye[1] / scale + 1f) * 0.5f * view->height;
            return true;
        }

        #endregion

        #region Drawing

        /// <summary>
        /// OpenGL enum values passed to the opengl32.dll calls below.
        /// </summary>
        const uint GL_POINTS = 0x0000, GL_LINES = 0x0001, GL_TRIANGLES = 0x0004;
        const uint GL_DEPTH_BUFFER_BIT = 0x0100, GL_COLOR_BUFFER_BIT = 0x4000, GL_DEPTH_TEST = 0x0B71;
        const uint GL_MODELVIEW = 0x1700, GL_PROJECTION = 0x1701;
        const uint GL_UNSIGNED_BYTE = 0x1401, GL_UNSIGNED_INT = 0x1405, GL_FLOAT = 0x1406;
        const uint GL_VERTEX_ARRAY = 0x8074, GL_COLOR_ARRAY = 0x8076;

        [DllImport("opengl32.dll")] static extern void glViewport(int x, int y, int width, int height);
        [DllImport("opengl32.dll")] static extern void glClearColor(float red, float green, float blue, float alpha);
        [DllImport("opengl32.dll")] static extern void glClear(uint mask);
        [DllImport("opengl32.dll")] static extern void glEnable(uint capability);
        [DllImport("opengl32.dll")] static extern void glMatrixMode(uint mode);
        [DllImport("opengl32.dll")] static extern void glLoadIdentity();
        [DllImport("opengl32.dll")] static extern void glLoadMatrixf(float* matrix);
        [DllImport("opengl32.dll")] static extern void glFrustum(double left, double right, double bottom, double top, double near, double far);
        [DllImport("opengl32.dll")] static extern void glOrtho(double left, double right, double bottom, double top, double near, double far);
        [DllImport("opengl32.dll")] static extern void glEnableClientState(uint array);
        [DllImport("opengl32.dll")] static extern void glDisableClientState(uint array);
        [DllImport("opengl32.dll")] static extern void glVertexPointer(int size, uint type, int stride, void* pointer);
        [DllImport("opengl32.dll")] static extern void glColorPointer(int size, uint type, int stride, void* pointer);
        [DllImport("opengl32.dll")] static extern void glDrawElements(uint mode, int count, uint type, void* indices);
        [DllImport("opengl32.dll")] static extern void glDrawArrays(uint mode, int first, int count);
        [DllImport("opengl32.dll")] static extern void glColor3f(float red, float green, float blue);
        [DllImport("opengl32.dll")] static extern void glPointSize(float size);

        /// <summary>
        /// Draws the view with the current OpenGL context: the frame coloured from its pixels or in one colour.
        /// </summary>
        public static void PointCloudView_render(PointCloudView* view, bool color)
        {
            // Every GL call here goes to the context current on the calling thread.
            glViewport(0, 0, view->width, view->height);
            glClearColor(0.1f, 0.1f, 0.15f, 1f);
            glClear(GL_COLOR_BUFFER_BIT | GL_DEPTH_BUFFER_BIT);
            glEnable(GL_DEPTH_TEST);
            glMatrixMode(GL_PROJECTION);
            glLoadIdentity();
            double aspect = (double)view->width / view->height;
            if (view->ortho && !view->sensorView)
            {
                // Ortho half-height is distance·tan30°, as in project. The wide near and far
                // planes keep the whole cloud on both sides of the target.
                double h = view->distance * tanHalfFov;
                glOrtho(-h * aspect, h * aspect, -h, h, -100000.0, 100000.0);
            }
            else
            {
                // A near plane at 10 with half-height 10·tan30° gives a 30° vertical half-angle,
                // as project assumes; far reaches 100000 mm.
                double h = 10.0 * tanHalfFov;
                glFrustum(-h * aspect, h * aspect, -h, h, 10.0, 100000.0);
            }
            float* matrix = stackalloc float[16];
            float* origin = stackalloc float[3];
            float* axis = stackalloc float[3];
            toEye(view, axis, origin);
            // Builds the column-major matrix that reproduces toEye: columns 0-2 are the eye images
            // of the unit axes minus the origin's image, and column 3 is that image. Because toEye
            // is affine, GL draws exactly where project picks.
            for (int c = 0; c < 3; c++)
            {
                axis[0] = axis[1] = axis[2] = 0f;
                axis[c] = 1f;
                toEye(view, axis, matrix + 4 * c);
                for (int a = 0; a < 3; a++)
                {
                    matrix[4 * c + a] -= origin[a];
                }
                matrix[4 * c + 3] = 0f;
            }
            axis[0] = axis[1] = axis[2] = 0f;
            toEye(view, axis, matrix + 12);
            matrix[15] = 1f;
            glMatrixMode(GL_MODELVIEW);
            glLoadMatrixf(matrix);

            glEnableClientState(GL_VERTEX_ARRAY);
            if (view->hasFrame)
            {
                glVertexPointer(3, GL_FLOAT, 0, view->points);
                // This grey colours every vertex when the colour array is off.
                glColor3f(0.75f, 0.75f, 0.75f);
                if (color)
                {
                    glEnableClientState(GL_COLOR_ARRAY);
                    glColorPointer(4, GL_UNSIGNED_BYTE, 0, view->colors);
                }
                glPointSize(1f);
                if (view->drawMode == 1)
                {
                    // meshCount is an index count, three per triangle.
                    glDrawElements(GL_TRIANGLES, view->meshCount, GL_UNSIGNED_INT, view->meshIndices);
                }
                else
                {
                    glDrawElements(GL_POINTS, view->pointCount, GL_UNSIGNED_INT, view->pointIndices);
                }
                // Disabled again so the lines drawn below use glColor3f.
                glDisableClientState(GL_COLOR_ARRAY);
            }
            // Shared scratch space for the eight corners of whichever box is drawn.
            float* box = stackalloc float[24];
            if (view->drawAxes)
            {
                // 500 mm axes from the origin: x red, y green, z blue.
                float* axes = stackalloc float[] { 0, 0, 0, 500, 0, 0, 0, 0, 0, 0, 500, 0, 0, 0, 0, 0, 0, 500 };
                for (int a = 0; a < 3; a++)
                {
                    glColor3f(a == 0 ? 1f : 0f, a == 1 ? 1f : 0f, a == 2 ? 1f : 0f);
                    glVertexPointer(3, GL_FLOAT, 0, axes + 6 * a);
                    glDrawArrays(GL_LINES, 0, 2);
                }
            }
            if (view->drawSensor)
            {
                glColor3f(0.3f, 0.6f, 1f);
                // A 250 × 66 × 66 mm box around the origin marks the sensor body.
                float* sensorBox = stackalloc float[] { -125f, -33f, -33f, 125f, 33f, 33f };
                drawBox(boxCorners(sensorBox, box));
                float* rays = stackalloc float[24];
                for (int k = 0; k < 4; k++)
                {
                    rays[6 * k] = rays[6 * k + 1] = rays[6 * k + 2] = 0f;
                    // Rays from the origin through the four corner pixels out to depth 1000
                    // outline the field of view. Even k take column 0 and odd k the last column; k
                    // < 2 take the top row.
                    DepthToCameraSpace(k % 2 == 0 ? 0 : DepthWidth - 1, k < 2 ? 0 : DepthHeight - 1, 1000f, rays + 6 * k + 3);
                }
                glVertexPointer(3, GL_FLOAT, 0, rays);
                glDrawArrays(GL_LINES, 0, 8);
            }
            if (view->drawExtents && view->hasFrame)
            {
                glColor3f(1f, 1f, 0f);
                drawBox(boxCorners(view->extents, box));
            }
            if (view->surface && view->volume != null)
            {
                InteractionVolume* volume = view->volume;
                glColor3f(1f, 0f, 1f);
                glPointSize(8f);
                glVertexPointer(3, GL_FLOAT, 0, volume->corners);
                // Every set corner is shown, even before there are four.
                glDrawArrays(GL_POINTS, 0, volume->cornerCount);
                if (volume->calculated)
                {
                    drawBox(volumeCorners(volume, box));
                }
            }
            glDisableClientState(GL_VERTEX_ARRAY);
        }

        /// <summary>
        /// The eight corners of the box between min (first three) and max (last three).
        /// </summary>
        static float* boxCorners(float* minMax, float* corners)
        {
            for (int k = 0; k < 8; k++)
            {
                // k % 4 walks (min,min), (max,min), (max,max), (min,max) in x and y, a loop round
                // one face; k ≥ 4 repeats the loop at max z.
                corners[3 * k] = minMax[(k % 4 == 1 || k % 4 == 2) ? 3 : 0];
                corners[3 * k + 1] = minMax[k % 4 >= 2 ? 4 : 1];
                corners[3 * k + 2] = minMax[k >= 4 ? 5 : 2];
            }
            return corners;
        }

        /// <summary>
        /// The eight corners of the volume: the grown quad under the plane (below) and over it (above).
        /// </summary>
        static float* volumeCorners(InteractionVolume* volume, float* corners)
        {
            for (int k = 0; k < 4; k++)
            {
                float* q = volume->edgePoints + 3 * k;
                float* m1 = volume->edgeNormals + 3 * ((k + 3) % 4);
                float* m2 = volume->edgeNormals + 3 * k;
                // Moving the corner by -t(m1+m2), with t = side / (1 + m1·m2), puts it side
                // outside both edges, since m1·(m1+m2) = 1 + m1·m2. For a right angle t = side, so
                // the corner moves side along each edge normal.
                float miter = volume->side / (1f + m1[0] * m2[0] + m1[1] * m2[1] + m1[2] * m2[2]);
                for (int a = 0; a < 3; a++)
                {
                    float grown = q[a] - miter * (m1[a] + m2[a]);
                    // Corners 0-3 lie below the plane and 4-7 above it, the order drawBox expects.
                    corners[3 * k + a] = grown - volume->below * volume->normal[a];
                    corners[12 + 3 * k + a] = grown + volume->above * volume->normal[a];
                }
            }
            return corners;
        }

        /// <summary>
        /// The twelve edges between eight corners: 0-3 one face in order, 4-7 the opposite one.
        /// </summary>
        static void drawBox(float* corners)
        {
            float* lines = stackalloc float[72];
            for (int k = 0; k < 4; k++)
            {
                int next = (k + 1) % 4;
                // For each k: the edge on the first face, the matching edge on the opposite face,
                // and the edge joining them. That makes 4 × 3 = 12 lines, or 24 vertices.
                int[] ends = { k, next, k + 4, next + 4, k, k + 4 };
                for (int j = 0; j < 6; j++)
                {
                    for (int a = 0; a < 3; a++)
                    {
                        lines[18 * k + 3 * j + a] = corners[3 * ends[j] + a];
                    }
                }
            }
            glVertexPointer(3, GL_FLOAT, 0, lines);
            glDrawArrays(GL_LINES, 0, 24);
        }

        static void cross(float* a, float* b, float* result)
        {
            result[0] = a[1] * b[2] - a[2] * b[1];
            result[1] = a[2] * b[0] - a[0] * b[2];
            result[2] = a[0] * b[1] - a[1] * b[0];
        }

        static void normalize(float* v)
        {
            float length = (float)Math.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
            // A zero vector is left as it is.
            if (length > 0f)
            {
                for (int a = 0; a < 3; a++)
                {
                    v[a] /= length;
                }
            }
        }

        #endregion
    }
}
