/*
 * Reads the program's sensor directly on the test thread, without a window. The first test checks
 * that each frame taken matches the scene file frame named by its marker, at no more than about 30
 * a second. The second checks that with smoothing on, each depth is the rounded mean of the
 * non-zero readings in the last three history slots.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Xunit;

namespace K2MapKit.Tests
{
    public unsafe class SensorTests
    {
        /// <summary>
        /// With smoothing off, depth[0] is the raw marker, so 1010 gives frame 1.
        /// </summary>
        static int Marker(KinectSensor* sensor) => (sensor->depth[0] - 1000) / 10;

        static void Take(KinectSensor* sensor, int frames)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // taken grows only when update reports a new frame; five seconds without enough frames
            // fails the test.
            for (int taken = 0; taken < frames; taken += Module1.KinectSensor_update(sensor) ? 1 : 0)
            {
                Assert.True(watch.ElapsedMilliseconds < 5000, "no frame from the sensor");
            }
        }

        [Fact]
        public void SensorServesTheFileFramesInOrderThirtyASecond()
        {
            KinectSensor* sensor = Scene.Sensor();
            // Smoothing off, so depth holds the raw frame the test compares against.
            Module1.KinectSensor_setSmoothing(sensor, false);
            int taken = 0;
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 1000)
            {
                if (Module1.KinectSensor_update(sensor))
                {
                    taken++;
                    byte[] frame = Scene.Frames[Marker(sensor)];
                    for (int i = 0; i < Scene.W * Scene.H; i += 97)
                    {
                        Assert.Equal(Scene.Depth(frame, i % Scene.W, i / Scene.W), sensor->depth[i]);
                        // Offset 2 within a B G R A colour is the red byte.
                        Assert.Equal(frame[2 * Scene.W * Scene.H + 4 * i + 2], sensor->color[4 * i + 2]);
                    }
                }
                Thread.Sleep(2);
            }
            // Frames come at 30 a second, so one second allows at most about 31; the lower bound
            // leaves room for a slow machine.
            Assert.InRange(taken, 3, 31);
        }

        [Fact]
        public void SmoothingIsTheMeanOfTheNonZeroReadingsOverTheLastFrames()
        {
            KinectSensor* sensor = Scene.Sensor();
            Module1.KinectSensor_setSmoothing(sensor, false);
            Module1.KinectSensor_setSmoothingFrames(sensor, 3);
            Take(sensor, 3);
            // With smoothing off, depth equals the newest history slot; each slot holds W * H
            // readings.
            Assert.Equal(sensor->history[sensor->newest * Scene.W * Scene.H + 1], sensor->depth[1]);

            Module1.KinectSensor_setSmoothing(sensor, true);
            Take(sensor, 1);
            // Adding MaxSmoothingFrames before the modulo keeps the index non-negative: newest = 0
            // gives 0, Max - 1 and Max - 2.
            int[] last = Enumerable.Range(0, 3).Select(k => (sensor->newest - k + Module1.MaxSmoothingFrames) % Module1.MaxSmoothingFrames).ToArray();
            foreach (int pixel in new[] { 0, 1, 300 * Scene.W + 300 })
            {
                // Zeros are left out of the mean: pixel 1 over frames 0, 1, 2 reads 1500, 0, 1520,
                // giving 1510.
                int[] readings = last.Select(slot => (int)sensor->history[slot * Scene.W * Scene.H + pixel]).Where(d => d != 0).ToArray();
                Assert.Equal((int)System.Math.Round(readings.Average(), System.MidpointRounding.AwayFromZero), sensor->depth[pixel]);
            }
            // The sensor is shared by all tests, so smoothing is switched off again.
            Module1.KinectSensor_setSmoothing(sensor, false);
        }
    }
}
