/*
 * Asks for a serial once the trial has run out, and ends the program through FormMain.bClose
 * rather than directly. Ok only ever shows the refusal message, because chkSerial accepts nothing.
 * The close button and the window's cross both raise Closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrovo
{
	/// <summary>
	/// Serial dialog, shown when the trial has expired. Closing it ends the program.
	/// </summary>
	public class serial : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbSerial;
		private System.Windows.Forms.Button butOk;
		private System.Windows.Forms.Button butClose;
		private System.Windows.Forms.Label lblMsg;

		public serial()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.tbSerial = new System.Windows.Forms.TextBox();
			this.butOk = new System.Windows.Forms.Button();
			this.butClose = new System.Windows.Forms.Button();
			this.lblMsg = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Size = new System.Drawing.Size(236, 16);
			this.label1.Text = "the trial has expired. serial:";
			// 
			// tbSerial
			// 
			this.tbSerial.Location = new System.Drawing.Point(8, 26);
			this.tbSerial.Name = "tbSerial";
			this.tbSerial.Size = new System.Drawing.Size(236, 20);
			// 
			// butOk
			// 
			this.butOk.Location = new System.Drawing.Point(110, 70);
			this.butOk.Name = "butOk";
			this.butOk.Size = new System.Drawing.Size(64, 22);
			this.butOk.Text = "ok";
			this.butOk.Click += new System.EventHandler(this.butOk_Click);
			// 
			// butClose
			// 
			this.butClose.Location = new System.Drawing.Point(180, 70);
			this.butClose.Name = "butClose";
			this.butClose.Size = new System.Drawing.Size(64, 22);
			this.butClose.Text = "close";
			this.butClose.Click += new System.EventHandler(this.butClose_Click);
			// 
			// lblMsg
			// 
			this.lblMsg.ForeColor = System.Drawing.Color.FromArgb(255,80,80);
			this.lblMsg.Location = new System.Drawing.Point(8, 50);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(236, 16);
			// 
			// serial
			// 
			this.AcceptButton = this.butOk;
			this.BackColor = System.Drawing.Color.FromArgb(81,81,99);
			this.ClientSize = new System.Drawing.Size(252, 100);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tbSerial);
			this.Controls.Add(this.butOk);
			this.Controls.Add(this.butClose);
			this.Controls.Add(this.lblMsg);
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "serial";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "enter serial";
			this.TopMost = true;
			this.Closed += new System.EventHandler(this.serial_Closed);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The licence check. These files hold no key scheme, so no serial is accepted.
		/// </summary>
		public bool chkSerial(string sn)
		{
			return false;
		}

		private void butOk_Click(object sender, System.EventArgs e)
		{
			if(!chkSerial(tbSerial.Text))
			{
				lblMsg.Text = "the serial is not valid";
			}
		}

		private void butClose_Click(object sender, System.EventArgs e)
		{
			// Unlike the other dialogs, no Closing handler cancels this, so the form really closes
			// and is disposed.
			Close();
		}

		/// <summary>
		/// FormMain's timer reads bClose and ends the program.
		/// </summary>
		private void serial_Closed(object sender, System.EventArgs e)
		{
			FormMain.bClose = true;
		}
	}
}
