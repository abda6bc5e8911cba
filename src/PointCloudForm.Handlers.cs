/*
 * Draws the sensor's point cloud on each canvas render event and writes the current view to a PLY
 * file on request. Sensor update, frame counting and export all hold the same mutex, so a file is
 * never written while a new frame is copied in. The view is rendered after that mutex is released.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace K2MapKit
{
	unsafe public partial class PointCloudForm
	{
		private void pointCloudCanvas_OpenGLRender(object sender, EventArgs e)
		{
			this.mtx.WaitOne();
			// When paused the sensor is not read, so the view keeps its last frame; camFrames
			// counts only frames the sensor reports as new, while drawFrames counts every render.
			if (!this.paused && Module1.KinectSensor_update(Module1.smoothingFilter))
			{
				Module1.PointCloudView_setFrame(this.pointCloudView, Module1.smoothingFilter->depth, Module1.smoothingFilter->color);
				this.camFrames++;
			}
			this.drawFrames++;
			ulong now = Module1.GetTickCount64();
			if (now - this.timeSinceLastCamFPSUpdate >= 1000)
			{
				this.lastCamFPS = this.camFrames;
				this.lastDrawFPS = this.drawFrames;
				this.camFrames = 0;
				this.drawFrames = 0;
				this.timeSinceLastCamFPSUpdate = now;
				this.timeSinceLastDrawFPSUpdate = now;
			}
			this.mtx.ReleaseMutex();
			Module1.PointCloudView_render(this.pointCloudView, this.enableColor);
		}

		private void exportPointsToPlyButton_Click(object sender, EventArgs e)
		{
			this.exportPly(false);
		}

		private void exportMeshButton_Click(object sender, EventArgs e)
		{
			this.exportPly(true);
		}

		private void exportPly(bool mesh)
		{
			this.mtx.WaitOne();
			// The folder dialog shows only when no folder is stored yet; cancelling it writes
			// nothing.
			if (this.savePathSet || this.requestPath())
			{
				string name = (mesh ? "mesh_" : "points_") + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".ply";
				Module1.PointCloudView_writePly(this.pointCloudView, Path.Combine(this.savePath, name), mesh);
			}
			this.mtx.ReleaseMutex();
		}

		private bool requestPath()
		{
			using (FolderBrowserDialog fileDialog = new FolderBrowserDialog())
			{
				if (fileDialog.ShowDialog() == DialogResult.OK)
				{
					this.savePath = fileDialog.SelectedPath;
					this.savePathSet = true;
					return true;
				}
			}
			return false;
		}
	}
}
