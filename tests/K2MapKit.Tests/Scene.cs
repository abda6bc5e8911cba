/*
 * Builds a synthetic scene frame by frame, writes it to a per-process temp folder and points the
 * program's sensor at that file through K2MK_SENSOR_FILE. Ui runs every window test on one STA
 * background thread fed from a queue. Its Until pumps that thread's messages while waiting, and it
 * reads and calls private members by reflection. Test parallelization is turned off for the whole
 * assembly, so tests share the static sensor and the UI thread one after another.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using OGLCanvas;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace K2MapKit.Tests
{
    /// <summary>
    /// Frames of a wall (3000 mm), a plane before it (2000 mm) and an object on the plane (100 mm nearer);
    /// frame k lies 4k mm farther. Pixel (0, 0) marks the frame; pixel (1, 0) has no reading in frame 1.
    /// </summary>
    static unsafe class Scene
    {
        /// <summary>
        /// 512 x 424 is the frame size the sensor expects and the one SensorViewPixel centres on
        /// (256, 212).
        /// </summary>
        public const int W = 512, H = 424;
        /// <summary>
        /// The process id keeps two test runs from writing into each other's files.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "k2mk-tests-" + Process.GetCurrentProcess().Id);
        public static readonly byte[][] Frames = { Frame(0), Frame(1), Frame(2) };
        /// <summary>
        /// Static initializers run in textual order, so Frames must stay above this line; otherwise
        /// Write would get null frames.
        /// </summary>
        public static readonly string SensorFile = Write("sensor.k2mk", Frames);

        public static byte[] Frame(int k)
        {
            // Six bytes per pixel: all 2-byte depths first, then all 4-byte colours.
            byte[] frame = new byte[W * H * 6];
            for (int v = 0; v < H; v++)
            {
                for (int u = 0; u < W; u++)
                {
                    bool plane = u >= 100 && u < 412 && v >= 80 && v < 344;
                    bool item = u >= 200 && u < 280 && v >= 170 && v < 254;
                    // For example, at k = 2 pixel (240, 200) on the object gets 1908, (100, 80) on
                    // the plane 2008 and (0, 300) on the wall 3008.
                    int depth = (item ? 1900 : plane ? 2000 : 3000) + 4 * k;
                    // Colours are in B G R order, so the object's {40, 40, 200} has red 200, which
                    // is what Readback.Red matches.
                    byte[] bgr = item ? new byte[] { 40, 40, 200 } : plane ? new byte[] { 40, 160, 40 } : new byte[] { 90, 90, 90 };
                    Put(frame, u, v, depth, bgr);
                }
            }
            // Overwrites the depth of pixel (0, 0) so a frame can be identified: k = (depth -
            // 1000) / 10, so 1020 means frame 2.
            Put(frame, 0, 0, 1000 + 10 * k, new byte[] { 1, 2, 3 });
            // Only frame 1 has depth 0 here, so pixel (1, 0) drops out of that frame's valid
            // points and out of smoothing.
            Put(frame, 1, 0, k == 1 ? 0 : 1500 + 10 * k, new byte[] { 1, 2, 3 });
            return frame;
        }

        static void Put(byte[] frame, int u, int v, int depth, byte[] bgr)
        {
            int i = v * W + u;
            // The depth is stored little-endian, low byte first; Depth reads it back the same way.
            frame[2 * i] = (byte)depth;
            frame[2 * i + 1] = (byte)(depth >> 8);
            // The colour block starts after the 2 * W * H depth bytes, and alpha is always 255.
            Array.Copy(bgr, 0, frame, 2 * W * H + 4 * i, 3);
            frame[2 * W * H + 4 * i + 3] = 255;
        }

        public static int Depth(byte[] frame, int u, int v) => frame[2 * (v * W + u)] | frame[2 * (v * W + u) + 1] << 8;

        public static string Write(string name, params byte[][] frames)
        {
            Directory.CreateDirectory(Folder);
            string path = Path.Combine(Folder, name);
            using (FileStream file = File.Create(path))
            {
                // Frames are concatenated with no header, which is how the sensor and the playback
                // window read them.
                foreach (byte[] frame in frames)
                {
                    file.Write(frame, 0, frame.Length);
                }
            }
            return path;
        }

        /// <summary>
        /// The program's sensor, serving the scene's frames (the forms close it when they are disposed).
        /// </summary>
        public static KinectSensor* Sensor()
        {
            // The variable has to be set before the sensor opens; a sensor that is already open is
            // left alone and keeps serving the same file.
            Environment.SetEnvironmentVariable("K2MK_SENSOR_FILE", SensorFile);
            if (!Module1.KinectSensor_isOpen(Module1.smoothingFilter))
            {
                Module1.KinectSensor_open(Module1.smoothingFilter);
            }
            return Module1.smoothingFilter;
        }

        /// <summary>
        /// The window pixel (y from the bottom) of depth pixel (u, v) in the sensor's view of a width x height window.
        /// </summary>
        public static (int x, int y) SensorViewPixel(int u, int v, int width, int height)
        {
            double tan30 = Math.Tan(Math.PI / 6), aspect = (double)width / height;
            // A pinhole mapping with tan(35.3°) across half the width and tan 30° across half the
            // height; u = 256 gives x ≈ 0, so the window pixel is about width / 2.
            double x = (u + 0.5 - 256) * Math.Tan(35.3 * Math.PI / 180) / 256;
            double y = (212 - v - 0.5) * tan30 / 212;
            // For v = 0, y / tan30 = 211.5 / 212 ≈ 0.998, so the pixel lands just below the top
            // edge, height.
            return ((int)Math.Round((x / (tan30 * aspect) + 1) / 2 * width), (int)Math.Round((y / tan30 + 1) / 2 * height));
        }
    }

    /// <summary>
    /// Runs the window tests on one UI thread, as the program runs its forms.
    /// </summary>
    static class Ui
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static Ui()
        {
            // One consumer thread runs the tests one at a time, in the order Run queued them.
            Thread thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            // Background, so the never-ending consumer loop does not keep the test process alive.
            thread.IsBackground = true;
            // STA is needed by WinForms dialogs such as the folder browser.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action test)
        {
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try
                {
                    test();
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    done.Set();
                }
            });
            done.Wait();
            if (error != null)
            {
                // Rethrows on the caller's thread with the original stack, so xUnit reports the
                // failure where it happened.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        public static void Until(Func<bool> condition, int timeoutMs = 15000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The condition is checked first, then messages are pumped, so a condition that
            // already holds returns without touching the message loop.
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < timeoutMs, "timed out");
                // Pumping lets the form's events and Invoke calls run while the test body blocks
                // the UI thread.
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public static void Wait(int ms)
        {
            Stopwatch watch = Stopwatch.StartNew();
            Until(() => watch.ElapsedMilliseconds >= ms);
        }

        /// <summary>
        /// Waits until the canvas has drawn this many frames after this call.
        /// </summary>
        public static void WaitFrames(OpenGLCanvas canvas, int frames)
        {
            // The baseline is read on entry, so only frames drawn after the call count.
            long rendered = canvas.RenderedFrameCount;
            Until(() => canvas.RenderedFrameCount >= rendered + frames);
        }

        /// <summary>
        /// Closes the window with this title (a message box) once it shows; the result tells whether it did.
        /// </summary>
        public static Func<bool> CloseWhenShown(string title)
        {
            bool shown = false;
            // A WinForms timer ticks on the UI thread, where a modal message box still pumps
            // messages.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Text == title)
                    {
                        shown = true;
                        // Returning right after Close stops the loop over OpenForms, which Close
                        // changes; disposing the timer ends the polling.
                        timer.Dispose();
                        form.Close();
                        return;
                    }
                }
            };
            timer.Start();
            return () => shown;
        }

        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, Any).GetValue(target);
        }

        /// <summary>
        /// A pointer field's value (Mono's reflection does not unbox pointers).
        /// </summary>
        public static unsafe void* Pointer(object target, string field)
        {
            // Owning the dynamic method by the target type with visibility checks skipped lets it
            // load a private pointer field and return it as an IntPtr.
            DynamicMethod read = new DynamicMethod("read", typeof(IntPtr), new[] { typeof(object) }, target.GetType(), true);
            ILGenerator il = read.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Castclass, target.GetType());
            il.Emit(OpCodes.Ldfld, target.GetType().GetField(field, Any));
            il.Emit(OpCodes.Ret);
            return (void*)(IntPtr)read.Invoke(null, new[] { target });
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, Any).SetValue(target, value);
        }

        public static object Call(object target, string method, params object[] args)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                // DeclaredOnly with the base-type walk finds protected methods inherited from a
                // base class, and the most derived declaration wins.
                MethodInfo info = type.GetMethod(method, Any | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    return info.Invoke(target, args);
                }
            }
            throw new MissingMethodException(method);
        }
    }
}
