/*
 * Shows the widget's settings and writes each change straight into FormMain's static fields, with
 * no OK or cancel step. The constructor fills the controls from those statics after
 * InitializeComponent, so the handlers wired there fire for any value that differs from a
 * control's default. A 50 ms timer fades Opacity toward targetOpacity, and closing only hides the
 * form, so one instance keeps its controls between showings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrovo
{
	/// <summary>
	/// Options dialog: the adapter to measure, auto scale or a fixed line speed, and reflections.
	/// Every choice reaches FormMain's settings at once.
	/// </summary>
	public class options : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox lbAdapters;
		private System.Windows.Forms.CheckBox chkAuto;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox tbLineSpeed;
		private System.Windows.Forms.Button butSet;
		private System.Windows.Forms.Label lblMsg;
		private System.Windows.Forms.CheckBox chkReflections;
		private System.Windows.Forms.Timer timer1;

		/// <summary>
		/// Target opacity. The timer moves Opacity toward it by 0.1 a tick, as FormMain does.
		/// </summary>
		public double targetOpacity = 1;

		public options()
		{
			InitializeComponent();

			// Items go in before the selection is set, because SelectedItem can only pick an item
			// already in the list; the resulting index change runs lbAdapters_SelectedIndexChanged
			// and restarts monitoring.
			lbAdapters.Items.AddRange(FormMain.adapters);
			lbAdapters.SelectedItem = FormMain.adapter;
			// CheckedChanged fires only when this differs from the unchecked default, so when auto
			// speed is on the handler also disables the speed box and button.
			chkAuto.Checked = FormMain.bAutoSpeed;
			tbLineSpeed.Text = FormMain.lineSpeed.ToString();
			chkReflections.Checked = FormMain.bReflections;
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.lbAdapters = new System.Windows.Forms.ListBox();
			this.chkAuto = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tbLineSpeed = new System.Windows.Forms.TextBox();
			this.butSet = new System.Windows.Forms.Button();
			this.lblMsg = new System.Windows.Forms.Label();
			this.chkReflections = new System.Windows.Forms.CheckBox();
			this.timer1 = new System.Windows.Forms.Timer();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Size = new System.Drawing.Size(220, 16);
			this.label1.Text = "adapter";
			// 
			// lbAdapters
			// 
			this.lbAdapters.Location = new System.Drawing.Point(8, 26);
			this.lbAdapters.Name = "lbAdapters";
			this.lbAdapters.Size = new System.Drawing.Size(220, 56);
			this.lbAdapters.SelectedIndexChanged += new System.EventHandler(this.lbAdapters_SelectedIndexChanged);
			// 
			// chkAuto
			// 
			this.chkAuto.Location = new System.Drawing.Point(8, 90);
			this.chkAuto.Name = "chkAuto";
			this.chkAuto.Size = new System.Drawing.Size(220, 20);
			this.chkAuto.Text = "auto scale (highest speed seen)";
			this.chkAuto.CheckedChanged += new System.EventHandler(this.chkAuto_CheckedChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 116);
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.Text = "line speed (Kb/s)";
			// 
			// tbLineSpeed
			// 
			this.tbLineSpeed.Location = new System.Drawing.Point(110, 114);
			this.tbLineSpeed.Name = "tbLineSpeed";
			this.tbLineSpeed.Size = new System.Drawing.Size(70, 20);
			// 
			// butSet
			// 
			this.butSet.Location = new System.Drawing.Point(184, 113);
			this.butSet.Name = "butSet";
			this.butSet.Size = new System.Drawing.Size(44, 22);
			this.butSet.Text = "set";
			this.butSet.Click += new System.EventHandler(this.butSet_Click);
			// 
			// lblMsg
			// 
			this.lblMsg.ForeColor = System.Drawing.Color.FromArgb(255,80,80);
			this.lblMsg.Location = new System.Drawing.Point(8, 138);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(220, 16);
			// 
			// chkReflections
			// 
			this.chkReflections.Location = new System.Drawing.Point(8, 158);
			this.chkReflections.Name = "chkReflections";
			this.chkReflections.Size = new System.Drawing.Size(220, 20);
			this.chkReflections.Text = "reflections";
			this.chkReflections.CheckedChanged += new System.EventHandler(this.chkReflections_CheckedChanged);
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 50;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// options
			// 
			this.AcceptButton = this.butSet;
			this.BackColor = System.Drawing.Color.FromArgb(81,81,99);
			this.ClientSize = new System.Drawing.Size(236, 186);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lbAdapters);
			this.Controls.Add(this.chkAuto);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tbLineSpeed);
			this.Controls.Add(this.butSet);
			this.Controls.Add(this.lblMsg);
			this.Controls.Add(this.chkReflections);
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "options";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ShowInTaskbar = false;
			this.Text = "options";
			this.TopMost = true;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.options_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		private void lbAdapters_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(lbAdapters.SelectedItem != null)
			{
				FormMain.adapter = (Echevil.NetworkAdapter)lbAdapters.SelectedItem;
				FormMain.monitor.StartMonitoring(FormMain.adapter);
			}
		}

		private void chkAuto_CheckedChanged(object sender, System.EventArgs e)
		{
			FormMain.bAutoSpeed = chkAuto.Checked;
			tbLineSpeed.Enabled = !chkAuto.Checked;
			butSet.Enabled = !chkAuto.Checked;
		}

		/// <summary>
		/// Takes the line speed in Kb/s. Anything but a positive whole number is refused and the
		/// old value stays.
		/// </summary>
		private void butSet_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Text that is not a number, or is outside int range, throws and the empty catch
				// swallows it; zero or a negative value like -5 skips the if. Both reach the
				// message and the reset below.
				int val = Convert.ToInt32(tbLineSpeed.Text);
				if(val > 0)
				{
					FormMain.lineSpeed = val;
					lblMsg.Text = "";
					return;
				}
			}
			catch
			{
			}
			lblMsg.Text = "line speed must be a positive number";
			tbLineSpeed.Text = FormMain.lineSpeed.ToString();
		}

		private void chkReflections_CheckedChanged(object sender, System.EventArgs e)
		{
			FormMain.bReflections = chkReflections.Checked;
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if(targetOpacity != Opacity)
			{
				// Rounding keeps Opacity on tenths so the inequality can reach equality: 0.3 - 0.1
				// gives 0.19999999999999998, which becomes 0.2.
				Opacity = Math.Round(targetOpacity < Opacity ? Opacity - 0.1 : Opacity + 0.1, 1);
			}
		}

		/// <summary>
		/// Closing only hides the dialog, so the next showOptions can show it again.
		/// </summary>
		private void options_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Without the cancel the form would be disposed, and showing it again would throw
			// ObjectDisposedException.
			e.Cancel = true;
			Hide();
		}
	}
}
