// Stand-in for the Kinect v2 device and its driver, which this machine lacks: not the
// real sensor. It opens when the environment variable K2MK_SENSOR_FILE names a readable
// frames file (512 x 424 depths, then 512 x 424 B G R A colours, frame after frame) and
// serves that file's frames in order, a new one every 1/30 s, starting again after the last.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace K2MapKit
{
    public static unsafe class KinectDevice
    {
        static FileStream file;
        static Stopwatch clock;
        static long lastFrame;
        static readonly byte[] frame = new byte[Module1.FrameBytes];

        public static bool Open()
        {
            string path = Environment.GetEnvironmentVariable("K2MK_SENSOR_FILE");
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            try
            {
                file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
            if (file.Length < Module1.FrameBytes)
            {
                Close();
                return false;
            }
            clock = Stopwatch.StartNew();
            lastFrame = -1;
            return true;
        }

        public static void Close()
        {
            file?.Dispose();
            file = null;
        }

        /// <summary>
        /// Copies the newest frame into depth and color, unless it was taken already.
        /// </summary>
        public static bool AcquireLatestFrame(ushort* depth, byte* color)
        {
            if (file == null)
            {
                return false;
            }
            long index = clock.ElapsedMilliseconds * 30 / 1000;
            if (index == lastFrame)
            {
                return false;
            }
            lastFrame = index;
            file.Position = index % (file.Length / Module1.FrameBytes) * Module1.FrameBytes;
            for (int read = 0; read < frame.Length;)
            {
                read += file.Read(frame, read, frame.Length - read);
            }
            Marshal.Copy(frame, 0, (IntPtr)depth, Module1.PixelCount * 2);
            Marshal.Copy(frame, Module1.PixelCount * 2, (IntPtr)color, Module1.PixelCount * 4);
            return true;
        }
    }
}
