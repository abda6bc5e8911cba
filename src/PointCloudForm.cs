/*
 * A window that shows a point cloud in an OpenGL canvas. The canvas forwards its init, resize and
 * mouse events to a native PointCloudView through Module1 functions. Side-panel controls set draw
 * options and ortho cameras on that view, and set smoothing on the shared Module1.smoothingFilter
 * sensor. The constructor must build the designer controls first, then the canvas, then the native
 * view (construct, init, resize), and only then start the 35 ms timer. That timer shows the FPS
 * counters, reading them under a mutex. Disposal closes the sensor if it is open.
 */
using OGLCanvas;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace K2MapKit
{
	unsafe public partial class PointCloudForm : Form
	{
		private GroupBox sensorOptionsGroupBox;
		private CheckBox smoothFramesCheckBox;
		private Label smoothingLabel;
		private TrackBar smoothingTrackBar;
		private Button pauseButton;
		private GroupBox exportGroupBox;
		private Button exportMeshButton;
		private Button exportPointsToPlyButton;
		private bool enableColor;
		private SplitContainer splitContainer1;
		private Button sensorViewButton;
		private StatusStrip statusStrip1;
		private ToolStripProgressBar fpsToolStripProgressBar;
		private ToolStripStatusLabel fpsToolStripStatusLabel;
		private System.Windows.Forms.Timer refreshVideoFrameTimer;
		private IContainer components;
		private GroupBox drawOptionsGroupBox;
		private RadioButton drawMeshRadioButton;
		private RadioButton drawPointsRadioButton;
		private GroupBox cameraGroupBox;
		private Button leftSideViewButton;
		private CheckBox drawColorCheckBox;
		private Label label1;
		private Button centerSideViewButton;
		private Button bottomSideViewButton;
		private Button topSideViewButton;
		private Button rightSideViewButton;
		private CheckBox drawSensorCheckBox;
		private CheckBox drawAxesCheckBox;
		private CheckBox drawExtentsCheckBox;
		private OGLCanvas.OpenGLCanvas pointCloudCanvas;
		/// <summary>
		/// Native view pointer set once in the constructor and passed to every
		/// Module1.PointCloudView_* call in this form.
		/// </summary>
		private PointCloudView* pointCloudView;
		/// <summary>
		/// Tick counts from Module1.GetTickCount64, seeded with the construction time.
		/// </summary>
		private ulong timeSinceLastCamFPSUpdate;
		private ulong timeSinceLastDrawFPSUpdate;
		private int lastCamFPS;
		private int lastDrawFPS;
		private int camFrames;
		private int drawFrames;
		private bool paused;
		/// <summary>
		/// Held while the timer reads lastCamFPS and lastDrawFPS, so both numbers shown come from
		/// one consistent moment.
		/// </summary>
		private System.Threading.Mutex mtx;
		private bool savePathSet;
		private string savePath;

		public PointCloudForm()
		{
			// Stays false if any step below throws; the outer finally then disposes the base form
			// so the partly built controls are released.
			bool initialized = false;
			try
			{
				this.mtx = new System.Threading.Mutex();
				this.savePathSet = false;
				this.timeSinceLastCamFPSUpdate = Module1.GetTickCount64();
				this.timeSinceLastDrawFPSUpdate = Module1.GetTickCount64();
				this.lastCamFPS = 0;
				this.lastDrawFPS = 0;
				this.camFrames = 0;
				this.drawFrames = 0;
				this.paused = false;
				this.enableColor = true;
				// Must run before the canvas setup, because the canvas size below reads
				// splitContainer1.Panel2, which is created here.
				this.InitializeComponent();
				this.pointCloudCanvas = new OpenGLCanvas();
				this.pointCloudCanvas.Stereo = false;
				this.pointCloudCanvas.AutomaticSwapBuffer = true;
				this.pointCloudCanvas.AverageFrameRateBase = 25;
				this.pointCloudCanvas.Cursor = Cursors.Default;
				this.pointCloudCanvas.Dock = DockStyle.Fill;
				this.pointCloudCanvas.Location = new Point(0, 0);
				this.pointCloudCanvas.MaxFrameRate = 60f;
				this.pointCloudCanvas.Name = "PointCloudView";
				this.pointCloudCanvas.PreciseTiming = false;
				this.pointCloudCanvas.RenderStyle = ERenderStyle.Auto;
				this.pointCloudCanvas.RightToLeft = RightToLeft.Yes;
				this.pointCloudCanvas.ShowFrameRate = false;
				// Starts at Panel2's size; Dock Fill keeps it matched on later layout changes.
				this.pointCloudCanvas.Size = new Size(this.splitContainer1.Panel2.Width, this.splitContainer1.Panel2.Height);
				this.pointCloudCanvas.TabIndex = 0;
				this.pointCloudCanvas.Text = "PointCloudView";
				this.pointCloudCanvas.OpenGLMouseMove += new MouseEventHandler(this.pointCloudCanvas_OpenGLMouseMove);
				this.pointCloudCanvas.OpenGLMouseDown += new MouseEventHandler(this.pointCloudCanvas_OpenGLMouseDown);
				this.pointCloudCanvas.OpenGLMouseUp += new MouseEventHandler(this.pointCloudCanvas_OpenGLMouseUp);
				this.pointCloudCanvas.OpenGLMouseWheel += new MouseEventHandler(this.pointCloudCanvas_OpenGLMouseWheel);
				this.pointCloudCanvas.OpenGLRender += new EventHandler(this.pointCloudCanvas_OpenGLRender);
				this.pointCloudCanvas.OpenGLInit += new EventHandler(this.pointCloudCanvas_OpenGLInit);
				this.pointCloudCanvas.OpenGLResize += new EventHandler(this.pointCloudCanvas_OpenGLResize);
				this.splitContainer1.Panel2.Controls.Add(this.pointCloudCanvas);
				// If PointCloudView_construct throws, constructed stays false and the finally
				// deletes the raw memory. A null allocation gives a null view without calling
				// construct.
				PointCloudView* memory = (PointCloudView*)Module1.@new(200);
				PointCloudView* view;
				bool constructed = false;
				try
				{
					view = memory != null ? Module1.PointCloudView_construct(memory) : null;
					constructed = true;
				}
				finally
				{
					if (!constructed)
					{
						Module1.delete(memory);
					}
				}
				this.pointCloudView = view;
				// Initialised and sized against the canvas as it stands now; the OpenGLInit and
				// OpenGLResize handlers repeat these calls when the canvas raises them.
				Module1.PointCloudView_init(this.pointCloudView);
				Module1.PointCloudView_resize(this.pointCloudView, this.pointCloudCanvas.Width, this.pointCloudCanvas.Height);
				// Started last, so no tick arrives before the view and controls exist.
				this.refreshVideoFrameTimer.Start();
				initialized = true;
			}
			finally
			{
				if (!initialized)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Disposes the designer container, which also owns refreshVideoFrameTimer, then closes the
		/// smoothingFilter sensor only if it reports itself open.
		/// </summary>
		private void disposeResources()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
			if (Module1.KinectSensor_isOpen(Module1.smoothingFilter))
			{
				Module1.KinectSensor_close(Module1.smoothingFilter);
			}
		}

		private void pointCloudCanvas_OpenGLInit(object sender, EventArgs e)
		{
			Module1.PointCloudView_init(this.pointCloudView);
		}

		private void pointCloudCanvas_OpenGLResize(object sender, EventArgs e)
		{
			Module1.PointCloudView_resize(this.pointCloudView, this.pointCloudCanvas.Width, this.pointCloudCanvas.Height);
		}

		/// <summary>
		/// Left maps to button 0 and right to 1, with true for a press; any other button is
		/// ignored.
		/// </summary>
		private void pointCloudCanvas_OpenGLMouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				Module1.PointCloudView_onMouse(this.pointCloudView, e.Location.X, e.Location.Y, 0, true);
				return;
			}
			if (e.Button == MouseButtons.Right)
			{
				Module1.PointCloudView_onMouse(this.pointCloudView, e.Location.X, e.Location.Y, 1, true);
			}
		}

		/// <summary>
		/// Uses the same button codes as the press handler with false, so each press in the view
		/// has a matching release.
		/// </summary>
		private void pointCloudCanvas_OpenGLMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				Module1.PointCloudView_onMouse(this.pointCloudView, e.Location.X, e.Location.Y, 0, false);
				return;
			}
			if (e.Button == MouseButtons.Right)
			{
				Module1.PointCloudView_onMouse(this.pointCloudView, e.Location.X, e.Location.Y, 1, false);
			}
		}

		private void pointCloudCanvas_OpenGLMouseMove(object sender, MouseEventArgs e)
		{
			Module1.PointCloudView_onMotion(this.pointCloudView, e.Location.X, e.Location.Y);
		}

		/// <summary>
		/// Only a positive delta zooms in: Delta 120 passes true, while -120 or 0 pass false.
		/// </summary>
		private void pointCloudCanvas_OpenGLMouseWheel(object sender, MouseEventArgs e)
		{
			if (e.Delta > 0)
			{
				Module1.PointCloudView_zoomInOut(this.pointCloudView, true);
				return;
			}
			Module1.PointCloudView_zoomInOut(this.pointCloudView, false);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.exportGroupBox = new System.Windows.Forms.GroupBox();
			this.exportPointsToPlyButton = new System.Windows.Forms.Button();
			this.exportMeshButton = new System.Windows.Forms.Button();
			this.sensorOptionsGroupBox = new System.Windows.Forms.GroupBox();
			this.pauseButton = new System.Windows.Forms.Button();
			this.smoothingLabel = new System.Windows.Forms.Label();
			this.smoothingTrackBar = new System.Windows.Forms.TrackBar();
			this.smoothFramesCheckBox = new System.Windows.Forms.CheckBox();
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
			this.drawMeshRadioButton = new System.Windows.Forms.RadioButton();
			this.drawPointsRadioButton = new System.Windows.Forms.RadioButton();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.fpsToolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
			this.fpsToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.refreshVideoFrameTimer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.exportGroupBox.SuspendLayout();
			this.sensorOptionsGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.smoothingTrackBar)).BeginInit();
			this.cameraGroupBox.SuspendLayout();
			this.drawOptionsGroupBox.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			base.SuspendLayout();
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.IsSplitterFixed = true;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this.exportGroupBox);
			this.splitContainer1.Panel1.Controls.Add(this.sensorOptionsGroupBox);
			this.splitContainer1.Panel1.Controls.Add(this.cameraGroupBox);
			this.splitContainer1.Panel1.Controls.Add(this.drawOptionsGroupBox);
			this.splitContainer1.Size = new System.Drawing.Size(1186, 567);
			this.splitContainer1.SplitterDistance = 150;
			this.splitContainer1.TabIndex = 0;
			this.exportGroupBox.Controls.Add(this.exportPointsToPlyButton);
			this.exportGroupBox.Controls.Add(this.exportMeshButton);
			this.exportGroupBox.Location = new System.Drawing.Point(12, 446);
			this.exportGroupBox.Name = "exportGroupBox";
			this.exportGroupBox.Size = new System.Drawing.Size(126, 81);
			this.exportGroupBox.TabIndex = 5;
			this.exportGroupBox.TabStop = false;
			this.exportGroupBox.Text = "Export";
			this.exportPointsToPlyButton.Location = new System.Drawing.Point(7, 20);
			this.exportPointsToPlyButton.Name = "exportPointsToPlyButton";
			this.exportPointsToPlyButton.Size = new System.Drawing.Size(113, 23);
			this.exportPointsToPlyButton.TabIndex = 5;
			this.exportPointsToPlyButton.Text = "Export Points to .ply";
			this.exportPointsToPlyButton.UseVisualStyleBackColor = true;
			this.exportPointsToPlyButton.Click += new System.EventHandler(this.exportPointsToPlyButton_Click);
			this.exportMeshButton.Location = new System.Drawing.Point(7, 49);
			this.exportMeshButton.Name = "exportMeshButton";
			this.exportMeshButton.Size = new System.Drawing.Size(113, 23);
			this.exportMeshButton.TabIndex = 4;
			this.exportMeshButton.Text = "Export Mesh to .ply";
			this.exportMeshButton.UseVisualStyleBackColor = true;
			this.exportMeshButton.Click += new System.EventHandler(this.exportMeshButton_Click);
			this.sensorOptionsGroupBox.Controls.Add(this.pauseButton);
			this.sensorOptionsGroupBox.Controls.Add(this.smoothingLabel);
			this.sensorOptionsGroupBox.Controls.Add(this.smoothingTrackBar);
			this.sensorOptionsGroupBox.Controls.Add(this.smoothFramesCheckBox);
			this.sensorOptionsGroupBox.Location = new System.Drawing.Point(12, 307);
			this.sensorOptionsGroupBox.Name = "sensorOptionsGroupBox";
			this.sensorOptionsGroupBox.Size = new System.Drawing.Size(126, 133);
			this.sensorOptionsGroupBox.TabIndex = 3;
			this.sensorOptionsGroupBox.TabStop = false;
			this.sensorOptionsGroupBox.Text = "Sensor Options";
			this.pauseButton.Location = new System.Drawing.Point(12, 99);
			this.pauseButton.Name = "pauseButton";
			this.pauseButton.Size = new System.Drawing.Size(108, 23);
			this.pauseButton.TabIndex = 3;
			this.pauseButton.Text = "Pause/Unpause";
			this.pauseButton.UseVisualStyleBackColor = true;
			this.pauseButton.Click += new System.EventHandler(this.pauseButton_Click);
			this.smoothingLabel.AutoSize = true;
			this.smoothingLabel.Location = new System.Drawing.Point(7, 44);
			this.smoothingLabel.Name = "smoothingLabel";
			this.smoothingLabel.Size = new System.Drawing.Size(105, 13);
			this.smoothingLabel.TabIndex = 2;
			this.smoothingLabel.Text = "# Frames to Smooth:";
			this.smoothingTrackBar.Location = new System.Drawing.Point(6, 58);
			this.smoothingTrackBar.Maximum = 14;
			this.smoothingTrackBar.Minimum = 1;
			this.smoothingTrackBar.Name = "smoothingTrackBar";
			this.smoothingTrackBar.Size = new System.Drawing.Size(114, 45);
			this.smoothingTrackBar.TabIndex = 1;
			this.smoothingTrackBar.Value = 5;
			this.smoothingTrackBar.ValueChanged += new System.EventHandler(this.smoothingTrackBar_ValueChanged);
			this.smoothFramesCheckBox.AutoSize = true;
			this.smoothFramesCheckBox.Location = new System.Drawing.Point(7, 20);
			this.smoothFramesCheckBox.Name = "smoothFramesCheckBox";
			this.smoothFramesCheckBox.Size = new System.Drawing.Size(99, 17);
			this.smoothFramesCheckBox.TabIndex = 0;
			this.smoothFramesCheckBox.Text = "Smooth Frames";
			this.smoothFramesCheckBox.UseVisualStyleBackColor = true;
			this.smoothFramesCheckBox.CheckedChanged += new System.EventHandler(this.smoothFramesCheckBox_CheckedChanged);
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
			this.centerSideViewButton.Location = new System.Drawing.Point(39, 94);
			this.centerSideViewButton.Name = "centerSideViewButton";
			this.centerSideViewButton.Size = new System.Drawing.Size(48, 23);
			this.centerSideViewButton.TabIndex = 6;
			this.centerSideViewButton.Text = "Axis";
			this.centerSideViewButton.UseVisualStyleBackColor = true;
			this.centerSideViewButton.Click += new System.EventHandler(this.centerSideViewButton_Click);
			this.bottomSideViewButton.Location = new System.Drawing.Point(38, 121);
			this.bottomSideViewButton.Name = "bottomSideViewButton";
			this.bottomSideViewButton.Size = new System.Drawing.Size(50, 23);
			this.bottomSideViewButton.TabIndex = 5;
			this.bottomSideViewButton.Text = "Bottom";
			this.bottomSideViewButton.UseVisualStyleBackColor = true;
			this.bottomSideViewButton.Click += new System.EventHandler(this.bottomSideViewButton_Click);
			this.topSideViewButton.Location = new System.Drawing.Point(38, 65);
			this.topSideViewButton.Name = "topSideViewButton";
			this.topSideViewButton.Size = new System.Drawing.Size(50, 23);
			this.topSideViewButton.TabIndex = 4;
			this.topSideViewButton.Text = "Top";
			this.topSideViewButton.UseVisualStyleBackColor = true;
			this.topSideViewButton.Click += new System.EventHandler(this.topSideViewButton_Click);
			this.rightSideViewButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.rightSideViewButton.Location = new System.Drawing.Point(93, 80);
			this.rightSideViewButton.Name = "rightSideViewButton";
			this.rightSideViewButton.Size = new System.Drawing.Size(23, 50);
			this.rightSideViewButton.TabIndex = 3;
			this.rightSideViewButton.Text = "R";
			this.rightSideViewButton.UseVisualStyleBackColor = true;
			this.rightSideViewButton.Click += new System.EventHandler(this.rightSideViewButton_Click);
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 49);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(67, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Ortho Views:";
			this.leftSideViewButton.Location = new System.Drawing.Point(10, 80);
			this.leftSideViewButton.Name = "leftSideViewButton";
			this.leftSideViewButton.Size = new System.Drawing.Size(23, 50);
			this.leftSideViewButton.TabIndex = 1;
			this.leftSideViewButton.Text = "L";
			this.leftSideViewButton.UseVisualStyleBackColor = true;
			this.leftSideViewButton.Click += new System.EventHandler(this.leftSideViewButton_Click);
			this.sensorViewButton.Location = new System.Drawing.Point(7, 19);
			this.sensorViewButton.Name = "sensorViewButton";
			this.sensorViewButton.Size = new System.Drawing.Size(113, 23);
			this.sensorViewButton.TabIndex = 0;
			this.sensorViewButton.Text = "Free / Sensor View";
			this.sensorViewButton.UseVisualStyleBackColor = true;
			this.sensorViewButton.Click += new System.EventHandler(this.sensorViewButton_Click);
			this.drawOptionsGroupBox.Controls.Add(this.drawSensorCheckBox);
			this.drawOptionsGroupBox.Controls.Add(this.drawAxesCheckBox);
			this.drawOptionsGroupBox.Controls.Add(this.drawExtentsCheckBox);
			this.drawOptionsGroupBox.Controls.Add(this.drawColorCheckBox);
			this.drawOptionsGroupBox.Controls.Add(this.drawMeshRadioButton);
			this.drawOptionsGroupBox.Controls.Add(this.drawPointsRadioButton);
			this.drawOptionsGroupBox.Location = new System.Drawing.Point(12, 162);
			this.drawOptionsGroupBox.Name = "drawOptionsGroupBox";
			this.drawOptionsGroupBox.Size = new System.Drawing.Size(126, 138);
			this.drawOptionsGroupBox.TabIndex = 1;
			this.drawOptionsGroupBox.TabStop = false;
			this.drawOptionsGroupBox.Text = "Draw Options";
			this.drawSensorCheckBox.AutoSize = true;
			this.drawSensorCheckBox.Location = new System.Drawing.Point(7, 43);
			this.drawSensorCheckBox.Name = "drawSensorCheckBox";
			this.drawSensorCheckBox.Size = new System.Drawing.Size(59, 17);
			this.drawSensorCheckBox.TabIndex = 5;
			this.drawSensorCheckBox.Text = "Sensor";
			this.drawSensorCheckBox.UseVisualStyleBackColor = true;
			this.drawSensorCheckBox.CheckedChanged += new System.EventHandler(this.drawSensorCheckBox_CheckedChanged);
			this.drawAxesCheckBox.AutoSize = true;
			this.drawAxesCheckBox.Location = new System.Drawing.Point(7, 20);
			this.drawAxesCheckBox.Name = "drawAxesCheckBox";
			this.drawAxesCheckBox.Size = new System.Drawing.Size(49, 17);
			this.drawAxesCheckBox.TabIndex = 4;
			this.drawAxesCheckBox.Text = "Axes";
			this.drawAxesCheckBox.UseVisualStyleBackColor = true;
			this.drawAxesCheckBox.CheckedChanged += new System.EventHandler(this.drawAxesCheckBox_CheckedChanged);
			this.drawExtentsCheckBox.AutoSize = true;
			this.drawExtentsCheckBox.Location = new System.Drawing.Point(7, 66);
			this.drawExtentsCheckBox.Name = "drawExtentsCheckBox";
			this.drawExtentsCheckBox.Size = new System.Drawing.Size(61, 17);
			this.drawExtentsCheckBox.TabIndex = 3;
			this.drawExtentsCheckBox.Text = "Extents";
			this.drawExtentsCheckBox.UseVisualStyleBackColor = true;
			this.drawExtentsCheckBox.CheckedChanged += new System.EventHandler(this.drawExtentsCheckBox_CheckedChanged);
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
			this.drawMeshRadioButton.AutoSize = true;
			this.drawMeshRadioButton.Location = new System.Drawing.Point(65, 112);
			this.drawMeshRadioButton.Name = "drawMeshRadioButton";
			this.drawMeshRadioButton.Size = new System.Drawing.Size(51, 17);
			this.drawMeshRadioButton.TabIndex = 1;
			this.drawMeshRadioButton.Text = "Mesh";
			this.drawMeshRadioButton.UseVisualStyleBackColor = true;
			this.drawMeshRadioButton.CheckedChanged += new System.EventHandler(this.drawPointOrMeshRadioButton_CheckedChanged);
			this.drawPointsRadioButton.AutoSize = true;
			this.drawPointsRadioButton.Checked = true;
			this.drawPointsRadioButton.Location = new System.Drawing.Point(7, 112);
			this.drawPointsRadioButton.Name = "drawPointsRadioButton";
			this.drawPointsRadioButton.Size = new System.Drawing.Size(54, 17);
			this.drawPointsRadioButton.TabIndex = 0;
			this.drawPointsRadioButton.TabStop = true;
			this.drawPointsRadioButton.Text = "Points";
			this.drawPointsRadioButton.UseVisualStyleBackColor = true;
			this.drawPointsRadioButton.CheckedChanged += new System.EventHandler(this.drawPointOrMeshRadioButton_CheckedChanged);
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.fpsToolStripProgressBar,
				this.fpsToolStripStatusLabel
			});
			this.statusStrip1.Location = new System.Drawing.Point(0, 545);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(1186, 22);
			this.statusStrip1.TabIndex = 1;
			this.statusStrip1.Text = "statusStrip1";
			this.fpsToolStripProgressBar.MarqueeAnimationSpeed = 0;
			this.fpsToolStripProgressBar.Maximum = 30;
			this.fpsToolStripProgressBar.Name = "fpsToolStripProgressBar";
			this.fpsToolStripProgressBar.Size = new System.Drawing.Size(100, 16);
			this.fpsToolStripProgressBar.Step = 1;
			this.fpsToolStripStatusLabel.Name = "fpsToolStripStatusLabel";
			this.fpsToolStripStatusLabel.Size = new System.Drawing.Size(29, 17);
			this.fpsToolStripStatusLabel.Text = "FPS:";
			this.refreshVideoFrameTimer.Interval = 35;
			this.refreshVideoFrameTimer.Tick += new System.EventHandler(this.refreshVideoFrameTimer_Tick);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(1186, 567);
			base.Controls.Add(this.statusStrip1);
			base.Controls.Add(this.splitContainer1);
			base.Name = "PointCloudForm";
			this.Text = "K2MK - Point Cloud Stream";
			this.splitContainer1.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.exportGroupBox.ResumeLayout(false);
			this.sensorOptionsGroupBox.ResumeLayout(false);
			this.sensorOptionsGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.smoothingTrackBar)).EndInit();
			this.cameraGroupBox.ResumeLayout(false);
			this.cameraGroupBox.PerformLayout();
			this.drawOptionsGroupBox.ResumeLayout(false);
			this.drawOptionsGroupBox.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void sensorViewButton_Click(object sender, EventArgs e)
		{
			Module1.PointCloudView_toggleSensorView(this.pointCloudView);
		}

		
		/// <summary>
		/// The label shows the raw camera FPS, but the bar is clamped to its Maximum of 30. For
		/// example, lastCamFPS 45 shows "FPS Cam: 45" with a full bar of 30.
		/// </summary>
		private void refreshVideoFrameTimer_Tick(object sender, EventArgs e)
		{
			this.mtx.WaitOne();
			this.fpsToolStripStatusLabel.Text = "FPS Cam: " + this.lastCamFPS + " Draw: " + this.lastDrawFPS;
			if (this.lastCamFPS > this.fpsToolStripProgressBar.Maximum)
			{
				this.fpsToolStripProgressBar.Value = this.fpsToolStripProgressBar.Maximum;
			}
			else
			{
				this.fpsToolStripProgressBar.Value = this.lastCamFPS;
			}
			this.mtx.ReleaseMutex();
		}
		
		/// <summary>
		/// The ortho buttons pass codes 0 to 4 in the order L, R, Top, Bottom, Axis.
		/// </summary>
		private void leftSideViewButton_Click(object sender, EventArgs e)
		{
			Module1.PointCloudView_setOrthoView(this.pointCloudView, 0);
		}

		private void rightSideViewButton_Click(object sender, EventArgs e)
		{
			Module1.PointCloudView_setOrthoView(this.pointCloudView, 1);
		}

		private void topSideViewButton_Click(object sender, EventArgs e)
		{
			Module1.PointCloudView_setOrthoView(this.pointCloudView, 2);
		}

		private void bottomSideViewButton_Click(object sender, EventArgs e)
		{
			Module1.PointCloudView_setOrthoView(this.pointCloudView, 3);
		}

		private void centerSideViewButton_Click(object sender, EventArgs e)
		{
			Module1.PointCloudView_setOrthoView(this.pointCloudView, 4);
		}

		/// <summary>
		/// Only stores the flag; unlike the other draw options, nothing is sent to the native view
		/// here.
		/// </summary>
		private void drawColorCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			this.enableColor = this.drawColorCheckBox.Checked;
		}

		private void drawExtentsCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			Module1.PointCloudView_setDrawExtents(this.pointCloudView, this.drawExtentsCheckBox.Checked);
		}

		private void drawSensorCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			Module1.PointCloudView_setDrawSensor(this.pointCloudView, this.drawSensorCheckBox.Checked);
		}

		private void drawAxesCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			Module1.PointCloudView_setDrawAxes(this.pointCloudView, this.drawAxesCheckBox.Checked);
		}

		/// <summary>
		/// Both radio buttons share this handler, so one switch can fire it for both buttons.
		/// Reading drawMeshRadioButton each time sends the same final mode on every call: 1 for
		/// mesh, 0 for points.
		/// </summary>
		private void drawPointOrMeshRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			if (this.drawMeshRadioButton.Checked)
			{
				Module1.PointCloudView_setDrawMode(this.pointCloudView, 1);
				return;
			}
			Module1.PointCloudView_setDrawMode(this.pointCloudView, 0);
		}
		
		
		private void smoothFramesCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			Module1.KinectSensor_setSmoothing(Module1.smoothingFilter, this.smoothFramesCheckBox.Checked);
		}

		/// <summary>
		/// Passes the track bar value (1 to 14, default 5) straight through, whether or not
		/// smoothing is checked.
		/// </summary>
		private void smoothingTrackBar_ValueChanged(object sender, EventArgs e)
		{
			Module1.KinectSensor_setSmoothingFrames(Module1.smoothingFilter, this.smoothingTrackBar.Value);
		}
		
		/// <summary>
		/// Only flips the flag; no sensor or view call is made here.
		/// </summary>
		private void pauseButton_Click(object sender, EventArgs e)
		{
			this.paused = !this.paused;
		}

		/// <summary>
		/// The attribute lets this method see corrupted-state exceptions from native code. With
		/// disposing true, the finally runs base.Dispose(true) even if closing the sensor throws.
		/// The finalizer path skips disposeResources.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.disposeResources();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
