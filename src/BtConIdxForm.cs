/*
 * A small modal dialog that lets the user pick a channel index between 1 and BT_CNT_MAX for one
 * Bluetooth device. On Set, it raises SetConIdx with the device index it was built with, then
 * closes. Close shuts the dialog without raising anything.
 */
using System;
using System.Windows.Forms;

namespace Robo08Test
{
	/// <summary>
	/// The dialog for choosing the channel index 1..BT_CNT_MAX of a Bluetooth device
	/// </summary>
	public class BtConIdxForm : System.Windows.Forms.Form
	{
		private const int				BT_CNT_MAX			= 8;

		//  chosen index to the Bluetooth page
		public event SetConIdxEventHandler SetConIdx;

		private int						BtDevIdx;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown numConIdx;
		private System.Windows.Forms.Button btnSet;
		private System.Windows.Forms.Button btnCancel;


		/// <summary>
		/// chanIdx 0 (no index yet) starts the choice at 1.
		/// </summary>
		public BtConIdxForm(int btdevIdx, int chanIdx)
		{
			InitializeComponent ();
			BtDevIdx = btdevIdx;
			// Only chanIdx up to BT_CNT_MAX is accepted here: InitializeComponent has already set
			// the range, and NumericUpDown.Value throws outside it.
			numConIdx.Value = Math.Max(chanIdx, 1);
		}

		void btnSet_Click(object sender, EventArgs e)
		{
			// A handler must be attached to SetConIdx before Set is pressed, since the event is
			// raised without a null check.
			SetConIdx(BtDevIdx, (int)numConIdx.Value);
			this.Close();
		}

		void btnCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.numConIdx = new System.Windows.Forms.NumericUpDown();
			this.btnSet = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numConIdx)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 17);
			this.label1.Name = "label1";
			this.label1.Text = "Channel Index :";
			// 
			// numConIdx
			// 
			this.numConIdx.Location = new System.Drawing.Point(110, 15);
			this.numConIdx.Maximum = BT_CNT_MAX;
			this.numConIdx.Minimum = 1;
			this.numConIdx.Name = "numConIdx";
			this.numConIdx.Size = new System.Drawing.Size(50, 20);
			this.numConIdx.TabIndex = 0;
			// 
			// btnSet
			// 
			this.btnSet.Location = new System.Drawing.Point(12, 50);
			this.btnSet.Name = "btnSet";
			this.btnSet.Size = new System.Drawing.Size(75, 23);
			this.btnSet.TabIndex = 1;
			this.btnSet.Text = "Set";
			this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(97, 50);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Close";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// BtConIdxForm
			// 
			this.AcceptButton = this.btnSet;
			this.ClientSize = new System.Drawing.Size(184, 85);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.numConIdx);
			this.Controls.Add(this.btnSet);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BtConIdxForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = " Channel Index ";
			((System.ComponentModel.ISupportInitialize)(this.numConIdx)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
