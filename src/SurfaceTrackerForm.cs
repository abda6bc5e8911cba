/*
 * Shows a live 3-D point cloud from the shared sensor in an OpenGL canvas, lets the user click
 * four corners of a surface volume, and writes sensor frames to a chosen folder, once or at a
 * fixed interval. The constructor allocates a native PointCloudView and InteractionVolume through
 * Module1 and links the volume to the view. The canvas's render event drives each frame: it pulls
 * a new sensor frame, runs a pending volume recalculation, writes a frame when recording is due,
 * counts frames per second, then draws. Button and mouse handlers mostly set state (settingPoints,
 * pendingPlaneCalc, recording, savePath) that the render step reads, with a Mutex around the
 * recording and path state. A timer copies the frame counts to the status strip.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace K2MapKit
{
    public unsafe partial class SurfaceTrackerForm : Form
    {
        #region Private Fields

        /// <summary>
        /// Tick count at the start of the current one-second FPS window; the render handler resets
        /// it to the current tick each time the window closes.
        /// </summary>
        private ulong timeSinceLastCamFPSUpdate = Module1.GetTickCount64();
        private ulong timeSinceLastDrawFPSUpdate = Module1.GetTickCount64();
        /// <summary>
        /// Counts from the last completed one-second window; the timer handler reads these for
        /// display.
        /// </summary>
        private int lastCamFPS = 0;
        private int lastDrawFPS = 0;
        /// <summary>
        /// Running counts for the open window: camFrames grows only when a new sensor frame was
        /// taken, drawFrames on every render.
        /// </summary>
        private int camFrames = 0;
        private int drawFrames = 0;

        private bool paused = false;
        /// <summary>
        /// Set after the fourth corner click; the next render recalculates the volume and clears
        /// it, so the recalculation runs inside the mutex-held section.
        /// </summary>
        private bool pendingPlaneCalc = false;
        private bool recording = false;
        /// <summary>
        /// Becomes true only when the folder dialog returns OK; Begin Recording and Record Single
        /// Image open the dialog only while this is false.
        /// </summary>
        private bool pathSet = false;
        private string savePath;
        /// <summary>
        /// Milliseconds between recorded frames, from the interval box in seconds times 1000.
        /// </summary>
        private float recordingInterval;
        /// <summary>
        /// Tick count of the last recorded frame; compared against GetTickCount64 in the render
        /// handler.
        /// </summary>
        private double recordingLastFrame;
        /// <summary>
        /// Held by the render handler and by the recording and path buttons; every WaitOne in this
        /// class is paired with a ReleaseMutex on each exit path.
        /// </summary>
        private Mutex mtx = new Mutex();

        /// <summary>
        /// -1 means corners are not being set; 0 to 3 is the index of the next corner a mouse-up
        /// will place.
        /// </summary>
        int settingPoints = -1;

        InteractionVolume* surfaceVolume;

        #endregion

        #region Constructors / Cleanup

        public SurfaceTrackerForm()
        {
            InitializeComponent();

            // The label is set here because the designer text lacks the value; the track bar
            // handler keeps it in step afterwards.
            smoothingLabel.Text = "# Frames: " + smoothingTrackBar.Value;

            // Design a video display area
            this.pointCloudCanvas = new OGLCanvas.OpenGLCanvas();
            this.pointCloudCanvas.Stereo = false;
            this.pointCloudCanvas.AutomaticSwapBuffer = true;
            this.pointCloudCanvas.AverageFrameRateBase = 25;
            this.pointCloudCanvas.Cursor = System.Windows.Forms.Cursors.Default;
            this.pointCloudCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pointCloudCanvas.Location = new System.Drawing.Point(0, 0);
            this.pointCloudCanvas.MaxFrameRate = 60;
            this.pointCloudCanvas.Name = "SurfaceTrackerForm";
            this.pointCloudCanvas.PreciseTiming = false;
            this.pointCloudCanvas.RenderStyle = OGLCanvas.ERenderStyle.Auto;
            this.pointCloudCanvas.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.pointCloudCanvas.ShowFrameRate = false;
            // Sized to the right-hand split panel; Dock Fill then keeps it matched to that panel.
            this.pointCloudCanvas.Size = new System.Drawing.Size(splitContainer1.Panel2.Width, splitContainer1.Panel2.Height);
            this.pointCloudCanvas.TabIndex = 0;
            this.pointCloudCanvas.Text = "SurfaceTrackerForm";
            this.pointCloudCanvas.OpenGLMouseMove += new System.Windows.Forms.MouseEventHandler(this.pointCloudCanvas_OpenGLMouseMove);
            this.pointCloudCanvas.OpenGLMouseDown += new System.Windows.Forms.MouseEventHandler(this.pointCloudCanvas_OpenGLMouseDown);
            this.pointCloudCanvas.OpenGLMouseUp += new System.Windows.Forms.MouseEventHandler(this.pointCloudCanvas_OpenGLMouseUp);
            this.pointCloudCanvas.OpenGLMouseWheel += new System.Windows.Forms.MouseEventHandler(this.pointCloudCanvas_OpenGLMouseWheel);
            this.pointCloudCanvas.OpenGLRender += new System.EventHandler(this.pointCloudCanvas_OpenGLRender);
            this.pointCloudCanvas.OpenGLInit += new System.EventHandler(this.pointCloudCanvas_OpenGLInit);
            this.pointCloudCanvas.OpenGLResize += new System.EventHandler(this.pointCloudCanvas_OpenGLResize);
            this.splitContainer1.Panel2.Controls.Add(this.pointCloudCanvas);

            // Raw native memory is allocated first and the object constructed in it; if
            // construction throws, the memory is deleted and the exception rethrown, and if
            // allocation returns null the pointer stays null.
            InteractionVolume* volumeMemory = (InteractionVolume*)Module1.@new(4 * 4 * 101);
            try
            {
                surfaceVolume = volumeMemory != null ? Module1.InteractionVolume_construct(volumeMemory) : null;
            }
            catch
            {
                Module1.delete(volumeMemory);
                throw;
            }

            PointCloudView* viewMemory = (PointCloudView*)Module1.@new(200);
            try
            {
                pointCloudView = viewMemory != null ? Module1.PointCloudView_construct(viewMemory) : null;
            }
            catch
            {
                Module1.delete(viewMemory);
                throw;
            }

            // Order matters: the view is initialised, sized to the canvas, switched to surface
            // mode and then given the volume it draws.
            Module1.PointCloudView_init(pointCloudView);

            Module1.PointCloudView_resize(pointCloudView, pointCloudCanvas.Width, pointCloudCanvas.Height);
            Module1.PointCloudView_setSurface(pointCloudView, true);
            Module1.PointCloudView_setSurfaceVolume(pointCloudView, surfaceVolume);

            refreshVideoFrameTimer.Start();

            // These values replace the designer defaults for the padding boxes, in millimetres.
            belowTextBox.Text = "50";
            aboveTextBox.Text = "150";
            sideTextBox.Text = "20";
        }

        /// <summary>
        /// Cleans up the used resources.
        /// </summary>
        /// <param name="disposing">If true, cleans up all resources including .NET objects.</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (disposing && (components != null))
                    {
                        components.Dispose();
                    }
                    // The sensor is the one shared through Module1.smoothingFilter; it is closed
                    // only if still open.
                    if (Module1.KinectSensor_isOpen(Module1.smoothingFilter))
                    {
                        Module1.KinectSensor_close(Module1.smoothingFilter);
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }

            }
            else
            {
                base.Dispose(disposing);
            }
        }

        #endregion

        #region OpenGL Methods

        private void pointCloudCanvas_OpenGLInit(object sender, EventArgs e)
        {
            Module1.PointCloudView_init(pointCloudView);
        }

        /// <summary>
        /// Called when canvas is resized. Need to resize the 3D view displayed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pointCloudCanvas_OpenGLResize(object sender, EventArgs e)
        {
            Module1.PointCloudView_resize(pointCloudView, pointCloudCanvas.Width, pointCloudCanvas.Height);
        }

        /// <summary>
        /// Starts rotation (left button) or zoom / translation (right button) of the 3D view,
        /// unless surface corners are being set.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pointCloudCanvas_OpenGLMouseDown(object sender, MouseEventArgs e)
        {
            // While corners are being set, a press starts no rotation or zoom, so the click only
            // places a corner on mouse-up.
            if (settingPoints > -1)
            {
                // do nothing
            }
            else if (e.Button == MouseButtons.Left)
            {
                // Left Button begins rotation
                Module1.PointCloudView_onMouse(pointCloudView, e.Location.X, e.Location.Y, 0, true);
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Right Button begins zoom / translation
                Module1.PointCloudView_onMouse(pointCloudView, e.Location.X, e.Location.Y, 1, true);
            }
        }

        private void pointCloudCanvas_OpenGLMouseUp(object sender, MouseEventArgs e)
        {
            if (settingPoints > -1)
            {
                // Any button places the corner. Y is flipped to a bottom-left origin: on a
                // 600-pixel-high canvas a click at y=100 is passed as 500.
                Module1.PointCloudView_SetPlaneVolumeCorner(pointCloudView, settingPoints, e.Location.X, pointCloudCanvas.Height - e.Location.Y);
                // After the fourth corner settingPoints reaches 4, so capture ends and the volume
                // is flagged for recalculation.
                if (++settingPoints == 4)
                {
                    pendingPlaneCalc = true;
                    settingPoints = -1;
                }
            }
            else if (e.Button == MouseButtons.Left)
            {
                // Left Button ends rotation
                Module1.PointCloudView_onMouse(pointCloudView, e.Location.X, e.Location.Y, 0, false);
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Right Button ends zoom / translation
                Module1.PointCloudView_onMouse(pointCloudView, e.Location.X, e.Location.Y, 1, false);
            }
        }

        private void pointCloudCanvas_OpenGLMouseMove(object sender, MouseEventArgs e)
        {
            Module1.PointCloudView_onMotion(pointCloudView, e.Location.X, e.Location.Y);
        }

        private void pointCloudCanvas_OpenGLMouseWheel(object sender, MouseEventArgs e)
        {
            // A positive wheel delta zooms in; zero or negative zooms out.
            if (e.Delta > 0)
            {
                Module1.PointCloudView_zoomInOut(pointCloudView, true);
            }
            else
            {
                Module1.PointCloudView_zoomInOut(pointCloudView, false);
            }
        }

        /// <summary>
        /// Fetches the newest frame unless paused, calculates a pending volume, records at the interval and draws.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pointCloudCanvas_OpenGLRender(object sender, EventArgs e)
        {
            mtx.WaitOne();
            // When paused, the last frame stays in the view and camFrames stops growing, so the
            // camera FPS drops to 0.
            if (!paused && Module1.KinectSensor_update(Module1.smoothingFilter))
            {
                Module1.PointCloudView_setFrame(pointCloudView, Module1.smoothingFilter->depth, Module1.smoothingFilter->color);
                camFrames++;
            }
            if (pendingPlaneCalc)
            {
                Module1.InteractionVolume_recalc(surfaceVolume);
                pendingPlaneCalc = false;
            }
            ulong now = Module1.GetTickCount64();
            // now is converted to double for the comparison. With interval 5 s, recordingInterval
            // is 5000; the first check after Begin Recording sees now + 111111 ≥ 5000 and writes
            // at once, then every render at least 5000 ms later.
            if (recording && now - recordingLastFrame >= recordingInterval)
            {
                writeFrame();
                recordingLastFrame = now;
            }
            drawFrames++;
            // Both counters are closed out once at least 1000 ms have passed: 24 renders and 12
            // sensor frames in that span give Draw 24 and Cam 12.
            if (now - timeSinceLastCamFPSUpdate >= 1000)
            {
                lastCamFPS = camFrames;
                lastDrawFPS = drawFrames;
                camFrames = 0;
                drawFrames = 0;
                timeSinceLastCamFPSUpdate = now;
                timeSinceLastDrawFPSUpdate = now;
            }
            mtx.ReleaseMutex();
            // Drawing happens after the mutex is released, using the colour setting read at this
            // moment.
            Module1.PointCloudView_render(pointCloudView, enableColor);
        }

        #endregion OpenGL Methods

        // 3D depth data
        PointCloudView* pointCloudView;

        Boolean enableColor = true;

        private bool requestPath()
        {
            // Cancelling leaves savePath and pathSet as they were and returns false.
            using (FolderBrowserDialog fileDialog = new FolderBrowserDialog())
            {
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    savePath = fileDialog.SelectedPath;
                    pathSet = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends the sensor's frame, cut to the volume, to surface.k2mk in the folder held in savePath.
        /// </summary>
        private void writeFrame()
        {
            // The ANSI copy of the path lives only for the setSavePath call and is freed straight
            // after.
            IntPtr pathPtr = Marshal.StringToHGlobalAnsi(savePath);
            Module1.InteractionVolume_setSavePath(surfaceVolume, (sbyte*)pathPtr.ToPointer());
            Marshal.FreeHGlobal(pathPtr);
            // Writes the sensor's current depth and colour buffers, whether or not a new frame
            // arrived this render.
            Module1.InteractionVolume_writeFrame(surfaceVolume, Module1.smoothingFilter->depth, Module1.smoothingFilter->color);
        }

        #region Control Events

        private void sensorViewButton_Click(object sender, EventArgs e)
        {
            Module1.PointCloudView_toggleSensorView(pointCloudView);
        }

        private void refreshVideoFrameTimer_Tick(object sender, EventArgs e)
        {
            fpsToolStripStatusLabel.Text = "FPS Cam: " + lastCamFPS + " Draw: " + lastDrawFPS;
            // The bar's maximum is 30, so a camera rate of 45 shows as a full bar while the label
            // still reads 45.
            if (lastCamFPS > fpsToolStripProgressBar.Maximum)
            {
                fpsToolStripProgressBar.Value = fpsToolStripProgressBar.Maximum;
            }
            else
            {
                fpsToolStripProgressBar.Value = lastCamFPS;
            }
        }

        private void leftSideViewButton_Click(object sender, EventArgs e)
        {
            // Each ortho button passes its own index: L 0, R 1, Top 2, Bottom 3, Axis 4.
            Module1.PointCloudView_setOrthoView(pointCloudView, 0);
        }

        private void rightSideViewButton_Click(object sender, EventArgs e)
        {
            Module1.PointCloudView_setOrthoView(pointCloudView, 1);
        }

        private void topSideViewButton_Click(object sender, EventArgs e)
        {
            Module1.PointCloudView_setOrthoView(pointCloudView, 2);
        }

        private void bottomSideViewButton_Click(object sender, EventArgs e)
        {
            Module1.PointCloudView_setOrthoView(pointCloudView, 3);
        }

        private void centerSideViewButton_Click(object sender, EventArgs e)
        {
            Module1.PointCloudView_setOrthoView(pointCloudView, 4);
        }

        private void drawColorCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            enableColor = drawColorCheckBox.Checked;
        }

        private void drawExtentsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Module1.PointCloudView_setDrawExtents(pointCloudView, drawExtentsCheckBox.Checked);
        }

        private void drawSensorCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Module1.PointCloudView_setDrawSensor(pointCloudView, drawSensorCheckBox.Checked);
        }

        private void drawAxesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Module1.PointCloudView_setDrawAxes(pointCloudView, drawAxesCheckBox.Checked);
        }

        private void drawPointOrMeshRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler, so it runs on each change of either; the mode
            // follows whichever is checked afterwards.
            if (drawMeshRadioButton.Checked)
            {
                Module1.PointCloudView_setDrawMode(pointCloudView, 1);
            }
            else
            {
                Module1.PointCloudView_setDrawMode(pointCloudView, 0);
            }
        }

        private void smoothFramesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Module1.KinectSensor_setSmoothing(Module1.smoothingFilter, smoothFramesCheckBox.Checked);
        }

        private void smoothingTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // The track bar limits the value to 1 through 30.
            Module1.KinectSensor_setSmoothingFrames(Module1.smoothingFilter, smoothingTrackBar.Value);
            smoothingLabel.Text = "# Frames: " + smoothingTrackBar.Value;
        }

        private void pauseButton_Click(object sender, EventArgs e)
        {
            paused = !paused;
        }

        private void setGroundPlanebutton_Click(object sender, EventArgs e)
        {
            // Corner setting starts only when all three padding boxes parse.
            if (!setPadding())
            {
                return;
            }
            enableColor = true;
            // Corner picking is done with colour on and in mesh mode; checking the mesh radio
            // button also fires the draw-mode handler, which sets mode 1 again.
            Module1.PointCloudView_setDrawMode(pointCloudView, 1);
            drawMeshRadioButton.Checked = true;
            drawPointsRadioButton.Checked = false;
            // Starts capture of corner 0; the next four mouse-ups on the canvas place corners 0 to
            // 3.
            settingPoints = 0;
        }

        private void recalcButton_Click(object sender, EventArgs e)
        {
            if (setPadding())
            {
                Module1.InteractionVolume_recalc(surfaceVolume);
            }
        }

        /// <summary>
        /// Sets the volume's padding from the Below, Above and Sides boxes, unless one is no number, which it tells.
        /// </summary>
        private bool setPadding()
        {
            float above, below, side;
            // Parsing uses the current culture; if any box fails, the message is shown and the
            // volume's padding is left unchanged.
            if (!float.TryParse(aboveTextBox.Text, out above) || !float.TryParse(belowTextBox.Text, out below) || !float.TryParse(sideTextBox.Text, out side))
            {
                MessageBox.Show(this, "Below, Above and Sides must be numbers of millimetres.", "Volume Padding");
                return false;
            }
            // Argument order is below, above, sides, matching the box order on the form.
            Module1.InteractionVolume_setPadding(surfaceVolume, below, above, side);
            return true;
        }

        private void startButton_Click(object sender, EventArgs e)
        {
            mtx.WaitOne();
            // The dialog opens only when no folder has been chosen yet; cancelling it leaves
            // recording off.
            if (!pathSet && !requestPath())
            {
                mtx.ReleaseMutex();
            }
            else
            {
                IntPtr pathPtr = Marshal.StringToHGlobalAnsi(savePath);
                // The save path is given to the volume before the interval is checked, so an
                // unparsable interval still leaves the path set.
                Module1.InteractionVolume_setSavePath(surfaceVolume, (sbyte*)pathPtr.ToPointer());
                Marshal.FreeHGlobal(pathPtr);
                double interval;
                if (!double.TryParse(intervalTextBox.Text, out interval))
                {
                    // The mutex is released before the message box so this exit path keeps WaitOne
                    // and ReleaseMutex paired.
                    mtx.ReleaseMutex();
                    MessageBox.Show(this, "The capture interval must be a number of seconds.", "Begin Recording");
                    return;
                }
                recordingInterval = (float)interval * 1000f;
                // A large negative start makes the first render check due at once.
                recordingLastFrame = -111111f;
                recording = true;
                mtx.ReleaseMutex();
            }
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            mtx.WaitOne();
            recording = false;
            mtx.ReleaseMutex();
        }

        private void snapshotButton_Click(object sender, EventArgs e)
        {
            mtx.WaitOne();
            if (!pathSet && !requestPath())
            {
                mtx.ReleaseMutex();
            }
            else
            {
                // Writes immediately, under the mutex, rather than waiting for a render.
                writeFrame();
                mtx.ReleaseMutex();
            }
        }

        private void selectPathButton_Click(object sender, EventArgs e)
        {
            mtx.WaitOne();
            // The result is ignored: on cancel the previous folder and pathSet stay in effect.
            requestPath();
            mtx.ReleaseMutex();
        }

        #endregion
    }
}
