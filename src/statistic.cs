using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrovo
{
	/// <summary>
	/// Statistic dialog: the downloaded and uploaded totals in Mb and the highest speed seen since
	/// start, refreshed while it is open.
	/// </summary>
	public class statistic : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblDn;
		private System.Windows.Forms.Label lblUp;
		private System.Windows.Forms.Label lblMax;
		private System.Windows.Forms.Timer timer1;

		/// <summary>
		/// Target opacity. The timer moves Opacity toward it by 0.1 a tick, as FormMain does.
		/// </summary>
		public double targetOpacity = 1;

		public statistic()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.lblDn = new System.Windows.Forms.Label();
			this.lblUp = new System.Windows.Forms.Label();
			this.lblMax = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer();
			this.SuspendLayout();
			// 
			// lblDn
			// 
			this.lblDn.Location = new System.Drawing.Point(8, 8);
			this.lblDn.Name = "lblDn";
			this.lblDn.Size = new System.Drawing.Size(220, 18);
			// 
			// lblUp
			// 
			this.lblUp.Location = new System.Drawing.Point(8, 28);
			this.lblUp.Name = "lblUp";
			this.lblUp.Size = new System.Drawing.Size(220, 18);
			// 
			// lblMax
			// 
			this.lblMax.Location = new System.Drawing.Point(8, 48);
			this.lblMax.Name = "lblMax";
			this.lblMax.Size = new System.Drawing.Size(220, 18);
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 50;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// statistic
			// 
			this.BackColor = System.Drawing.Color.FromArgb(81,81,99);
			this.ClientSize = new System.Drawing.Size(236, 74);
			this.Controls.Add(this.lblDn);
			this.Controls.Add(this.lblUp);
			this.Controls.Add(this.lblMax);
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "statistic";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ShowInTaskbar = false;
			this.Text = "statistic";
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.statistic_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			lblDn.Text = string.Format("downloaded: {0:n} Mb",FormMain.valDnSum/1000);
			lblUp.Text = string.Format("uploaded: {0:n} Mb",FormMain.valUpSum/1000);
			lblMax.Text = string.Format("highest speed: {0:n} Kb/s",FormMain.autoLineSpeed);

			if(targetOpacity != Opacity)
			{
				Opacity = Math.Round(targetOpacity < Opacity ? Opacity - 0.1 : Opacity + 0.1, 1);
			}
		}

		/// <summary>
		/// Closing only hides the dialog, so the next showStatistic can show it again.
		/// </summary>
		private void statistic_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
			Hide();
		}
	}
}
