namespace K2MapKit
{
    partial class SurfaceTrackerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.analysisGroupBox = new System.Windows.Forms.GroupBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.intervalTextBox = new System.Windows.Forms.TextBox();
            this.snapshotButton = new System.Windows.Forms.Button();
            this.stopButton = new System.Windows.Forms.Button();
            this.startButton = new System.Windows.Forms.Button();
            this.sideTextBox = new System.Windows.Forms.TextBox();
            this.aboveTextBox = new System.Windows.Forms.TextBox();
            this.belowTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.recalcButton = new System.Windows.Forms.Button();
            this.setGroundPlanebutton = new System.Windows.Forms.Button();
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
            this.selectPathButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.analysisGroupBox.SuspendLayout();
            this.sensorOptionsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.smoothingTrackBar)).BeginInit();
            this.cameraGroupBox.SuspendLayout();
            this.drawOptionsGroupBox.SuspendLayout();
            this.statusStrip1.SuspendLayout();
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
            this.splitContainer1.Panel1.Controls.Add(this.analysisGroupBox);
            this.splitContainer1.Panel1.Controls.Add(this.sensorOptionsGroupBox);
            this.splitContainer1.Panel1.Controls.Add(this.cameraGroupBox);
            this.splitContainer1.Panel1.Controls.Add(this.drawOptionsGroupBox);
            this.splitContainer1.Size = new System.Drawing.Size(1186, 751);
            this.splitContainer1.SplitterDistance = 175;
            this.splitContainer1.TabIndex = 0;
            // 
            // analysisGroupBox
            // 
            this.analysisGroupBox.Controls.Add(this.selectPathButton);
            this.analysisGroupBox.Controls.Add(this.label6);
            this.analysisGroupBox.Controls.Add(this.label5);
            this.analysisGroupBox.Controls.Add(this.label4);
            this.analysisGroupBox.Controls.Add(this.label3);
            this.analysisGroupBox.Controls.Add(this.intervalTextBox);
            this.analysisGroupBox.Controls.Add(this.snapshotButton);
            this.analysisGroupBox.Controls.Add(this.stopButton);
            this.analysisGroupBox.Controls.Add(this.startButton);
            this.analysisGroupBox.Controls.Add(this.sideTextBox);
            this.analysisGroupBox.Controls.Add(this.aboveTextBox);
            this.analysisGroupBox.Controls.Add(this.belowTextBox);
            this.analysisGroupBox.Controls.Add(this.label2);
            this.analysisGroupBox.Controls.Add(this.recalcButton);
            this.analysisGroupBox.Controls.Add(this.setGroundPlanebutton);
            this.analysisGroupBox.Location = new System.Drawing.Point(12, 13);
            this.analysisGroupBox.Name = "analysisGroupBox";
            this.analysisGroupBox.Size = new System.Drawing.Size(148, 283);
            this.analysisGroupBox.TabIndex = 4;
            this.analysisGroupBox.TabStop = false;
            this.analysisGroupBox.Text = "Surface Recording";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(99, 84);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(33, 13);
            this.label6.TabIndex = 20;
            this.label6.Text = "Sides";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(52, 84);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(38, 13);
            this.label5.TabIndex = 20;
            this.label5.Text = "Above";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 84);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(36, 13);
            this.label4.TabIndex = 19;
            this.label4.Text = "Below";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(4, 155);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(134, 13);
            this.label3.TabIndex = 18;
            this.label3.Text = "Capture Interval: (seconds)";
            // 
            // intervalTextBox
            // 
            this.intervalTextBox.Location = new System.Drawing.Point(7, 171);
            this.intervalTextBox.Name = "intervalTextBox";
            this.intervalTextBox.Size = new System.Drawing.Size(136, 20);
            this.intervalTextBox.TabIndex = 17;
            this.intervalTextBox.Text = "5";
            // 
            // snapshotButton
            // 
            this.snapshotButton.Location = new System.Drawing.Point(6, 129);
            this.snapshotButton.Name = "snapshotButton";
            this.snapshotButton.Size = new System.Drawing.Size(136, 23);
            this.snapshotButton.TabIndex = 16;
            this.snapshotButton.Text = "Record Single Image";
            this.snapshotButton.UseVisualStyleBackColor = true;
            this.snapshotButton.Click += new System.EventHandler(this.snapshotButton_Click);
            // 
            // stopButton
            // 
            this.stopButton.Location = new System.Drawing.Point(7, 226);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(136, 23);
            this.stopButton.TabIndex = 15;
            this.stopButton.Text = "Stop Record";
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // startButton
            // 
            this.startButton.Location = new System.Drawing.Point(7, 197);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(136, 23);
            this.startButton.TabIndex = 14;
            this.startButton.Text = "Begin Recording";
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new System.EventHandler(this.startButton_Click);
            // 
            // sideTextBox
            // 
            this.sideTextBox.Location = new System.Drawing.Point(101, 61);
            this.sideTextBox.Name = "sideTextBox";
            this.sideTextBox.Size = new System.Drawing.Size(41, 20);
            this.sideTextBox.TabIndex = 13;
            this.sideTextBox.Text = "20";
            // 
            // aboveTextBox
            // 
            this.aboveTextBox.Location = new System.Drawing.Point(54, 61);
            this.aboveTextBox.Name = "aboveTextBox";
            this.aboveTextBox.Size = new System.Drawing.Size(41, 20);
            this.aboveTextBox.TabIndex = 12;
            this.aboveTextBox.Text = "150";
            // 
            // belowTextBox
            // 
            this.belowTextBox.Location = new System.Drawing.Point(6, 61);
            this.belowTextBox.Name = "belowTextBox";
            this.belowTextBox.Size = new System.Drawing.Size(41, 20);
            this.belowTextBox.TabIndex = 11;
            this.belowTextBox.Text = "30";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 45);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Volume Padding: (mm)";
            // 
            // recalcButton
            // 
            this.recalcButton.Location = new System.Drawing.Point(6, 100);
            this.recalcButton.Name = "recalcButton";
            this.recalcButton.Size = new System.Drawing.Size(136, 23);
            this.recalcButton.TabIndex = 8;
            this.recalcButton.Text = "ReCalc Volume";
            this.recalcButton.UseVisualStyleBackColor = true;
            this.recalcButton.Click += new System.EventHandler(this.recalcButton_Click);
            // 
            // setGroundPlanebutton
            // 
            this.setGroundPlanebutton.Location = new System.Drawing.Point(6, 19);
            this.setGroundPlanebutton.Name = "setGroundPlanebutton";
            this.setGroundPlanebutton.Size = new System.Drawing.Size(136, 23);
            this.setGroundPlanebutton.TabIndex = 7;
            this.setGroundPlanebutton.Text = "Set Corners";
            this.setGroundPlanebutton.UseVisualStyleBackColor = true;
            this.setGroundPlanebutton.Click += new System.EventHandler(this.setGroundPlanebutton_Click);
            // 
            // sensorOptionsGroupBox
            // 
            this.sensorOptionsGroupBox.Controls.Add(this.pauseButton);
            this.sensorOptionsGroupBox.Controls.Add(this.smoothingLabel);
            this.sensorOptionsGroupBox.Controls.Add(this.smoothingTrackBar);
            this.sensorOptionsGroupBox.Controls.Add(this.smoothFramesCheckBox);
            this.sensorOptionsGroupBox.Location = new System.Drawing.Point(12, 596);
            this.sensorOptionsGroupBox.Name = "sensorOptionsGroupBox";
            this.sensorOptionsGroupBox.Size = new System.Drawing.Size(148, 123);
            this.sensorOptionsGroupBox.TabIndex = 3;
            this.sensorOptionsGroupBox.TabStop = false;
            this.sensorOptionsGroupBox.Text = "Sensor Options";
            // 
            // pauseButton
            // 
            this.pauseButton.Location = new System.Drawing.Point(7, 93);
            this.pauseButton.Name = "pauseButton";
            this.pauseButton.Size = new System.Drawing.Size(113, 23);
            this.pauseButton.TabIndex = 3;
            this.pauseButton.Text = "Pause/Unpause";
            this.pauseButton.UseVisualStyleBackColor = true;
            this.pauseButton.Click += new System.EventHandler(this.pauseButton_Click);
            // 
            // smoothingLabel
            // 
            this.smoothingLabel.AutoSize = true;
            this.smoothingLabel.Location = new System.Drawing.Point(7, 44);
            this.smoothingLabel.Name = "smoothingLabel";
            this.smoothingLabel.Size = new System.Drawing.Size(54, 13);
            this.smoothingLabel.TabIndex = 2;
            this.smoothingLabel.Text = "# Frames:";
            // 
            // smoothingTrackBar
            // 
            this.smoothingTrackBar.Location = new System.Drawing.Point(6, 58);
            this.smoothingTrackBar.Maximum = 30;
            this.smoothingTrackBar.Minimum = 1;
            this.smoothingTrackBar.Name = "smoothingTrackBar";
            this.smoothingTrackBar.Size = new System.Drawing.Size(114, 45);
            this.smoothingTrackBar.TabIndex = 1;
            this.smoothingTrackBar.Value = 5;
            this.smoothingTrackBar.ValueChanged += new System.EventHandler(this.smoothingTrackBar_ValueChanged);
            // 
            // smoothFramesCheckBox
            // 
            this.smoothFramesCheckBox.AutoSize = true;
            this.smoothFramesCheckBox.Location = new System.Drawing.Point(7, 20);
            this.smoothFramesCheckBox.Name = "smoothFramesCheckBox";
            this.smoothFramesCheckBox.Size = new System.Drawing.Size(99, 17);
            this.smoothFramesCheckBox.TabIndex = 0;
            this.smoothFramesCheckBox.Text = "Smooth Frames";
            this.smoothFramesCheckBox.UseVisualStyleBackColor = true;
            this.smoothFramesCheckBox.CheckedChanged += new System.EventHandler(this.smoothFramesCheckBox_CheckedChanged);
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
            this.cameraGroupBox.Location = new System.Drawing.Point(12, 302);
            this.cameraGroupBox.Name = "cameraGroupBox";
            this.cameraGroupBox.Size = new System.Drawing.Size(148, 144);
            this.cameraGroupBox.TabIndex = 2;
            this.cameraGroupBox.TabStop = false;
            this.cameraGroupBox.Text = "Camera";
            // 
            // centerSideViewButton
            // 
            this.centerSideViewButton.Location = new System.Drawing.Point(48, 94);
            this.centerSideViewButton.Name = "centerSideViewButton";
            this.centerSideViewButton.Size = new System.Drawing.Size(48, 23);
            this.centerSideViewButton.TabIndex = 6;
            this.centerSideViewButton.Text = "Axis";
            this.centerSideViewButton.UseVisualStyleBackColor = true;
            this.centerSideViewButton.Click += new System.EventHandler(this.centerSideViewButton_Click);
            // 
            // bottomSideViewButton
            // 
            this.bottomSideViewButton.Location = new System.Drawing.Point(47, 121);
            this.bottomSideViewButton.Name = "bottomSideViewButton";
            this.bottomSideViewButton.Size = new System.Drawing.Size(50, 23);
            this.bottomSideViewButton.TabIndex = 5;
            this.bottomSideViewButton.Text = "Bottom";
            this.bottomSideViewButton.UseVisualStyleBackColor = true;
            this.bottomSideViewButton.Click += new System.EventHandler(this.bottomSideViewButton_Click);
            // 
            // topSideViewButton
            // 
            this.topSideViewButton.Location = new System.Drawing.Point(47, 65);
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
            this.rightSideViewButton.Location = new System.Drawing.Point(102, 80);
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
            this.leftSideViewButton.Location = new System.Drawing.Point(19, 80);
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
            this.sensorViewButton.Size = new System.Drawing.Size(135, 23);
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
            this.drawOptionsGroupBox.Controls.Add(this.drawMeshRadioButton);
            this.drawOptionsGroupBox.Controls.Add(this.drawPointsRadioButton);
            this.drawOptionsGroupBox.Location = new System.Drawing.Point(12, 452);
            this.drawOptionsGroupBox.Name = "drawOptionsGroupBox";
            this.drawOptionsGroupBox.Size = new System.Drawing.Size(148, 138);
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
            // drawMeshRadioButton
            // 
            this.drawMeshRadioButton.AutoSize = true;
            this.drawMeshRadioButton.Location = new System.Drawing.Point(65, 112);
            this.drawMeshRadioButton.Name = "drawMeshRadioButton";
            this.drawMeshRadioButton.Size = new System.Drawing.Size(51, 17);
            this.drawMeshRadioButton.TabIndex = 1;
            this.drawMeshRadioButton.Text = "Mesh";
            this.drawMeshRadioButton.UseVisualStyleBackColor = true;
            this.drawMeshRadioButton.CheckedChanged += new System.EventHandler(this.drawPointOrMeshRadioButton_CheckedChanged);
            // 
            // drawPointsRadioButton
            // 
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
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fpsToolStripProgressBar,
            this.fpsToolStripStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 729);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1186, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // fpsToolStripProgressBar
            // 
            this.fpsToolStripProgressBar.MarqueeAnimationSpeed = 0;
            this.fpsToolStripProgressBar.Maximum = 30;
            this.fpsToolStripProgressBar.Name = "fpsToolStripProgressBar";
            this.fpsToolStripProgressBar.Size = new System.Drawing.Size(100, 16);
            this.fpsToolStripProgressBar.Step = 1;
            // 
            // fpsToolStripStatusLabel
            // 
            this.fpsToolStripStatusLabel.Name = "fpsToolStripStatusLabel";
            this.fpsToolStripStatusLabel.Size = new System.Drawing.Size(29, 17);
            this.fpsToolStripStatusLabel.Text = "FPS:";
            // 
            // refreshVideoFrameTimer
            // 
            this.refreshVideoFrameTimer.Interval = 35;
            this.refreshVideoFrameTimer.Tick += new System.EventHandler(this.refreshVideoFrameTimer_Tick);
            // 
            // selectPathButton
            // 
            this.selectPathButton.Location = new System.Drawing.Point(6, 255);
            this.selectPathButton.Name = "selectPathButton";
            this.selectPathButton.Size = new System.Drawing.Size(136, 23);
            this.selectPathButton.TabIndex = 21;
            this.selectPathButton.Text = "Reselect Output Path";
            this.selectPathButton.UseVisualStyleBackColor = true;
            this.selectPathButton.Click += new System.EventHandler(this.selectPathButton_Click);
            // 
            // SurfaceTrackerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1186, 751);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.splitContainer1);
            this.Name = "SurfaceTrackerForm";
            this.Text = "K2MK - Surface Recorder";
            this.splitContainer1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.analysisGroupBox.ResumeLayout(false);
            this.analysisGroupBox.PerformLayout();
            this.sensorOptionsGroupBox.ResumeLayout(false);
            this.sensorOptionsGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.smoothingTrackBar)).EndInit();
            this.cameraGroupBox.ResumeLayout(false);
            this.cameraGroupBox.PerformLayout();
            this.drawOptionsGroupBox.ResumeLayout(false);
            this.drawOptionsGroupBox.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Button sensorViewButton;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripProgressBar fpsToolStripProgressBar;
        private System.Windows.Forms.ToolStripStatusLabel fpsToolStripStatusLabel;
        private System.Windows.Forms.Timer refreshVideoFrameTimer;
        private System.Windows.Forms.GroupBox drawOptionsGroupBox;
        private System.Windows.Forms.RadioButton drawMeshRadioButton;
        private System.Windows.Forms.RadioButton drawPointsRadioButton;
        private System.Windows.Forms.GroupBox cameraGroupBox;
        private System.Windows.Forms.Button leftSideViewButton;
        private System.Windows.Forms.Label smoothingLabel;
        private System.Windows.Forms.TrackBar smoothingTrackBar;
        private System.Windows.Forms.CheckBox drawColorCheckBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button centerSideViewButton;
        private System.Windows.Forms.Button bottomSideViewButton;
        private System.Windows.Forms.Button topSideViewButton;
        private System.Windows.Forms.Button rightSideViewButton;
        private System.Windows.Forms.GroupBox sensorOptionsGroupBox;
        private System.Windows.Forms.Button pauseButton;
        private System.Windows.Forms.CheckBox smoothFramesCheckBox;
        private System.Windows.Forms.CheckBox drawSensorCheckBox;
        private System.Windows.Forms.CheckBox drawAxesCheckBox;
        private System.Windows.Forms.CheckBox drawExtentsCheckBox;
        private OGLCanvas.OpenGLCanvas pointCloudCanvas;
        private System.Windows.Forms.GroupBox analysisGroupBox;
        private System.Windows.Forms.Button setGroundPlanebutton;
        private System.Windows.Forms.Button recalcButton;
        private System.Windows.Forms.TextBox aboveTextBox;
        private System.Windows.Forms.TextBox belowTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox sideTextBox;
        private System.Windows.Forms.Button startButton;
        private System.Windows.Forms.Button stopButton;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox intervalTextBox;
        private System.Windows.Forms.Button snapshotButton;
        private System.Windows.Forms.Button selectPathButton;
    }
}
