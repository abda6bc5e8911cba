using System;
using System.Windows.Forms;

namespace K2MapKit
{
    static class Program
    {
        /// <summary>
        /// Opens the Surface Recorder, or with "stream" the Point Cloud Stream,
        /// or with "playback" the playback window.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            string window = args.Length > 0 ? args[0] : "";
            if (window == "stream")
            {
                Application.Run(new PointCloudForm());
            }
            else if (window == "playback")
            {
                Application.Run(new PointCloudPlaybackForm());
            }
            else
            {
                Application.Run(new SurfaceTrackerForm());
            }
        }
    }
}
