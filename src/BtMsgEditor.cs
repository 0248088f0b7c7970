/*
 * A modal dialog for one message of at most 16 typed characters. Send raises SendMsgClick with the
 * device index given to the constructor and the text, then closes. Close shuts the dialog without
 * sending.
 */
using System;
using System.Windows.Forms;

namespace Robo08Test
{
	/// <summary>
	/// The dialog for typing a Bluetooth message and sending it to the device of list index idx
	/// </summary>
	public class BtMsgEditor : System.Windows.Forms.Form
	{
		private const int				BT_MSG_LEN			= 16;

		//  message text to the Bluetooth page
		public event SendMsgEventHandler SendMsgClick;

		private int						BtDevIdx;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox tbxMsg;
		private System.Windows.Forms.Button btnSend;
		private System.Windows.Forms.Button btnCancel;


		public BtMsgEditor(int idx)
		{
			InitializeComponent ();
			BtDevIdx = idx;
		}

		void btnSend_Click(object sender, EventArgs e)
		{
			// The text goes out as typed, including an empty string. MaxLength limits only typing,
			// not text set in code. A SendMsgClick handler must be attached first.
			SendMsgClick(BtDevIdx, tbxMsg.Text);
			this.Close();
		}

		void btnCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.tbxMsg = new System.Windows.Forms.TextBox();
			this.btnSend = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 15);
			this.label1.Name = "label1";
			this.label1.Text = "Message (max. 16 characters) :";
			// 
			// tbxMsg
			// 
			this.tbxMsg.Location = new System.Drawing.Point(12, 35);
			this.tbxMsg.MaxLength = BT_MSG_LEN;
			this.tbxMsg.Name = "tbxMsg";
			this.tbxMsg.Size = new System.Drawing.Size(200, 20);
			this.tbxMsg.TabIndex = 0;
			// 
			// btnSend
			// 
			this.btnSend.Location = new System.Drawing.Point(12, 70);
			this.btnSend.Name = "btnSend";
			this.btnSend.Size = new System.Drawing.Size(75, 23);
			this.btnSend.TabIndex = 1;
			this.btnSend.Text = "Send";
			this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(137, 70);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Close";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// BtMsgEditor
			// 
			this.AcceptButton = this.btnSend;
			this.ClientSize = new System.Drawing.Size(224, 105);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.tbxMsg);
			this.Controls.Add(this.btnSend);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BtMsgEditor";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = " Bluetooth Message ";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
