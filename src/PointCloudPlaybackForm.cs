/*
 * Plays back a recording file of fixed-size frames as a point cloud in an OpenGL canvas inside a
 * Windows Forms window. Loading memory-maps the file read-only and keeps a raw pointer to its
 * first byte. The frame count is the file length divided by Module1.FrameBytes. A UI timer
 * advances a playback time in seconds while playing, wrapping at the end, and refreshes the frame
 * label. The canvas's render handler turns that time into a frame index at 30 frames per second
 * and passes that frame's address to the native view object. Mouse, wheel, button and checkbox
 * handlers forward camera and drawing settings to that same view object, which the constructor
 * creates.
 */
using K2MapKit.MKVDKF_FFI2;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Drawing;
using System.Windows.Forms;

namespace K2MapKit
{
    public unsafe partial class PointCloudPlaybackForm : Form
    {
        /// <summary>
        /// Native view object created in the constructor; every handler passes this pointer to the
        /// static RecordedPointCloudView calls.
        /// </summary>
        RecordedPointCloudView* recordedPointCloudView;

        bool playing = false;
        /// <summary>
        /// Playback position in seconds; currentFrame maps it to an index at 30 frames per second,
        /// so 1.5 s is frame 45.
        /// </summary>
        float time = 0f;
        /// <summary>
        /// Tick count from the previous timer tick. It is updated on every tick, even while
        /// stopped, so pressing Play does not jump ahead by the paused time.
        /// </summary>
        ulong lastTimeUpdate = 0;

        /// <summary>
        /// The mapping and its view must stay alive while frames points into them; loadFile
        /// releases an old pair only after installing the new one.
        /// </summary>
        MemoryMappedFile recording;
        MemoryMappedViewAccessor recordingView;
        byte* frames;
        /// <summary>
        /// Number of whole frames mapped; zero means nothing is loaded, and both render and timer
        /// then skip all frame work.
        /// </summary>
        int frameCount = 0;
        /// <summary>
        /// Index last passed to ShowFrame. -1 forces an upload on the next render, because
        /// currentFrame cannot return -1 while frameCount &gt; 0.
        /// </summary>
        int shownFrame = -1;

        public PointCloudPlaybackForm()
        {
            InitializeComponent();

            this.pointCloudCanvas = new OGLCanvas.OpenGLCanvas();
            this.pointCloudCanvas.Stereo = false;
            this.pointCloudCanvas.AutomaticSwapBuffer = true;
            this.pointCloudCanvas.AverageFrameRateBase = 25;
            this.pointCloudCanvas.Cursor = System.Windows.Forms.Cursors.Default;
            this.pointCloudCanvas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pointCloudCanvas.Location = new System.Drawing.Point(0, 0);
            this.pointCloudCanvas.MaxFrameRate = 60F;
            this.pointCloudCanvas.Name = "RecordedPointCloudView";
            this.pointCloudCanvas.PreciseTiming = false;
            this.pointCloudCanvas.RenderStyle = OGLCanvas.ERenderStyle.Auto;
            this.pointCloudCanvas.RightToLeft = RightToLeft.Yes;
            this.pointCloudCanvas.ShowFrameRate = false;
            // Starts at the right panel's size; Dock Fill keeps it matched afterwards.
            this.pointCloudCanvas.Size = new Size(splitContainer1.Panel2.Width, splitContainer1.Panel2.Height);
            this.pointCloudCanvas.TabIndex = 0;
            this.pointCloudCanvas.Text = "RecordedPointCloudView";

            this.pointCloudCanvas.OpenGLMouseMove += new System.Windows.Forms.MouseEventHandler(this.pointCloudCanvas_OpenGLMouseMove);
            this.pointCloudCanvas.OpenGLMouseDown += new System.Windows.Forms.MouseEventHandler(this.pointCloudCanvas_OpenGLMouseDown);
            this.pointCloudCanvas.OpenGLMouseUp += new System.Windows.Forms.MouseEventHandler(this.pointCloudCanvas_OpenGLMouseUp);
            this.pointCloudCanvas.OpenGLMouseWheel += new System.Windows.Forms.MouseEventHandler(this.pointCloudCanvas_OpenGLMouseWheel);
            this.pointCloudCanvas.OpenGLRender += new System.EventHandler(this.pointCloudCanvas_OpenGLRender);
            this.pointCloudCanvas.OpenGLInit += new System.EventHandler(this.pointCloudCanvas_OpenGLInit);
            this.pointCloudCanvas.OpenGLResize += new System.EventHandler(this.pointCloudCanvas_OpenGLResize);
            splitContainer1.Panel2.Controls.Add(pointCloudCanvas);

            playing = false;
            // The view is initialized and sized here, before the canvas raises its own init and
            // resize events, which repeat these calls.
            recordedPointCloudView = RecordedPointCloudView.New();
            RecordedPointCloudView.Initialize(recordedPointCloudView);
            RecordedPointCloudView.Resize(recordedPointCloudView, pointCloudCanvas.Width, pointCloudCanvas.Height);

            // The designer sets no Interval, so this timer uses the Windows Forms default of 100
            // ms between ticks.
            refreshUItimer.Start();
        }

        private void pointCloudCanvas_OpenGLInit(System.Object sender, System.EventArgs e)
        {
            RecordedPointCloudView.Initialize(recordedPointCloudView);
        }

        private void pointCloudCanvas_OpenGLResize(System.Object sender, System.EventArgs e)
        {
            RecordedPointCloudView.Resize(recordedPointCloudView, pointCloudCanvas.Width, pointCloudCanvas.Height);
        }


        private void pointCloudCanvas_OpenGLRender(System.Object sender, System.EventArgs e)
        {
            // A frame is uploaded only when the index derived from time changes, so renders while
            // paused redraw without re-sending data.
            if (frameCount > 0 && currentFrame() != shownFrame)
            {
                shownFrame = currentFrame();
                // Frame i starts at i * FrameBytes from the mapped base. The index is widened to
                // long before multiplying, so large files do not overflow int.
                RecordedPointCloudView.ShowFrame(recordedPointCloudView, frames + (long)shownFrame * Module1.FrameBytes);
            }
            // Render runs on every canvas frame, even with no file loaded, and reads enableColor
            // at each call.
            RecordedPointCloudView.Render(recordedPointCloudView, enableColor);
        }

        private int currentFrame()
        {
            // Truncates, then clamps to the last frame. For example, with 3 frames, time 0.1 s
            // gives 3, which is clamped to 2. With frameCount 0 this returns -1, so callers check
            // frameCount first.
            return Math.Min((int)(time * 30f), frameCount - 1);
        }

        private void pointCloudCanvas_OpenGLMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Button index 0 is left and 1 is right. The press passes true; OpenGLMouseUp
                // sends the matching false.
                RecordedPointCloudView.Rotate(recordedPointCloudView, e.Location.X, e.Location.Y, 0, /*down*/true);
            }
            else if (e.Button == MouseButtons.Right)
            {
                RecordedPointCloudView.Rotate(recordedPointCloudView, e.Location.X, e.Location.Y, 1, /*down*/true);
            }
        }

        private void pointCloudCanvas_OpenGLMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                RecordedPointCloudView.Rotate(recordedPointCloudView, e.Location.X, e.Location.Y, 0, /*down*/false);
            }
            else if (e.Button == MouseButtons.Right)
            {
                RecordedPointCloudView.Rotate(recordedPointCloudView, e.Location.X, e.Location.Y, 1, /*down*/false);
            }
        }

        private void pointCloudCanvas_OpenGLMouseMove(object sender, MouseEventArgs e)
        {
            // Forwarded on every move, whether or not a button is held.
            RecordedPointCloudView.MouseMove(recordedPointCloudView, e.Location.X, e.Location.Y);
        }

        private void pointCloudCanvas_OpenGLMouseWheel(object sender, MouseEventArgs e)
        {
            // Any positive wheel delta zooms toward; zero or negative zooms away.
            if (e.Delta > 0)
            {
                RecordedPointCloudView.Zoom(recordedPointCloudView, /*towards*/true);
            }
            else
            {
                RecordedPointCloudView.Zoom(recordedPointCloudView, /*towards*/false);
            }
        }

        private void sensorViewButton_Click(object sender, EventArgs e)
        {
            RecordedPointCloudView.RestoreSensorCamera(recordedPointCloudView);
        }

        private void leftSideViewButton_Click(object sender, EventArgs e)
        {
            // Indices 0–4 go to the L, R, Top, Bottom and Axis buttons in that order.
            RecordedPointCloudView.SetOrthoView(recordedPointCloudView, 0 /*left*/);
        }

        private void rightSideViewButton_Click(object sender, EventArgs e)
        {
            RecordedPointCloudView.SetOrthoView(recordedPointCloudView, 1 /*right*/);
        }

        private void topSideViewButton_Click(object sender, EventArgs e)
        {
            RecordedPointCloudView.SetOrthoView(recordedPointCloudView, 2 /*top*/);
        }

        private void bottomSideViewButton_Click(object sender, EventArgs e)
        {
            RecordedPointCloudView.SetOrthoView(recordedPointCloudView, 3 /*bottom*/);
        }

        private void centerSideViewButton_Click(object sender, EventArgs e)
        {

            RecordedPointCloudView.SetOrthoView(recordedPointCloudView, 4 /*center*/);
        }

        /// <summary>
        /// Passed to Render on each frame. It starts true to match the designer's checked Color
        /// box.
        /// </summary>
        public bool enableColor = true;

        private void drawColorCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            enableColor = drawColorCheckBox.Checked;
        }

        private void drawExtentsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // These toggles are pushed to the view at once, unlike color. The constructor sends no
            // initial state for them.
            RecordedPointCloudView.ToggleRenderingExtent(recordedPointCloudView, drawExtentsCheckBox.Checked);
        }

        private void drawSensorCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RecordedPointCloudView.ToggleRenderingSensor(recordedPointCloudView, drawSensorCheckBox.Checked);
        }

        private void drawAxesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            RecordedPointCloudView.ToggleRenderingAxis(recordedPointCloudView, drawAxesCheckBox.Checked);
        }

        private void playButton_Click(object sender, EventArgs e)
        {
            // Only sets the flag; refreshUItimer_Tick advances time.
            playing = true;
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            playing = false;
        }

        private void loadFileButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Cancelling the dialog leaves the current recording untouched.
                    loadFile(fileDialog.FileName);
                }
            }
        }

        /// <summary>
        /// Maps a recording (frames back to back) and shows its first frame.
        /// </summary>
        private void loadFile(string path)
        {
            // Files shorter than one frame are rejected before mapping, so an empty file never
            // reaches CreateFromFile.
            long length = new FileInfo(path).Length;
            if (length < Module1.FrameBytes)
            {
                MessageBox.Show(this, "The file holds no whole frame.", "Load File");
                return;
            }
            // Capacity 0 maps at the file's own size.
            MemoryMappedFile file = MemoryMappedFile.CreateFromFile(path, FileMode.Open, null, 0, MemoryMappedFileAccess.Read);
            MemoryMappedViewAccessor view;
            byte* pointer = null;
            try
            {
                // Offset 0 and size 0 give a view of the whole file.
                view = file.CreateViewAccessor(0, 0, MemoryMappedFileAccess.Read);
                view.SafeMemoryMappedViewHandle.AcquirePointer(ref pointer);
            }
            catch
            {
                // If the view or pointer cannot be obtained, the new mapping is disposed and the
                // error rethrown, so the previous recording stays loaded.
                file.Dispose();
                throw;
            }

            // The swap of pointer, count and position is bracketed by the canvas's synchronization
            // calls; keep any change to these fields inside them.
            pointCloudCanvas.BeginSynchronization();
            MemoryMappedFile oldFile = recording;
            MemoryMappedViewAccessor oldView = recordingView;
            recording = file;
            recordingView = view;
            frames = pointer;
            // Integer division drops a trailing partial frame; for example, 2.5 frames' worth of
            // bytes gives 2.
            frameCount = (int)(length / Module1.FrameBytes);
            // Resetting both values makes the next render upload frame 0 of the new file.
            shownFrame = -1;
            time = 0f;
            pointCloudCanvas.EndSynchronization();

            // oldView is null on the first load. The pointer is released before the view is
            // disposed, and the view before its file.
            if (oldView != null)
            {
                oldView.SafeMemoryMappedViewHandle.ReleasePointer();
                oldView.Dispose();
                oldFile.Dispose();
            }
            // A direct tick makes the label show "1 / N" at once and also refreshes
            // lastTimeUpdate.
            refreshUItimer_Tick(this, EventArgs.Empty);
        }

        /// <summary>
        /// While playing, time runs with the clock, starting again after the last frame.
        /// </summary>
        private void refreshUItimer_Tick(object sender, EventArgs e)
        {
            ulong now = Module1.GetTickCount64();
            if (playing && frameCount > 0)
            {
                // Milliseconds since the last tick are added as seconds, then wrapped by the
                // recording's length. For example, 90 frames last 3 s, so 2.95 + 0.1 becomes 0.05
                // s, which is frame 1.
                time = (time + (now - lastTimeUpdate) / 1000f) % (frameCount / 30f);
            }
            lastTimeUpdate = now;
            if (frameCount > 0)
            {
                // Shown 1-based.
                frameNumbersLabel.Text = (currentFrame() + 1) + " / " + frameCount;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components holds refreshUItimer, so disposing it stops the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a fixed 150-pixel left panel with the camera, draw-option and playback groups;
        /// the constructor later adds the canvas to Panel2.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.playbackOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.frameNumbersLabel = new System.Windows.Forms.Label();
            this.frameLabel1 = new System.Windows.Forms.Label();
            this.stopButton = new System.Windows.Forms.Button();
            this.playButton = new System.Windows.Forms.Button();
            this.loadFileButton = new System.Windows.Forms.Button();
            this.cameraGroupBox = new System.Windows.Forms.GroupBox();
            this.centerSideViewButton = new System.Windows.Forms.Button();
            this.bottomSideViewButton = new System.Windows.Forms.Button();
            this.topSideViewButton = new System.Windows.Forms.Button();
            this.rightSideViewButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.leftSideViewButton = new System.Windows.Forms.Button();
            this.sensorViewButton = new System.Windows.Forms.Button();
            this.drawOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.drawSensorCheckBox = new System.Windows.Forms.CheckBox();
            this.drawAxesCheckBox = new System.Windows.Forms.CheckBox();
            this.drawExtentsCheckBox = new System.Windows.Forms.CheckBox();
            this.drawColorCheckBox = new System.Windows.Forms.CheckBox();
            this.refreshUItimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.playbackOptionsGroupBox.SuspendLayout();
            this.cameraGroupBox.SuspendLayout();
            this.drawOptionsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.playbackOptionsGroupBox);
            this.splitContainer1.Panel1.Controls.Add(this.cameraGroupBox);
            this.splitContainer1.Panel1.Controls.Add(this.drawOptionsGroupBox);
            this.splitContainer1.Size = new System.Drawing.Size(1186, 567);
            this.splitContainer1.SplitterDistance = 150;
            this.splitContainer1.TabIndex = 0;
            // 
            // playbackOptionsGroupBox
            // 
            this.playbackOptionsGroupBox.Controls.Add(this.frameNumbersLabel);
            this.playbackOptionsGroupBox.Controls.Add(this.frameLabel1);
            this.playbackOptionsGroupBox.Controls.Add(this.stopButton);
            this.playbackOptionsGroupBox.Controls.Add(this.playButton);
            this.playbackOptionsGroupBox.Controls.Add(this.loadFileButton);
            this.playbackOptionsGroupBox.Location = new System.Drawing.Point(12, 307);
            this.playbackOptionsGroupBox.Name = "playbackOptionsGroupBox";
            this.playbackOptionsGroupBox.Size = new System.Drawing.Size(126, 205);
            this.playbackOptionsGroupBox.TabIndex = 3;
            this.playbackOptionsGroupBox.TabStop = false;
            this.playbackOptionsGroupBox.Text = "Playback";
            // 
            // frameNumbersLabel
            // 
            this.frameNumbersLabel.AutoSize = true;
            this.frameNumbersLabel.Location = new System.Drawing.Point(46, 80);
            this.frameNumbersLabel.Name = "frameNumbersLabel";
            this.frameNumbersLabel.Size = new System.Drawing.Size(32, 13);
            this.frameNumbersLabel.TabIndex = 4;
            this.frameNumbersLabel.Text = "# / #";
            // 
            // frameLabel1
            // 
            this.frameLabel1.AutoSize = true;
            this.frameLabel1.Location = new System.Drawing.Point(7, 80);
            this.frameLabel1.Name = "frameLabel1";
            this.frameLabel1.Size = new System.Drawing.Size(42, 13);
            this.frameLabel1.TabIndex = 3;
            this.frameLabel1.Text = "Frame: ";
            // 
            // stopButton
            // 
            this.stopButton.Location = new System.Drawing.Point(67, 49);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(53, 24);
            this.stopButton.TabIndex = 2;
            this.stopButton.Text = "Stop";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // playButton
            // 
            this.playButton.Location = new System.Drawing.Point(7, 49);
            this.playButton.Name = "playButton";
            this.playButton.Size = new System.Drawing.Size(53, 24);
            this.playButton.TabIndex = 1;
            this.playButton.Text = "Play";
            this.playButton.UseVisualStyleBackColor = true;
            this.playButton.Click += new System.EventHandler(this.playButton_Click);
            // 
            // loadFileButton
            // 
            this.loadFileButton.Location = new System.Drawing.Point(7, 20);
            this.loadFileButton.Name = "loadFileButton";
            this.loadFileButton.Size = new System.Drawing.Size(113, 23);
            this.loadFileButton.TabIndex = 0;
            this.loadFileButton.Text = "Load File";
            this.loadFileButton.UseVisualStyleBackColor = true;
            this.loadFileButton.Click += new System.EventHandler(this.loadFileButton_Click);
            // 
            // cameraGroupBox
            // 
            this.cameraGroupBox.Controls.Add(this.centerSideViewButton);
            this.cameraGroupBox.Controls.Add(this.bottomSideViewButton);
            this.cameraGroupBox.Controls.Add(this.topSideViewButton);
            this.cameraGroupBox.Controls.Add(this.rightSideViewButton);
            this.cameraGroupBox.Controls.Add(this.label1);
            this.cameraGroupBox.Controls.Add(this.leftSideViewButton);
            this.cameraGroupBox.Controls.Add(this.sensorViewButton);
            this.cameraGroupBox.Location = new System.Drawing.Point(12, 12);
            this.cameraGroupBox.Name = "cameraGroupBox";
            this.cameraGroupBox.Size = new System.Drawing.Size(126, 144);
            this.cameraGroupBox.TabIndex = 2;
            this.cameraGroupBox.TabStop = false;
            this.cameraGroupBox.Text = "Camera";
            // 
            // centerSideViewButton
            // 
            this.centerSideViewButton.Location = new System.Drawing.Point(39, 94);
            this.centerSideViewButton.Name = "centerSideViewButton";
            this.centerSideViewButton.Size = new System.Drawing.Size(48, 23);
            this.centerSideViewButton.TabIndex = 6;
            this.centerSideViewButton.Text = "Axis";
            this.centerSideViewButton.UseVisualStyleBackColor = true;
            this.centerSideViewButton.Click += new System.EventHandler(this.centerSideViewButton_Click);
            // 
            // bottomSideViewButton
            // 
            this.bottomSideViewButton.Location = new System.Drawing.Point(38, 121);
            this.bottomSideViewButton.Name = "bottomSideViewButton";
            this.bottomSideViewButton.Size = new System.Drawing.Size(50, 23);
            this.bottomSideViewButton.TabIndex = 5;
            this.bottomSideViewButton.Text = "Bottom";
            this.bottomSideViewButton.UseVisualStyleBackColor = true;
            this.bottomSideViewButton.Click += new System.EventHandler(this.bottomSideViewButton_Click);
            // 
            // topSideViewButton
            // 
            this.topSideViewButton.Location = new System.Drawing.Point(38, 65);
            this.topSideViewButton.Name = "topSideViewButton";
            this.topSideViewButton.Size = new System.Drawing.Size(50, 23);
            this.topSideViewButton.TabIndex = 4;
            this.topSideViewButton.Text = "Top";
            this.topSideViewButton.UseVisualStyleBackColor = true;
            this.topSideViewButton.Click += new System.EventHandler(this.topSideViewButton_Click);
            // 
            // rightSideViewButton
            // 
            this.rightSideViewButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rightSideViewButton.Location = new System.Drawing.Point(93, 80);
            this.rightSideViewButton.Name = "rightSideViewButton";
            this.rightSideViewButton.Size = new System.Drawing.Size(23, 50);
            this.rightSideViewButton.TabIndex = 3;
            this.rightSideViewButton.Text = "R";
            this.rightSideViewButton.UseVisualStyleBackColor = true;
            this.rightSideViewButton.Click += new System.EventHandler(this.rightSideViewButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 49);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Ortho Views:";
            // 
            // leftSideViewButton
            // 
            this.leftSideViewButton.Location = new System.Drawing.Point(10, 80);
            this.leftSideViewButton.Name = "leftSideViewButton";
            this.leftSideViewButton.Size = new System.Drawing.Size(23, 50);
            this.leftSideViewButton.TabIndex = 1;
            this.leftSideViewButton.Text = "L";
            this.leftSideViewButton.UseVisualStyleBackColor = true;
            this.leftSideViewButton.Click += new System.EventHandler(this.leftSideViewButton_Click);
            // 
            // sensorViewButton
            // 
            this.sensorViewButton.Location = new System.Drawing.Point(7, 19);
            this.sensorViewButton.Name = "sensorViewButton";
            this.sensorViewButton.Size = new System.Drawing.Size(113, 23);
            this.sensorViewButton.TabIndex = 0;
            this.sensorViewButton.Text = "Free / Sensor View";
            this.sensorViewButton.UseVisualStyleBackColor = true;
            this.sensorViewButton.Click += new System.EventHandler(this.sensorViewButton_Click);
            // 
            // drawOptionsGroupBox
            // 
            this.drawOptionsGroupBox.Controls.Add(this.drawSensorCheckBox);
            this.drawOptionsGroupBox.Controls.Add(this.drawAxesCheckBox);
            this.drawOptionsGroupBox.Controls.Add(this.drawExtentsCheckBox);
            this.drawOptionsGroupBox.Controls.Add(this.drawColorCheckBox);
            this.drawOptionsGroupBox.Location = new System.Drawing.Point(12, 162);
            this.drawOptionsGroupBox.Name = "drawOptionsGroupBox";
            this.drawOptionsGroupBox.Size = new System.Drawing.Size(126, 138);
            this.drawOptionsGroupBox.TabIndex = 1;
            this.drawOptionsGroupBox.TabStop = false;
            this.drawOptionsGroupBox.Text = "Draw Options";
            // 
            // drawSensorCheckBox
            // 
            this.drawSensorCheckBox.AutoSize = true;
            this.drawSensorCheckBox.Location = new System.Drawing.Point(7, 43);
            this.drawSensorCheckBox.Name = "drawSensorCheckBox";
            this.drawSensorCheckBox.Size = new System.Drawing.Size(59, 17);
            this.drawSensorCheckBox.TabIndex = 5;
            this.drawSensorCheckBox.Text = "Sensor";
            this.drawSensorCheckBox.UseVisualStyleBackColor = true;
            this.drawSensorCheckBox.CheckedChanged += new System.EventHandler(this.drawSensorCheckBox_CheckedChanged);
            // 
            // drawAxesCheckBox
            // 
            this.drawAxesCheckBox.AutoSize = true;
            this.drawAxesCheckBox.Location = new System.Drawing.Point(7, 20);
            this.drawAxesCheckBox.Name = "drawAxesCheckBox";
            this.drawAxesCheckBox.Size = new System.Drawing.Size(49, 17);
            this.drawAxesCheckBox.TabIndex = 4;
            this.drawAxesCheckBox.Text = "Axes";
            this.drawAxesCheckBox.UseVisualStyleBackColor = true;
            this.drawAxesCheckBox.CheckedChanged += new System.EventHandler(this.drawAxesCheckBox_CheckedChanged);
            // 
            // drawExtentsCheckBox
            // 
            this.drawExtentsCheckBox.AutoSize = true;
            this.drawExtentsCheckBox.Location = new System.Drawing.Point(7, 66);
            this.drawExtentsCheckBox.Name = "drawExtentsCheckBox";
            this.drawExtentsCheckBox.Size = new System.Drawing.Size(61, 17);
            this.drawExtentsCheckBox.TabIndex = 3;
            this.drawExtentsCheckBox.Text = "Extents";
            this.drawExtentsCheckBox.UseVisualStyleBackColor = true;
            this.drawExtentsCheckBox.CheckedChanged += new System.EventHandler(this.drawExtentsCheckBox_CheckedChanged);
            // 
            // drawColorCheckBox
            // 
            this.drawColorCheckBox.AutoSize = true;
            this.drawColorCheckBox.Checked = true;
            this.drawColorCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.drawColorCheckBox.Location = new System.Drawing.Point(7, 89);
            this.drawColorCheckBox.Name = "drawColorCheckBox";
            this.drawColorCheckBox.Size = new System.Drawing.Size(50, 17);
            this.drawColorCheckBox.TabIndex = 2;
            this.drawColorCheckBox.Text = "Color";
            this.drawColorCheckBox.UseVisualStyleBackColor = true;
            this.drawColorCheckBox.CheckedChanged += new System.EventHandler(this.drawColorCheckBox_CheckedChanged);
            // 
            // refreshUItimer
            // 
            this.refreshUItimer.Tick += new System.EventHandler(this.refreshUItimer_Tick);
            // 
            // PointCloudPlaybackForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1186, 567);
            this.Controls.Add(this.splitContainer1);
            this.Name = "PointCloudPlaybackForm";
            this.Text = "K2MK - Point Cloud Stream";
            this.splitContainer1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.playbackOptionsGroupBox.ResumeLayout(false);
            this.playbackOptionsGroupBox.PerformLayout();
            this.cameraGroupBox.ResumeLayout(false);
            this.cameraGroupBox.PerformLayout();
            this.drawOptionsGroupBox.ResumeLayout(false);
            this.drawOptionsGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox playbackOptionsGroupBox;
        private System.Windows.Forms.Label frameNumbersLabel;
        private System.Windows.Forms.Label frameLabel1;
        private System.Windows.Forms.Button stopButton;
        private System.Windows.Forms.Button playButton;
        private System.Windows.Forms.Button loadFileButton;
        private System.Windows.Forms.Timer refreshUItimer;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button sensorViewButton;
        private System.Windows.Forms.GroupBox drawOptionsGroupBox;
        private System.Windows.Forms.GroupBox cameraGroupBox;
        private System.Windows.Forms.Button leftSideViewButton;
        private System.Windows.Forms.CheckBox drawColorCheckBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button centerSideViewButton;
        private System.Windows.Forms.Button bottomSideViewButton;
        private System.Windows.Forms.Button topSideViewButton;
        private System.Windows.Forms.Button rightSideViewButton;
        private System.Windows.Forms.CheckBox drawSensorCheckBox;
        private System.Windows.Forms.CheckBox drawAxesCheckBox;
        private System.Windows.Forms.CheckBox drawExtentsCheckBox;
        /// <summary>
        /// Created and wired in the constructor rather than in InitializeComponent.
        /// </summary>
        private OGLCanvas.OpenGLCanvas pointCloudCanvas;
    }
}
