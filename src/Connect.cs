/*
 * Dialog for picking a serial port: it lists port names passed in, or rescanned through
 * Robo08.GetComConnection, and hands the choice back through the SetPortIdx event. Ticking the
 * restriction box, switching the USB radio button or clicking the reload picture clears the list
 * and rescans with the current restriction and port type (0 for USB, 1 otherwise). Use raises the
 * event and closes; Close only closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Robo08Test
{
	/// <summary>
	/// The dialog for choosing available COM ports
	/// </summary>
	public class Connect : System.Windows.Forms.Form
	{
		//  Portidx to main and parse it back
		public event PortIdxEventHandler SetPortIdx;

		private string[] PortNames;
		private int SelectedPortIdx;

		private System.Windows.Forms.Button btnUse;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cbBoxPorts;
		private System.Windows.Forms.PictureBox pbxReload;
		private System.Windows.Forms.GroupBox gbxConnect;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.CheckBox cbxRestrict;
		private System.Windows.Forms.RadioButton rbtnBt;
		private System.Windows.Forms.RadioButton rbtnUSB;
		private System.ComponentModel.IContainer components = null;



		public Connect(string[] pnames, int portIdx, bool bRestrict, int portType)
		{
			InitializeComponent ();

			// The designer leaves this box ticked with its handler attached, so passing false
			// fires cbxRestrict_CheckedChanged. That disables the radio buttons and rescans before
			// the passed names are stored, and the lines below overwrite that result.
			cbxRestrict.Checked = bRestrict;
			PortNames = pnames;
			SelectedPortIdx = portIdx;
			// A portType other than 0 or 1 leaves both buttons clear, which later reads as 1. The
			// USB handler is attached only after these assignments, so they do not trigger a
			// rescan.
			rbtnUSB.Checked = (portType == 0);
			rbtnBt.Checked = (portType == 1);
			// show dialog; a restriction switched off above has listed its own scan already
			cbBoxPorts.Items.Clear();
			ShowPorts ();

			// test
			rbtnUSB.CheckedChanged += new EventHandler(rbtnUSB_CheckedChanged);
		}


		// Entrance method for GetComConnection
		private void GetComConnection()
		{
			int portType = ((rbtnUSB.Checked) ? 0 : 1);
			PortNames = Robo08.GetComConnection (cbxRestrict.Checked, portType);
			SelectedPortIdx = 0;
			ShowPorts();
		}

		private void ShowPorts()
		{
			cbBoxPorts.Sorted = false;

			if (PortNames == null)
			{
				cbBoxPorts.Items.Clear();
				cbBoxPorts.Text = "";
				cbBoxPorts.Refresh();

				MessageBox.Show
				(
					"  No connection to 'Mirafen ROBO TX' available !" +
					"  \n" +
					"  Please, check connections." + "\n",
					" - Info - ",
					MessageBoxButtons.OK,
					MessageBoxIcon.Information
				);
			}
			else
			{
				foreach(string s in PortNames)
					cbBoxPorts.Items.Add(s);

				// SelectedPortIdx must be -1 or within the list just added, or the ComboBox setter
				// throws; index 0 on an empty array also throws.
				cbBoxPorts.SelectedIndex = SelectedPortIdx;
			}
		}

		void pbxReload_Click(object sender, EventArgs e)
		{
			cbBoxPorts.Items.Clear();
			GetComConnection();
		}

		void btnUse_Click(object sender, EventArgs e)
		{
			// SelectedIndex is -1 when nothing is chosen, and a handler must be attached to
			// SetPortIdx before Use is clicked.
			SetPortIdx(cbxRestrict.Checked, ((rbtnUSB.Checked) ? 0 : 1), cbBoxPorts.SelectedIndex, PortNames);
			this.Close();
		}

		void btnCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		void cbxRestrict_CheckedChanged(object sender, EventArgs e)
		{
			rbtnBt.Enabled = ((CheckBox)sender).Checked;
			rbtnUSB.Enabled = ((CheckBox)sender).Checked;
			cbBoxPorts.Items.Clear();
			GetComConnection();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		// NOTE: The following procedure is required by the Windows Form Designer
		// It can be modified using the Windows Form Designer.  
		// Do not modify it using the code editor.
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Connect));
			this.btnUse = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.cbBoxPorts = new System.Windows.Forms.ComboBox();
			this.pbxReload = new System.Windows.Forms.PictureBox();
			this.gbxConnect = new System.Windows.Forms.GroupBox();
			this.rbtnBt = new System.Windows.Forms.RadioButton();
			this.rbtnUSB = new System.Windows.Forms.RadioButton();
			this.cbxRestrict = new System.Windows.Forms.CheckBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pbxReload)).BeginInit();
			this.gbxConnect.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnUse
			// 
			this.btnUse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnUse.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnUse.Location = new System.Drawing.Point(12, 187);
			this.btnUse.Name = "btnUse";
			this.btnUse.Size = new System.Drawing.Size(75, 23);
			this.btnUse.TabIndex = 0;
			this.btnUse.Text = "Use";
			this.btnUse.UseVisualStyleBackColor = false;
			this.btnUse.Click += new System.EventHandler(this.btnUse_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.btnCancel.Location = new System.Drawing.Point(377, 187);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Close";
			this.btnCancel.UseVisualStyleBackColor = false;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(24, 110);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(104, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Available Ports : ";
			// 
			// cbBoxPorts
			// 
			this.cbBoxPorts.BackColor = System.Drawing.SystemColors.Window;
			this.cbBoxPorts.FormattingEnabled = true;
			this.cbBoxPorts.Location = new System.Drawing.Point(24, 127);
			this.cbBoxPorts.Name = "cbBoxPorts";
			this.cbBoxPorts.Size = new System.Drawing.Size(360, 21);
			this.cbBoxPorts.TabIndex = 6;
			// 
			// pbxReload
			// 
			this.pbxReload.AccessibleDescription = "";
			this.pbxReload.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.pbxReload.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pbxReload.Image = ((System.Drawing.Image)(resources.GetObject("pbxReload.Image")));
			this.pbxReload.Location = new System.Drawing.Point(395, 125);
			this.pbxReload.Name = "pbxReload";
			this.pbxReload.Size = new System.Drawing.Size(23, 23);
			this.pbxReload.TabIndex = 37;
			this.pbxReload.TabStop = false;
			this.toolTip1.SetToolTip(this.pbxReload, "Reload COM Ports");
			this.pbxReload.Click += new System.EventHandler(this.pbxReload_Click);
			// 
			// gbxConnect
			// 
			this.gbxConnect.Controls.Add(this.rbtnBt);
			this.gbxConnect.Controls.Add(this.rbtnUSB);
			this.gbxConnect.Controls.Add(this.cbxRestrict);
			this.gbxConnect.Controls.Add(this.pbxReload);
			this.gbxConnect.Controls.Add(this.label1);
			this.gbxConnect.Controls.Add(this.cbBoxPorts);
			this.gbxConnect.Location = new System.Drawing.Point(12, 12);
			this.gbxConnect.Name = "gbxConnect";
			this.gbxConnect.Size = new System.Drawing.Size(440, 164);
			this.gbxConnect.TabIndex = 40;
			this.gbxConnect.TabStop = false;
			this.gbxConnect.Text = " ROBO TX - Connection ";
			// 
			// rbtnBt
			// 
			this.rbtnBt.AutoSize = true;
			this.rbtnBt.Location = new System.Drawing.Point(45, 78);
			this.rbtnBt.Name = "rbtnBt";
			this.rbtnBt.Size = new System.Drawing.Size(71, 17);
			this.rbtnBt.TabIndex = 41;
			this.rbtnBt.Text = "Bluetooth";
			this.rbtnBt.UseVisualStyleBackColor = true;
			// 
			// rbtnUSB
			// 
			this.rbtnUSB.AutoSize = true;
			this.rbtnUSB.Location = new System.Drawing.Point(45, 55);
			this.rbtnUSB.Name = "rbtnUSB";
			this.rbtnUSB.Size = new System.Drawing.Size(44, 17);
			this.rbtnUSB.TabIndex = 40;
			this.rbtnUSB.Text = "USB";
			this.rbtnUSB.UseVisualStyleBackColor = true;
			// 
			// cbxRestrict
			// 
			this.cbxRestrict.AutoSize = true;
			this.cbxRestrict.Checked = true;
			this.cbxRestrict.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbxRestrict.Location = new System.Drawing.Point(24, 30);
			this.cbxRestrict.Name = "cbxRestrict";
			this.cbxRestrict.Size = new System.Drawing.Size(190, 17);
			this.cbxRestrict.TabIndex = 38;
			this.cbxRestrict.Text = "Restriction  \"Mirafen\"  Ports";
			this.cbxRestrict.UseVisualStyleBackColor = true;
			this.cbxRestrict.CheckedChanged += new System.EventHandler(this.cbxRestrict_CheckedChanged);
			// 
			// Connect
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Gainsboro;
			this.ClientSize = new System.Drawing.Size(464, 217);
			this.Controls.Add(this.gbxConnect);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnUse);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "Connect";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = " Connection Settings ";
			((System.ComponentModel.ISupportInitialize)(this.pbxReload)).EndInit();
			this.gbxConnect.ResumeLayout(false);
			this.gbxConnect.PerformLayout();
			this.ResumeLayout(false);
		}

		// test
		void rbtnUSB_CheckedChanged(object sender, EventArgs e)
		{
			// Switching between the two grouped buttons always changes this button's state, so
			// each switch in either direction rescans once.
			Robo08.LogTxt("rbtnUSB_CheckedChanged, checked= " + ((RadioButton)sender).Checked);

			cbBoxPorts.Items.Clear();
			GetComConnection();
		}
	}
}
