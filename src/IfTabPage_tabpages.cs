/*
 * Defines the WinForms controls that IfTabPage puts together: sub-tab pages, group boxes, labels,
 * text boxes, track bars, buttons, the Bluetooth device list and its context menu. All are nested
 * in IfTabPage, so their constructors can read its private constants, such as MAX_DUTY, IZ_UNI_IO
 * and HOSTNAME_LEN, and the shared item arrays. Most set fixed positions and sizes and store an
 * index or shmId in Tag, which IfTabPage's handlers decode. The value ranges set here, 0 to 1024
 * for motor bars and 0 to 8 for output bars, are the ones the handlers' arithmetic relies on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace Robo08Test
{
	public partial class IfTabPage : TabPage
	{
		// class to show Bluetooth properties
		//
		public class BtAppTabPage : TabPage
		{
			/// <summary>
			/// Bluetooth sub-tab; name goes into both Name and the caption. BackColor is set twice,
			/// and the later Silver wins.
			/// </summary>
			public BtAppTabPage(string name)
			{
				this.BackColor = System.Drawing.SystemColors.MenuBar;
				this.BorderStyle = BorderStyle.FixedSingle;
				this.Location = new Point(4, 25);
				this.Name = "tpBtMsg"+ name;
				this.Padding = new System.Windows.Forms.Padding(3);
				this.Size = new System.Drawing.Size(842, 446);
				this.TabIndex = 0;
				this.Text = string.Format(" {0} ", name);
				this.UseVisualStyleBackColor = true;
				this.BackColor = Color.Silver;
			}
		}

		// class to show Synchronize Motor
		//
		public class IfSyncTabPage : TabPage
		{
			/// <summary>
			/// Motor Control sub-tab. The caption is fixed, so name only affects Name.
			/// </summary>
			public IfSyncTabPage(string name)
			{
				this.BackColor = System.Drawing.SystemColors.MenuBar;
				this.BorderStyle = BorderStyle.FixedSingle;
				this.Location = new Point(4, 25);
				this.Name = "tpSync"+ name;
				this.Padding = new System.Windows.Forms.Padding(3);
				this.Size = new System.Drawing.Size(842, 446);
				this.TabIndex = 0;
				this.Text = " Motor Control ";
				this.UseVisualStyleBackColor = true;
				this.BackColor = Color.Silver;
			}
		}

		// class to show Universal Ios
		//
		public class IfUniTabPage : TabPage
		{
			/// <summary>
			/// Sub-tab for the universal inputs, counters and display. The caption is fixed, so
			/// name only affects Name.
			/// </summary>
			public IfUniTabPage(string name)
			{
				this.BackColor = System.Drawing.SystemColors.MenuBar;
				this.BorderStyle = BorderStyle.FixedSingle;
				this.Location = new Point(4, 25);
				this.Name = "tpUni"+ name;
				this.Padding = new System.Windows.Forms.Padding(3);
				this.Size = new System.Drawing.Size(842, 446);
				this.TabIndex = 0;
				this.Text = " Universal IOs / Counter ";
				this.UseVisualStyleBackColor = true;
				this.BackColor = Color.Silver;
			}
		}

		// class to show Motor/Pwm
		//
		public class IfPwmTabPage : TabPage
		{
			/// <summary>
			/// Motor / PWMs sub-tab. It is slightly larger than the other sub-tabs (850 x 450) and
			/// has TabIndex 1.
			/// </summary>
			public IfPwmTabPage(string name)
			{
				this.BackColor = System.Drawing.SystemColors.MenuBar;
				this.BorderStyle = BorderStyle.FixedSingle;
				this.Location = new Point(4, 25);
				this.Name = "tpPwm"+ name;
				this.Padding = new System.Windows.Forms.Padding(3);
				this.Size = new System.Drawing.Size(850, 450);
				this.TabIndex = 1;
				this.Text = " Motor / PWMs ";
				this.UseVisualStyleBackColor = true;
				this.BackColor = Color.Silver;
			}
		}

        /// <summary>
        /// One box per motor, with group numbers from 1 in the caption. RightToLeft is Yes on the
        /// box; the radio buttons and check boxes added to it set it back to No.
        /// </summary>
        public class IfGbxOutGroup : GroupBox
        {
            public IfGbxOutGroup(int group, int x, int y)
            {
                this.SuspendLayout();
                this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                this.Location = new Point(x, y);
                this.Margin = new System.Windows.Forms.Padding(0);
                this.Name = string.Format("gbxOutGroup_{0}_{1}", x, y);
                this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                this.Size = new System.Drawing.Size(400, 207);
                this.TabIndex = 0;
                this.TabStop = false;
                this.Text = string.Format(" Motor / Output Group {0} ", group);
            }
        }
    // motor/output group boxes
    //
    public class IfGbxOutMotor : GroupBox
    {
        /// <summary>
        /// Box around the motor bar. The labels 512, 0 and 512 mark the two ends and the centre of
        /// the 0..1024 bar: the ends give full duty in opposite directions, and the centre gives
        /// none.
        /// </summary>
        public IfGbxOutMotor(int idx, int tag)
        {
            this.SuspendLayout();
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.Location = new Point(10, 35);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = string.Format("gbxOutMotor_{0}", tag);
            this.Size = new System.Drawing.Size(380, 85);
            this.TabIndex = 0;
            this.TabStop = false;
            // idx + 1 forms the caption "M1" to "M4", while tag only goes into Name.
            this.Controls.Add(new IfLbMOut(string.Format("M{0}", idx + 1), 10, 10));
            this.Controls.Add(new IfLbTrackSize("512", 10, 65));
            this.Controls.Add(new IfLbTrackSize("0", 185, 65));
            this.Controls.Add(new IfLbTrackSize("512", 345, 65));
        }
    }

    public class IfRbtnMotorOn : RadioButton
    {
        /// <summary>
        /// Checked from the start, so each group opens in Motor mode. Tag is shmId * 10 + motor,
        /// which ChangeMotorOn decodes.
        /// </summary>
        public IfRbtnMotorOn(int tag)
        {
            this.AutoSize = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.Checked = true;
            this.Location = new Point(20, 10);
            this.Name = string.Format("rbtnMotor_{0}", tag);
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Size = new System.Drawing.Size(57, 17);
            this.TabIndex = 0;
            this.TabStop = true;
            this.Text = "Motor";
            this.UseVisualStyleBackColor = true;
            this.Tag = tag;
        }
    }

    public class IfRbtnPwmOn : RadioButton
    {
        /// <summary>
        /// Not checked at first. It shares the group box with the Motor button and has no handler
        /// of its own, because unchecking Motor reports the change.
        /// </summary>
        public IfRbtnPwmOn(int tag)
        {
            this.AutoSize = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(20, 125);
            this.Name = string.Format("rbtnOut_{0}", tag);
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Size = new System.Drawing.Size(63, 17);
            this.TabIndex = 0;
            this.TabStop = true;
            this.Text = "Output";
            this.UseVisualStyleBackColor = true;
            this.Tag = tag;
        }
    }

    public class IfCbxMotorBrake : CheckBox
    {
        /// <summary>
        /// Hidden and checked, so while it stays that way, Stop acts as brake and sends 0/0 in
        /// SetMotorConfigValues.
        /// </summary>
        public IfCbxMotorBrake(int tag)
        {
            this.AutoSize = true;
            this.Location = new Point(90, 10);
            this.Name = "cbxMBrake";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Size = new System.Drawing.Size(54, 17);
            this.Text = "Brake";
            this.UseVisualStyleBackColor = true;
            this.Visible = false;
            this.Checked = true;
        }
    }

    public class IfCbxMotorStop : CheckBox
    {
        /// <summary>
        /// ChangeMotorStop reads Tag to find the controller and the motor.
        /// </summary>
        public IfCbxMotorStop(int tag)
        {
            this.AutoSize = true;
            this.Location = new Point(150, 10);
            this.Name = "cbxMStop";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Size = new System.Drawing.Size(48, 17);
            this.TabIndex = 0;
            this.Text = "Stop";
            this.UseVisualStyleBackColor = true;
            this.Tag = tag;
        }
    }

    public class IfGbxOutPwm : GroupBox
    {
        /// <summary>
        /// The labels are 1-based: group idx 1 shows O3 and O4 for outputs 2 and 3.
        /// </summary>
        public IfGbxOutPwm(int idx)
        {
            this.SuspendLayout();
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.Location = new Point(10, 143);
            this.Name = string.Format("gbxOutPwm_{0}", idx);
            this.Size = new System.Drawing.Size(380, 55);
            this.TabIndex = 0;
            this.TabStop = false;

            int outIdx = (idx * 2) + 1;

            this.Controls.Add(new IfLbPwmOut(string.Format("O{0}", outIdx), 10, 15));
            this.Controls.Add(new IfLbPwmOut(string.Format("O{0}", outIdx + 1), 195, 15));
        }
    }

    public class IfLbTrackSize : Label
    {
        /// <summary>
        /// Scale label placed under a track bar.
        /// </summary>
        public IfLbTrackSize(String text, int x, int y)
        {
            this.AutoSize = true;
            this.Location = new Point(x, y);
            this.Name = string.Format("lbTrackSize_{0}_{1}", x, y);
            this.TabIndex = 0;
            this.Text = text;
            this.TextAlign = ContentAlignment.MiddleCenter;
        }
    }

    public class IfLbMOut : Label
    {
        /// <summary>
        /// Bold caption "M1" to "M4" at the top left of the motor box.
        /// </summary>
        public IfLbMOut(String text, int x, int y)
        {
            this.AutoSize = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(x, y);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = string.Format("lbMOut_{0}_{1}", x, y);
            this.TabIndex = 0;
            this.Text = text;
        }
    }

    public class IfLbPwmOut : Label
    {
        /// <summary>
        /// Caption for one output bar, placed left of it.
        /// </summary>
        public IfLbPwmOut(String text, int x, int y)
        {
            this.AutoSize = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(x, y);
            this.Name = string.Format("lbOut_{0}_{1}", x, y);
            this.Size = new System.Drawing.Size(23, 13);
            this.TabIndex = 0;
            this.Text = text;
        }
    }

    public class IfTrackBarMotor : TrackBar
    {
        /// <summary>
        /// Range 0 to 1024 in steps of 8, with ticks every 16. It starts at MAX_DUTY (512), which
        /// GetMotorDuty reads as zero duty. The Tag feeds ChangeMotorDuty.
        /// </summary>
        public IfTrackBarMotor(int tag)
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.AutoSize = false;
            this.Location = new Point(10, 30);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Maximum = 1024;
            this.Minimum = 0;
            this.Name = string.Format("trackBar_{0}", tag);
            this.Size = new System.Drawing.Size(360, 32);
            this.SmallChange = 8;
            this.LargeChange = 8;
            this.TabIndex = 0;
            this.TickFrequency = 16;
            this.Value = MAX_DUTY;
            this.Tag = tag;
        }
    }

    public class IfTbxDutyMotor : TextBox
    {
        /// <summary>
        /// Read-only; ShowMotorDuty writes the magnitude into it, and SetTrackToNull writes "0".
        /// </summary>
        public IfTbxDutyMotor(int tag)
        {
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Location = new Point(177, 9);
            this.Name = string.Format("tbxDutyMotor_{0}", tag);
            this.ReadOnly = true;
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Size = new System.Drawing.Size(26, 20);
            this.TabIndex = 0;
            this.Text = "0";
            this.TextAlign = HorizontalAlignment.Center;
            this.Tag = tag;
        }
    }

    public class IfTrackBarOut : TrackBar
    {
        /// <summary>
        /// Range 0 to 8 in single steps. The senders multiply by 64, so 8 sends 512. Tag is shmId *
        /// 10 + output.
        /// </summary>
        public IfTrackBarOut(int tag, int x, int y)
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.AutoSize = false;
            this.LargeChange = 1;
            this.Location = new Point(x, y);
            this.Maximum = 8;
            this.Name = string.Format("trackBarOut_{0}", tag);
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Size = new System.Drawing.Size(140, 30);
            this.TabIndex = 0;
            this.Tag = tag;
            this.Value = 0;
        }
    }

    public class IfTbxDutyOut : TextBox
    {
        /// <summary>
        /// Shows the raw 0 to 8 bar value, not the scaled duty that is sent.
        /// </summary>
        public IfTbxDutyOut(int tag, int x, int y)
        {
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Location = new Point(x, y);
            this.Name = string.Format("tbxDutyOut_{0}", tag);
            this.ReadOnly = true;
            this.Size = new System.Drawing.Size(17, 20);
            this.TabIndex = 0;
            this.Tag = tag;
        }
    }

    public class IfBtnTrackSet : Button
    {
        /// <summary>
        /// The " = 0 " button, handled by SetTrackToNull, which uses Tag modulo 10 as the motor
        /// index.
        /// </summary>
        public IfBtnTrackSet(int tag)
        {
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.FlatStyle = FlatStyle.Popup;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(210, 10);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = string.Format("btnTrack_{0}", tag);
            this.Size = new System.Drawing.Size(40, 19);
            this.TabIndex = 0;
            this.Tag = tag;
            this.Text = " = 0 ";
        }
    }
    // Output Group Boxes
    //
    public class IfProgress : ProgressBar
    {
        /// <summary>
        /// Hidden until SyncStart_Click shows it as a marquee. The stop paths hide it and set it
        /// back to blocks.
        /// </summary>
        public IfProgress()
        {
            this.BackColor = System.Drawing.Color.White;
            this.ForeColor = System.Drawing.Color.FromArgb(0, 192, 0);
            this.Location = new Point(93, 353);
            this.Name = "progressBar_Sync";
            this.Size = new System.Drawing.Size(189, 12);
            this.TabIndex = 0;
            this.Visible = false;
        }
    }
    public class IfGbxMtrCtrl : GroupBox
    {
        /// <summary>
        /// Outer box of the sync tab, holding the selector, duty and pulse boxes and the start and
        /// stop buttons.
        /// </summary>
        public IfGbxMtrCtrl()
        {
            this.SuspendLayout();
            this.Location = new Point(30, 15);
            this.Name = "MotorControl";
            this.Size = new System.Drawing.Size(385, 420);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Text = "Motor Control";
        }
    }
    public class IfGbxMtrSync : GroupBox
    {
        /// <summary>
        /// Holds the "Master " label; CreateTabPageMSync adds the master selector, the Slave check
        /// box and the slave selector. br and h are width and height.
        /// </summary>
        public IfGbxMtrSync(int x, int y, int br, int h, string text)
        {
            this.SuspendLayout();
            this.Controls.Add(new IfLbSyncMtr(10, 25, "Master "));
            this.Location = new Point(x, y);
            this.Name = "MtrSync";
            this.Size = new System.Drawing.Size(br, h);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Text = text;
        }
    }
    public class IfLbSyncMtr : Label
    {
        /// <summary>
        /// Bold label at a given position.
        /// </summary>
        public IfLbSyncMtr(int x, int y, string text)
        {
            this.AutoSize = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(x, y);
            this.Name = string.Format("lb_{0}_{1}", x, y);
            this.TabIndex = 0;
            this.Text = text;
        }
    }
    public class IfGbxMtrAusw : GroupBox
    {
        /// <summary>
        /// Container for one row of motor radio buttons. A separate instance per row makes master
        /// and slave two independent radio groups.
        /// </summary>
        public IfGbxMtrAusw(int x, int y)
        {
            this.SuspendLayout();
            this.Location = new Point(x, y);
            this.Name = string.Format("gbxAusw_{0}_{1}", x, y);
            this.Size = new System.Drawing.Size(234, 30);
            this.TabIndex = 0;
            this.TabStop = false;
        }
    }
    public class IfRbtnSync : RadioButton
    {
        /// <summary>
        /// idx goes into Tag for the CheckedChanged handlers. auto switches AutoSize; when it is
        /// off, the fixed 42 x 15 size applies. The handlers find buttons by Tag, not by the shared
        /// Name.
        /// </summary>
        public IfRbtnSync(int idx, int x, int y, string text, bool auto)
        {
            this.AutoSize = auto;
            this.Location = new Point(x, y);
            this.Name = "radioButton27";
            this.Size = new System.Drawing.Size(42, 15);
            this.TabIndex = 0;
            this.TabStop = true;
            this.Text = text;
            this.TextAlign = ContentAlignment.MiddleCenter;
            this.UseVisualStyleBackColor = true;
            this.Tag = idx;
        }
    }
    public class IfCbxSync : CheckBox
    {
        /// <summary>
        /// Check box with regular text at a given position.
        /// </summary>
        public IfCbxSync(int x, int y, string text)
        {
            this.AutoSize = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(x, y);
            this.Name = string.Format("cbx_{0}_{1}", x, y);
            this.TabIndex = 0;
            this.Text = text;
            this.UseVisualStyleBackColor = true;
        }
    }
    public class IfTbxDutySync : TextBox
    {
        /// <summary>
        /// Starts at "0"; SyncStart_Click and DutySync_Validated parse its text. The box is placed
        /// at 20, 20, and x and y only go into Name.
        /// </summary>
        public IfTbxDutySync(int x, int y)
        {
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Location = new Point(20, 20);
            this.Name = string.Format("tbx_{0}_{1}", x, y);
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Size = new System.Drawing.Size(30, 20);
            this.TabIndex = 0;
            this.Text = "0";
            this.TextAlign = HorizontalAlignment.Center;
        }
    }
    public class IfLbSync : Label
    {
        /// <summary>
        /// Plain label. CntM and CntS are instances of it, and the selector handlers rename them.
        /// </summary>
        public IfLbSync(int x, int y, string text)
        {
            this.AutoSize = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(x, y);
            this.Name = string.Format("lb_{0}_{1}", x, y);
            this.TabIndex = 0;
            this.Text = text;
            this.TextAlign = ContentAlignment.MiddleCenter;
        }
    }
    public class IfGbxDutySync : GroupBox
    {
        /// <summary>
        /// The labels 0 and 512 mark the two ends of the sync bar.
        /// </summary>
        public IfGbxDutySync(int x, int y)
        {
            this.Controls.Add(new IfLbSync(20, 80, "0"));
            this.Controls.Add(new IfLbSync(285, 80, "512"));
            this.Location = new Point(x, y);
            this.Name = "MtrSync";
            this.Size = new System.Drawing.Size(323, 100);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Text = "Duty";
        }
    }
    public class IfTrackBarSync : TrackBar
    {
        /// <summary>
        /// Range 0 to MAX_DUTY in steps of 8, starting at the TrackBar default of 0. Tag is shmId
        /// for SyncTrack_ValueChanged.
        /// </summary>
        public IfTrackBarSync(int shmId)
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.AutoSize = false;
            this.LargeChange = 8;
            this.Location = new Point(13, 45);
            this.Maximum = MAX_DUTY;
            this.Name = "trackBarSync";
            this.Size = new System.Drawing.Size(297, 32);
            this.SmallChange = 8;
            this.TabIndex = 0;
            this.TickFrequency = 8;
            this.Tag = shmId;
        }
    }
    public class IfGbxPulseSync : GroupBox
    {
        /// <summary>
        /// Holds the "Distance :" caption beside the pulse box.
        /// </summary>
        public IfGbxPulseSync(int x, int y)
        {
            this.Controls.Add(new IfLbSync(20, 23, "Distance :"));
            this.SuspendLayout();
            this.Location = new Point(x, y);
            this.Name = "MtrSync";
            this.Size = new System.Drawing.Size(323, 100);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Text = "Pulse Counter";
        }
    }
    public class IfTbxPulseCnt : TextBox
    {
        /// <summary>
        /// Editable distance starting at "0", parsed by SyncStart_Click.
        /// </summary>
        public IfTbxPulseCnt()
        {
            this.Location = new Point(81, 20);
            this.Name = "tbxPulse";
            this.Size = new System.Drawing.Size(60, 21);
            this.TabIndex = 0;
            this.Text = "0";
        }
    }
    public class IfBtnSync : Button
    {
        /// <summary>
        /// Tag is shmId, read by the start, stop and counter-reset handlers.
        /// </summary>
        public IfBtnSync(int shmId, int x, int y, int br, int h, string text)
        {
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(x, y);
            this.Name = string.Format("btn_{0}_{1}", x, y);
            this.Size = new System.Drawing.Size(br, h);
            this.TabIndex = 0;
            this.Text = text;
            this.UseVisualStyleBackColor = false;
            this.Tag = shmId;
        }
    }
    public class IfTbxCntVal : TextBox
    {
        /// <summary>
        /// Read-only readout that SetCntValue fills from a counter row.
        /// </summary>
        public IfTbxCntVal(int x, int y)
        {
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Location = new Point(x, y);
            this.Name = string.Format("tbx_{0}_{1}", x, y);
            this.ReadOnly = true;
            this.Size = new System.Drawing.Size(60, 21);
            this.TabIndex = 0;
            this.TextAlign = HorizontalAlignment.Right;
        }
    }
    public class IfCbxSlave : CheckBox
    {
        /// <summary>
        /// Unchecked when created. CreateTabPageMSync checks it, which enables the slave selector.
        /// </summary>
        public IfCbxSlave()
        {
            this.AutoSize = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(13, 53);
            this.Name = "checkBox4";
            this.Size = new System.Drawing.Size(57, 17);
            this.TabIndex = 8;
            this.Text = "Slave";
            this.UseVisualStyleBackColor = true;
        }
    }
    // Tab control of a controller page
    public class IfTabControl : TabControl
    {
        /// <summary>
        /// Anchored to the top, left and right so it widens with the page; the tabs are drawn as
        /// flat buttons.
        /// </summary>
        public IfTabControl(string name)
        {
            this.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.SuspendLayout();
            this.Appearance = TabAppearance.FlatButtons;
            this.Location = new Point(2, 80);
            this.Name = "tc" + name;
            this.SelectedIndex = 0;
            this.Size = new System.Drawing.Size(852, 492);
            this.TabIndex = 0;
        }
    }
    // -----------------------------------------------
    // Uni / Count-Inputs
    public class IfGbxUniIO : GroupBox
    {
        /// <summary>
        /// The labels IN 1 to IN 8 at y 60 + 40k sit beside the IfTbxUni boxes at 57 + 40k. The
        /// loop counts from 1 to IZ_UNI_IO, so the captions are 1-based.
        /// </summary>
        public IfGbxUniIO()
        {
            this.SuspendLayout();
            this.Location = new Point(55, 25);
            this.Name = "gbxUniIO";
            this.Size = new System.Drawing.Size(300, 400);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Text = " Universal  IOs ";

            for (int i=1, y=0; i <= IZ_UNI_IO; i++, y+=40)
            {
                string text = string.Format("IN {0}", i);
                this.Controls.Add(new IfLbUni(text, 30, 60 + y));
            }
            this.Controls.Add(new IfLbText("Input", 70, 30));
            this.Controls.Add(new IfLbText("Mode", 145, 30));
        }
    }
    public class IfGbxCount : GroupBox
    {
        /// <summary>
        /// The labels "Counter 1 :" to "Counter 4 :" line up with the counter rows that
        /// CreateTabPageInput creates at 40-pixel spacing.
        /// </summary>
        public IfGbxCount()
        {
            this.SuspendLayout();
            this.Location = new Point(420, 25);
            this.Name = "gbxCounter";
            this.Size = new System.Drawing.Size(380, 220);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Text = " Counter ";

            for (int i = 0; i < IZ_COUNTER; i++)
            {
                string txt = string.Format("Counter {0} :", i+1);
                this.Controls.Add(new IfLbCounter(txt, 30, 60+i*40));
            }
            this.Controls.Add(new IfLbText("Input", 125, 30));
            this.Controls.Add(new IfLbText("Mode", 180, 30));
        }
    }
    public class IfLbUni : Label
    {
        /// <summary>
        /// Caption for one universal input row.
        /// </summary>
        public IfLbUni(String text, int x, int y)
        {
            this.AutoSize = true;
            this.Location = new Point(x, y);
            this.Name = "lbUni";
            this.Size = new System.Drawing.Size(27, 13);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Text = text;
        }
    }
    public class IfTbxUni : TextBox
    {
        /// <summary>
        /// Read-only input value, written by SetUniValue.
        /// </summary>
        public IfTbxUni(int x, int y)
        {
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Location = new Point(x, y);
            this.Name = "tbxUni";
            this.ReadOnly = true;
            this.Size = new System.Drawing.Size(50, 20);
            this.TabIndex = 0;
            this.TabStop = false;
        }
    }
    public class IfGbxMode : GroupBox
    {
        /// <summary>
        /// Titled " Mode " box with a fixed position and size.
        /// </summary>
        public IfGbxMode()
        {
            this.SuspendLayout();
            this.Location = new Point(98, 19);
            this.Name = "gbxMode";
            this.Size = new System.Drawing.Size(292, 382);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Text = " Mode ";
        }
    }
    public class IfGbxIOVal : GroupBox
    {
        /// <summary>
        /// Fixed-size box that keeps tag in Tag.
        /// </summary>
        public IfGbxIOVal(int tag, int x, int y)
        {
            this.Location = new Point(x, y);
            this.Name = "gbxValIN";
            this.Size = new System.Drawing.Size(154, 35);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Tag = tag;
        }
    }
    public class IfGbxIOMode : GroupBox
    {
        public IfGbxIOMode(int tag, int x, int y)
        {
            this.Location = new Point(x, y);
            this.Name = "gbxModeIN1";
            this.Size = new System.Drawing.Size(123, 35);
            this.TabIndex = 0;
            this.TabStop = false;
        }
    }
    public class IfLbCounter : Label
    {
        /// <summary>
        /// Caption for one counter row.
        /// </summary>
        public IfLbCounter(String text, int x, int y)
        {
            this.AutoSize = true;
            this.Location = new Point(x, y);
            this.Name = "lbCounter";
            this.Size = new System.Drawing.Size(59, 13);
            this.TabIndex = 0;
            this.Text = text;
        }
    }
    public class IfTbxCntEdge : TextBox
    {
        /// <summary>
        /// Narrow read-only box that SetCntValue writes.
        /// </summary>
        public IfTbxCntEdge(int x, int y)
        {
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Location = new Point(x, y);
            this.Name = "tbxCntEdge";
            this.ReadOnly = true;
            this.Size = new System.Drawing.Size(20, 20);
            this.TabIndex = 0;
            this.TextAlign = HorizontalAlignment.Center;
        }
    }
    public class IfTbxCounter : TextBox
    {
        /// <summary>
        /// Read-only counter value, right-aligned, written by SetCntValue.
        /// </summary>
        public IfTbxCounter(int x, int y)
        {
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Location = new Point(x, y);
            this.Name = "tbxCounter";
            this.ReadOnly = true;
            this.Size = new System.Drawing.Size(48, 20);
            this.TabIndex = 0;
            this.TextAlign = HorizontalAlignment.Right;
        }
    }
    public class IfBtnCntReset : Button
    {
        /// <summary>
        /// Tag is shmId * 10 + counter; CntReset_Click uses the remainder modulo 10.
        /// </summary>
        public IfBtnCntReset(int tag, int x, int y)
        {
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Location = new Point(x, y);
            this.Name = "btnCntReset";
            this.Size = new System.Drawing.Size(50, 20);
            this.TabIndex = 0;
            this.Tag = tag;
            this.Text = "Reset";
            this.UseVisualStyleBackColor = false;
        }
    }
    public class IfGbxCntMode : GroupBox
    {
        /// <summary>
        /// Unlike most boxes here, it resumes layout at the end of its constructor.
        /// </summary>
        public IfGbxCntMode(int tag, int x, int y)
        {
            this.SuspendLayout();
            this.Location = new Point(x, y);
            this.Name = "gbxCntMode";
            this.Size = new System.Drawing.Size(90, 30);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Tag = tag;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
    // ------------------------------------------------------
    // Info GroupBox

    public class IfGbxIFInfo : GroupBox
    {
        /// <summary>
        /// Info strip at the top of each controller page. Its six labels sit left of the boxes that
        /// IfTabPage's constructor places, e.g. "Device Name :" at x 15 before the hostname box at
        /// 95. BackColor is set twice, and Silver wins.
        /// </summary>
        public IfGbxIFInfo(String text)
        {
            this.SuspendLayout();
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(4, 10);
            this.BackColor = System.Drawing.SystemColors.MenuBar;
            this.Name = "gbxInfo";
            this.Size = new System.Drawing.Size(849, 60);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Text = text;
            this.BackColor = System.Drawing.Color.Silver;

            IfLbInfo	ltname = new IfLbInfo("Device Name :",  80,  15,  30);
            IfLbInfo	ltaddr = new IfLbInfo("BT Address :",   70, 260,  30);
            IfLbInfo	snum = new IfLbInfo("SerialNo :",		55, 455,  30);
            IfLbInfo	tfw = new IfLbInfo("Firmware :",		55, 605,  30);
            IfLbInfo	trobo = new IfLbInfo("DLL :",			33, 710,  30);
            IfLbInfo	thw = new IfLbInfo("HW :",				33, 780,  30);

            this.Controls.Add(ltname);
            this.Controls.Add(ltaddr);
            this.Controls.Add(snum);
            this.Controls.Add(tfw);
            this.Controls.Add(trobo);
            this.Controls.Add(thw);
        }
    }

    public class IfLbInfo : Label
    {
        /// <summary>
        /// size is the fixed label width. AutoSize is off, so text longer than that width is cut
        /// off.
        /// </summary>
        public IfLbInfo(string text, int size, int x, int y)
        {
            this.AutoSize = false;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(x, y);
            this.Name = string.Format("label_{0}_{1}", x, y);
            this.Size = new System.Drawing.Size(size, 13);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Text = text;
        }
    }

    public class IfLbVer : Label
    {
        /// <summary>
        /// Empty auto-sized label at a given position.
        /// </summary>
        public IfLbVer(int x, int y)
        {
            this.AutoSize = true;
            this.Location = new Point(x, y);
            this.Name = string.Format("label_{0}_{1}", x, y);
            this.Size = new System.Drawing.Size(35, 13);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Text = "";
        }
    }

    public class IfTbxHostname : TextBox
    {
        /// <summary>
        /// Editable and limited to HOSTNAME_LEN (16) characters; Tag is shmId.
        /// </summary>
        public IfTbxHostname(int shmId, int x, int y)
        {
            this.BackColor = System.Drawing.SystemColors.Window;
            this.MaxLength = HOSTNAME_LEN;
            this.Location = new Point(x, y);
            this.Name = string.Format("tbx_Hostname_{0}_{1}", x, y);
            this.ReadOnly = false;
            this.Size = new System.Drawing.Size(105, 20);
            this.Tag = shmId;
        }
    }

    public class IfTbxBtAddr : TextBox
    {
        /// <summary>
        /// Grey read-only box with centred text and shmId in Tag.
        /// </summary>
        public IfTbxBtAddr(int shmId, int x, int y)
        {
            this.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.Location = new Point(x, y);
            this.Name = string.Format("tbx_BtAddr_{0}_{1}", x, y);
            this.ReadOnly = true;
            this.Size = new System.Drawing.Size(100, 20);
            this.TextAlign = HorizontalAlignment.Center;
            this.TabIndex = 0;
            this.TabStop = false;
            this.Tag = shmId;
        }
    }

    public class IfTbxRdOnly : TextBox
    {
        /// <summary>
        /// Grey read-only box; b and h are width and height. IfTabPage uses it for the address and
        /// the version fields.
        /// </summary>
        public IfTbxRdOnly(int x, int y, int b, int h)
        {
            this.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.Location = new Point(x, y);
            this.Name = string.Format("tbx_RdOnly_{0}_{1}", x, y);
            this.ReadOnly = true;
            this.Size = new System.Drawing.Size(b, h);
            this.TextAlign = HorizontalAlignment.Center;
            this.TabIndex = 0;
            this.TabStop = false;
        }
    }

    public class IfBtnSetInfo : Button
    {
        /// <summary>
        /// SetHostname_Click reads Tag (shmId) to know which controller to name.
        /// </summary>
        public IfBtnSetInfo(int shmId, int x, int y)
        {
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.Location = new Point(x, y);
            this.Name = string.Format("btnSet_{0}_{1}", x, y);
            this.Size = new System.Drawing.Size(35, 23);
            this.Text = "Set";
            this.UseVisualStyleBackColor = false;
            this.Tag = shmId;
        }
    }
    public class IfCbxMode : ComboBox
    {
        /// <summary>
        /// DropDownList limits the choice to the UniModeItems entries, whose positions
        /// UniIOMode_Changed maps to modes. Index 0 is selected here, and CreateTabPageInput then
        /// selects 3 before attaching its handler.
        /// </summary>
        public IfCbxMode(int tag, int x, int y)
        {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormattingEnabled = true;
            this.Items.AddRange(UniModeItems);
            this.Location = new Point(x, y);
            this.Name = string.Format("cbx_{0}_{1}", x, y);
            this.Size = new System.Drawing.Size(112, 21);
            this.TabIndex = 0;
            this.SelectedIndex = 0;
            this.Tag = tag;
        }
    }
    // Display Button and Message
    public class IfLbDsplBtn : Label
    {
        /// <summary>
        /// Label beside a display button readout.
        /// </summary>
        public IfLbDsplBtn(String text, int x, int y)
        {
            this.AutoSize = true;
            this.Location = new Point(x, y);
            this.Name = string.Format("lb_{0}_{1}", x, y);
            this.TabIndex = 0;
            this.Text = text;
        }
    }
    public class IfGbxDsplBtn : GroupBox
    {
        /// <summary>
        /// The left and right labels flank the two readouts at x 101 and 216.
        /// </summary>
        public IfGbxDsplBtn()
        {
            this.Location = new Point(420, 255);
            this.Name = "groupBox20";
            this.Size = new System.Drawing.Size(380, 70);
            this.TabIndex = 0;
            this.TabStop = false;
            this.Text = " Display Button ";

            this.Controls.Add(new IfLbDsplBtn("Left Button :", 30, 33));
            this.Controls.Add(new IfLbDsplBtn(": Right Button", 270, 33));
        }
    }
    public class IfTbxDsplBtn : TextBox
    {
        /// <summary>
        /// Read-only, written by SetDsplButtonValues.
        /// </summary>
        public IfTbxDsplBtn(int x, int y)
        {
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Location = new Point(x, y);
            this.Name = string.Format("tbx_{0}_{1}", x, y);
            this.ReadOnly = true;
            this.Size = new System.Drawing.Size(48, 20);
            this.TabIndex = 0;
            this.TextAlign = HorizontalAlignment.Right;
        }
    }
    public class IfLbText : Label
    {
        /// <summary>
        /// Column heading used in the input and counter boxes.
        /// </summary>
        public IfLbText(string text, int x, int y)
        {
            this.AutoSize = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(x, y);
            this.Name = string.Format("lb_{0}_{1}", x, y);
            this.TabIndex = 0;
            this.Text = text;
        }
    }
    // Counter Group Box ------
    //
    public class IfCbxCntMode : ComboBox
    {
        /// <summary>
        /// Items "Normal" and "Inverted". Index 0 is selected before any handler is attached, so
        /// creating it sends nothing.
        /// </summary>
        public IfCbxCntMode(int tag, int x, int y)
        {
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormattingEnabled = true;
            this.Items.AddRange(CntModeItems);
            this.Location = new Point(x, y);
            this.Name = string.Format("cbx_{0}_{1}", x, y);
            this.Size = new System.Drawing.Size(90, 21);
            this.TabIndex = 0;
            this.Tag = tag;
            this.SelectedIndex = 0;
        }
    }
    // Display Message GroupBox
    //
    public class IfGbxDsplMsg : GroupBox
    {
        /// <summary>
        /// Box holding the message text and its two buttons.
        /// </summary>
        public IfGbxDsplMsg()
        {
            this.Location = new Point(420, 335);
            this.Name = "gbx_420_340";
            this.Size = new System.Drawing.Size(380, 90);
            this.TabStop = false;
            this.Text = " Display Message ";
        }
    }
    public class IfTbxDsplMsg : TextBox
    {
        /// <summary>
        /// MaxLength is the length passed in, DISPL_MSG_LEN_MAX (64) from CreateTabPageInput.
        /// BtShowMsg_Click sends the text as it stands.
        /// </summary>
        public IfTbxDsplMsg(int shmId, int length)
        {
            this.BackColor = System.Drawing.SystemColors.Window;
            this.MaxLength = length;
            this.Location = new Point(20, 20);
            this.Name = "tbx_DsplMsg_20_20";
            this.ReadOnly = false;
            this.Size = new System.Drawing.Size(340, 20);
            this.Tag = shmId;
        }
    }
    public class IfBtnDsplMsg : Button
    {
        /// <summary>
        /// x sets the left edge, and y is fixed at 50, so both buttons share a row.
        /// </summary>
        public IfBtnDsplMsg(int tag, int x, string text)
        {
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Location = new Point(x, 50);
            this.Name = string.Format("btn_{0}_50", x);
            this.Size = new System.Drawing.Size(120, 23);
            this.Tag = tag;
            this.Text = text;
            this.UseVisualStyleBackColor = false;
        }
    }
    // Bluetooth tab
    //
    public class IfBtnBtScan : Button
    {
        /// <summary>
        /// The action is stored as Tag and read by BtScan_Click: 0 starts, 1 cancels.
        /// </summary>
        public IfBtnBtScan(int action, string text, int x, int y)
        {
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.Location = new Point(x, y);
            this.Name = string.Format("btnBt_{0}_{1}", x, y);
            this.Size = new System.Drawing.Size(150, 23);
            this.Text = text;
            this.UseVisualStyleBackColor = false;
            this.Tag = action;
        }
    }
    public class IfBtnBtAction : Button
    {
        /// <summary>
        /// len is the width. No Tag is stored, since each instance gets its own Click handler.
        /// </summary>
        public IfBtnBtAction(int x, int y, int len, string text)
        {
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.Location = new Point(x, y);
            this.Name = string.Format("btn_{0}_{1}", x, y);
            this.Size = new System.Drawing.Size(len, 23);
            this.Text = text;
            this.UseVisualStyleBackColor = false;
        }
    }
    // Label
    public class LbBtText : Label
    {
        /// <summary>
        /// bold chooses bold or regular text.
        /// </summary>
        public LbBtText(int x, int y, string lbText, bool bold)
        {
            this.AutoSize = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(x, y);
            this.Name = string.Format("lb_{0}_{1}", x, y);
            this.Text = lbText;
            this.TextAlign = ContentAlignment.MiddleCenter;
        }
    }
    //
    public class IfLvBtDevList : ListView
    {
        /// <summary>
        /// Columns 0 to 3 are the subitem positions the Bluetooth code writes: index, address, name
        /// and connection. With MultiSelect off, SelectedItems holds at most one row, which the
        /// menu handlers read as [0]. AddBtDevice adds the rows.
        /// </summary>
        public IfLvBtDevList()
        {
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Columns.Add("Index",              45);
            this.Columns.Add("Bluetooth Address", 110);
            this.Columns.Add("Device Name",        90);
            this.Columns.Add("Connection",        115);
            this.Columns[0].TextAlign = HorizontalAlignment.Center;
            this.FullRowSelect = true;
            this.GridLines = true;
            this.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.Location = new Point(34, 114);
            this.MultiSelect = false;
            this.Name = "listView1";
            this.Scrollable = false;
            this.Size = new System.Drawing.Size(350, 300);
            this.UseCompatibleStateImageBehavior = false;
            this.View = System.Windows.Forms.View.Details;
            // CreateTabPageBtApp wires BtAppMenu's items by position.
            this.ContextMenuStrip = new BtAppMenu();
        }
    }
    public class IfLBxBtLog : ListBox
    {
        /// <summary>
        /// Selection is off, so the log is view-only; a horizontal scroll bar shows long entries.
        /// </summary>
        public IfLBxBtLog()
        {
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormattingEnabled = true;
            this.Location = new Point(445, 114);
            this.Name = "lbx_BtLog";
            this.SelectionMode = SelectionMode.None;
            this.Size = new System.Drawing.Size(370, 303);
            this.HorizontalScrollbar = true;
        }
    }
    public class IfNumUpDown : NumericUpDown
    {
        /// <summary>
        /// Each int array builds a decimal with the value in the low 32 bits and zero scale and
        /// sign, so it equals the int when the int is not negative. The step is 5.
        /// </summary>
        public IfNumUpDown(int x, int y, int minVal, int maxVal, int defVal)
        {
            this.Location = new Point(x, y);
            this.Name = "numericUpDown1";
            this.Size = new System.Drawing.Size(51, 21);
            this.Minimum = new decimal(new int[] { minVal, 0, 0, 0 });
            this.Maximum = new decimal(new int[] { maxVal, 0, 0, 0 });
            this.Value = new decimal(new int[] { defVal, 0, 0, 0 });
            this.Increment = new decimal(new int[] { 5, 0, 0, 0 });
        }
    }
    public class IfPBarBtSignal : ProgressBar
    {
        /// <summary>
        /// Range 0 to 31 in continuous style; SetBtStatusValue writes the signal value into it.
        /// </summary>
        public IfPBarBtSignal(int x, int y)
        {
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ForeColor = System.Drawing.Color.Green;
            this.Location = new Point(x, y);
            this.Maximum = 31;
            this.Name = string.Format("pbar_{0}_{1}", x, y);
            this.Size = new System.Drawing.Size(32, 8);
            this.Step = 1;
            this.Style = ProgressBarStyle.Continuous;
            this.Value = 0;
        }
    }
    public class IfLbBtSignal : Label
    {
        /// <summary>
        /// Small label beside each bar that shows the same number.
        /// </summary>
        public IfLbBtSignal(int x, int y)
        {
            this.Font = new System.Drawing.Font("Tahoma", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Location = new Point(x, y);
            this.Name = string.Format("lb_{0}_{1}", x, y);
            this.Size = new System.Drawing.Size(15, 14);
            this.Text = "";
            this.TextAlign = ContentAlignment.MiddleCenter;
        }
    }
    // Context-Menü
    private class BtAppMenu : ContextMenuStrip
    {
        /// <summary>
        /// Twelve entries in a fixed order: Connect, Disconnect, separator, Listen ON, Listen OFF,
        /// separator, Send, Read ON, Read OFF, separator, Status, Channel Index. CreateTabPageBtApp
        /// attaches handlers by these positions, so inserting or moving an entry shifts the wiring.
        /// The first two entries carry icons from Resource1.
        /// </summary>
        public BtAppMenu()
        {
            this.Items.Add("Connect", Robo08Test.Resource1.connect);
            //
            this.Items.Add("Disconnect", Robo08Test.Resource1.disconnect);
            //
            this.Items.Add(new ToolStripSeparator());
            this.Items.Add("Listen Connection ON");
            //
            this.Items.Add("Listen Connection OFF");
            //
            this.Items.Add(new ToolStripSeparator());
            this.Items.Add("Send Message");
            //
            this.Items.Add("Read Message ON");
            //
            this.Items.Add("Read Message OFF");
            //
            this.Items.Add(new ToolStripSeparator());
            this.Items.Add("Status Connection");
            //
            this.Items.Add("Channel Index");
            //
        }
    }
    // public class for progress Scan bluetooth devices
    //
    public class BtScanBar : ProgressBar
    {
        /// <summary>
        /// Hidden until BtScanStart shows it as a marquee; BtScanEnd hides it again.
        /// </summary>
        public BtScanBar()
        {
            this.BackColor = System.Drawing.Color.White;
            this.ForeColor = System.Drawing.Color.FromArgb(0, 192, 0);
            this.Location = new Point(34, 58);
            this.Name = "btscan_progbar";
            this.Size = new System.Drawing.Size(150, 10);
            this.Visible = false;
        }
    }
	}	// end of class IfTabPage
}	// end of namespace Robo08Test
