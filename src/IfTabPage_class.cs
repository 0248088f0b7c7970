/*
 * Builds one controller's tab page and turns its control events into Robo08 and BtApp calls. The
 * page holds an info strip, Universal IOs / Counter, Motor / PWMs and Motor Control sub-tabs, and
 * a Bluetooth sub-tab when shmId is 0. Most controls carry a Tag of shmId * 10 + index, and the
 * handlers split it with / 10 and % 10 to find the controller and the channel. The Motor/PWM
 * handlers send nothing while MotorSyncFlag marks a synchronized run, and several senders skip
 * work while ftHandle is still 0. Bluetooth replies arrive through stored delegates, are raised as
 * events, and reach the UI thread through Invoke before BtDevices and its list view are updated.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace Robo08Test
{
	public partial class IfTabPage : TabPage
	{
		// ----------------------------------------
		// constants

		// Bluetooth constants
		//
		private const int				BT_CNT_MAX			= 8;
		/// <summary>
		/// Sets the size of BtDevices and of the signal arrays. AddBtDevice stops listing devices
		/// once this many are held, and the lookup helpers return this value to mean "not found".
		/// BT_CNT_MAX above is the number of channel indices that AddBtDevice hands out
		/// automatically.
		/// </summary>
		private const int				BT_DEV_MAX			= 20;
		private const int				BT_HOSTNAME_LEN		= 16;
		private const int				BT_MSG_LEN			= 16;
		//
		// constants: Bluetooth connect status
		private const sbyte				BT_STAT_INACTIVE	= 0;
		/// <summary>
		/// Values 0 to 3 are the connection state and sit in the low bits. BT_STAT_LISTEN and
		/// BT_STAT_READ are separate bits ORed on top, so a connected device with an active
		/// listener has status 2 | 8 = 10.
		/// </summary>
		private const sbyte				BT_STAT_CONNECTING	= 1;
		private const sbyte				BT_STAT_CONNECTED	= 2;
		private const sbyte				BT_STAT_DISCONNECTING = 3;
		private const sbyte				BT_STAT_LISTEN		= 8;
		private const sbyte				BT_STAT_READ		= 16;
		//
		private const int				OFFS_BT_CONIDX		= 0;
		private const int				OFFS_BT_STATUS		= 2;
		private const int				OFFS_BT_MSGLEN		= 4;
		private const int				OFFS_BT_MSG			= 6;

		// Motor, OutputsIndex
		private const int				IZ_MOTOR			= 4;
		/// <summary>
		/// Each motor owns IZ_CHANNEL outputs, so motor index m drives outputs 2m and 2m + 1 of
		/// these eight.
		/// </summary>
		private const int				IZ_OUTPUTS			= 8;

		// Motor indices
		private const int				MOTOR_1				= 0;
		private const int				MOTOR_2				= 1;
		private const int				MOTOR_3				= 2;
		private const int				MOTOR_4				= 3;
		private const int				MIN_DUTY			= 0;
		/// <summary>
		/// The motor track bar runs from 0 to 2 * MAX_DUTY, with MAX_DUTY in the middle meaning
		/// zero duty. The sync track bar tops out at MAX_DUTY, and so do the output bars, whose 8
		/// steps are multiplied by 64.
		/// </summary>
		private const int				MAX_DUTY			= 512;
		/// <summary>
		/// SetMotorConfigValues writes this in place of the larger of the two duties when Stop is
		/// checked and Brake is not.
		/// </summary>
		private const int				OVR_DUTY			= 4096;
		/// <summary>
		/// Marks "no motor" in SyncMasterId and SyncSlaveId. It is also passed as the slave index
		/// when Slave is unchecked. MotorSyncStopped ends a run once both ids hold it.
		/// </summary>
		private const int				SYNCSTOP			= 255;

		// Universal Ios, IndexIOs
		private const int				IZ_UNI_IO			= 8;

		// Counter, IndexCounter
		private const int				IZ_COUNTER			= 4;
		/// <summary>
		/// ChangeOutDuty divides an output index by this to find the owning motor, e.g. output 5
		/// belongs to motor index 2.
		/// </summary>
		private const int				IZ_CHANNEL			= 2;

		// Hostname of Controller
		private const int				HOSTNAME_LEN		= 16;		// length of string

		// Message Display
		private const int				DISPL_MSG_LEN_MAX	= 64;		// length of string

		// counter of Bluetooth log messages
		private int						BtLogLfd			= 0;

		// Bluetooth Data
		private Color					ColorConnected		= Color.LimeGreen;
		/// <summary>
		/// ViewBtConnectionStatus picks ColorInactive when the low five status bits are all zero
		/// and ColorConnected when the state part is "connected". Anything else, such as a listener
		/// on an unconnected device, gets ColorActivated.
		/// </summary>
		private Color					ColorActivated		= Color.PaleGoldenrod;
		private Color					ColorInactive		= Color.WhiteSmoke;
		// 
		// Bluetooth device data
		private BtDevice[]				BtDevices			= new BtDevice[BT_DEV_MAX];
		/// <summary>
		/// Counts the filled slots at the front of BtDevices. It also equals the number of list
		/// view rows, because AddBtDevice adds exactly one row per slot and stores the slot in the
		/// row's Tag.
		/// </summary>
		private int						BtDeviceCount		= 0;

		// Motor Tab ---------------------
		//
		private IfRbtnMotorOn []		MotorOn				= new IfRbtnMotorOn[IZ_MOTOR];
		/// <summary>
		/// The Motor and Output radio buttons of a group share one group box, so checking one
		/// unchecks the other.
		/// </summary>
		private IfRbtnPwmOn []			PwmOn				= new IfRbtnPwmOn[IZ_MOTOR];
		private IfGbxOutGroup []		GbxOutGroup			= new IfGbxOutGroup[IZ_MOTOR];
		private IfGbxOutMotor []		GbxOutMotor			= new IfGbxOutMotor[IZ_MOTOR];
		private IfGbxOutPwm []			GbxOutPwm			= new IfGbxOutPwm[IZ_MOTOR];
		//
		private IfTbxDutyMotor []		MotorDuty			= new IfTbxDutyMotor[IZ_MOTOR];
		private IfTrackBarMotor []		MotorTrack			= new IfTrackBarMotor[IZ_MOTOR];
		private IfCbxMotorBrake []		MotorBrake			= new IfCbxMotorBrake[IZ_MOTOR];
		/// <summary>
		/// SetMotorConfigValues reads these boxes when Stop is checked: with Brake checked both
		/// duties become 0, otherwise one side gets OVR_DUTY.
		/// </summary>
		private IfCbxMotorStop []		MotorStop			= new IfCbxMotorStop[IZ_MOTOR];
		private IfBtnTrackSet []		TrackSet			= new IfBtnTrackSet[IZ_MOTOR];
		//
		private IfTrackBarOut []		OutTrack			= new IfTrackBarOut[IZ_OUTPUTS];
		/// <summary>
		/// Indexed by output 0 to 7, two per motor group. The OutTrack values run 0 to 8 and are
		/// multiplied by 64 when sent.
		/// </summary>
		private IfTbxDutyOut []			OutDuty				= new IfTbxDutyOut[IZ_OUTPUTS];

		// Synchronize Motor ---------------------
		//
		private bool					MotorSyncFlag		= false;
		/// <summary>
		/// Motor indices of the running synchronized pair. SyncStart_Click fills them, and
		/// MotorSyncStopped resets each to SYNCSTOP as its motor reports that it stopped. While
		/// MotorSyncFlag above is true, the Motor/PWM tab handlers send nothing.
		/// </summary>
		private int						SyncMasterId		= SYNCSTOP;
		private int						SyncSlaveId			= SYNCSTOP;
		//
		private IfRbtnSync []			MtrM				= new IfRbtnSync[IZ_MOTOR];
		/// <summary>
		/// Master and slave selectors sit in separate group boxes, so each set forms its own radio
		/// group. MtrM_CheckedChanged keeps the slave from being the same motor as the master.
		/// </summary>
		private IfRbtnSync []			MtrS				= new IfRbtnSync[IZ_MOTOR];

		private IfBtnSync				SyncStart;
		private IfBtnSync				SyncStop;
		private IfProgress				PBarSync;
		//
		private IfCbxSlave				SyncSlave;
		/// <summary>
		/// Enabled only while the Slave check box is checked, through SyncSlave_CheckedChanged.
		/// </summary>
		private IfGbxMtrAusw			gbxMtrSlave;

		/// <summary>
		/// With CW checked, the duty goes on the positive side and the direction sent is 0. With
		/// CCW checked, the duty goes on the negative side and the direction is 1.
		/// </summary>
		private IfRbtnSync				DirCW;
		private IfRbtnSync				DirCCW;
		private IfTbxDutySync			DutySync;
		private IfTrackBarSync			SyncTrack;

		// Uinversal I/Os Tab ---------------------
		//
		private IfTbxUni []				UniIo				= new IfTbxUni[IZ_UNI_IO];
		/// <summary>
		/// UniIOMode_Changed turns the selected index into a mode, so the order of the entries in
		/// UniModeItems matters.
		/// </summary>
		private IfCbxMode []			UniModeVal			= new IfCbxMode[IZ_UNI_IO];

		// Counter Data ---------------------
		//
		private IfTbxCntEdge []			CntEdge				= new IfTbxCntEdge[IZ_COUNTER];
		/// <summary>
		/// Counter index k appears as "CIk+1" in the sync tab, where SetCntValue copies the values
		/// of the master and slave rows.
		/// </summary>
		private IfTbxCounter []			CntVal				= new IfTbxCounter[IZ_COUNTER];
		private IfBtnCntReset []		CntReset			= new IfBtnCntReset[IZ_COUNTER];
		private IfCbxCntMode []			CntMode				= new IfCbxCntMode[IZ_COUNTER];
		//
		private IfTbxPulseCnt			PulseCnt;
		/// <summary>
		/// MtrM_CheckedChanged and MtrS_CheckedChanged rename these labels to match the chosen
		/// master and slave counters.
		/// </summary>
		private IfLbSync				CntM;
		private IfLbSync				CntS;
		private IfTbxCntVal				CntValM;
		private IfTbxCntVal				CntValS;
		private IfBtnSync				SyncCntReset;
		//
		private static Object []		UniModeItems		= new Object[5]
		{		" " + "Analog  mV"
			,	" " + "Analog  5 kOhm"
			,	" " + "Digital  mV" 
			,	" " + "Digital  5 kOhm"
			,	" " + "Ultrasonic Sensor"
		};				
		//
		private static Object []		CntModeItems		= new Object[2]
		{		" " + "Normal"
			,	" " + "Inverted"
		};				

		// Message Display ---------------------
		//
		private IfTbxDsplBtn			LeftButton;
		private IfTbxDsplBtn			RightButton;
		//
		private IfBtnDsplMsg			BtnShowMsg;
		/// <summary>
		/// Both message buttons share BtShowMsg_Click and are told apart by Tag: 0 means show, 1
		/// means clear.
		/// </summary>
		private IfBtnDsplMsg			BtnClrMsg;
		private IfTbxDsplMsg			DisplayMsg;

		// IfInfo ---------------------
		//
		private IfTbxHostname			Hostname;
		private IfTbxRdOnly				BtAddress;
		private IfBtnSetInfo			btnSet;
		private IfTbxRdOnly				Hardware;
		private IfTbxRdOnly				RoboDll;
		private IfTbxRdOnly				Firmware;
		private IfTbxRdOnly				SerialNo;
		//
		private uint					ftHandle;
		/// <summary>
		/// ftHandle above stays 0 until SetFtHandle is called. SetMotorValues, SetPwmValues and
		/// SyncTrack_ValueChanged treat 0 as "no connection" and return early.
		/// </summary>
		private int						LocShmId;

		// Bluetooth Management ---------------------
		private IfBtnBtScan				BtScan;
		/// <summary>
		/// Both scan buttons share BtScan_Click. Cancel is enabled only between BtScanStart and
		/// BtScanEnd.
		/// </summary>
		private IfBtnBtScan				BtCancelScan;
		private BtScanBar				PBarBtScan;
		private IfBtnBtAction			BtConAll;
		private IfBtnBtAction			BtDisconAll;
		private IfBtnBtAction			BtClearLog;
		//
		private IfLvBtDevList			LvBtDevice;
		private IfLBxBtLog				BtAppLog;
		//
		private IfNumUpDown				BtTimeoutVal;
		//
		private IfPBarBtSignal []		BtSignal			= new IfPBarBtSignal[BT_DEV_MAX];
		/// <summary>
		/// One signal bar and one label per BtDevices slot, filled by SetBtStatusValue and cleared
		/// by DefBtStatusView.
		/// </summary>
		private IfLbBtSignal []			BtSignalVal			= new IfLbBtSignal[BT_DEV_MAX];

		// Bluetooth Callback functions
		private dlgBtScanReply			dlgBtScan;
		/// <summary>
		/// The delegates handed to BtApp calls are kept in fields so they stay reachable from the
		/// request until the library calls them back.
		/// </summary>
		private dlgBtStatReply			dlgBtConnect;
		private dlgBtStatReply			dlgBtDiscon;
		private dlgBtStatReply			dlgBtSendMsg;
		private dlgBtStatReply			dlgBtListen;
		private dlgBtStatReply			dlgBtNoListen;
		private dlgBtStatReply			dlgBtNoRead;
		private dlgBtMsgReply			dlgBtReadMsg;

		//-------------------------------------
		// Bluetooth 
		//-------------------------------------
		private void SetConIndex(int idx, int chanIdx)
		{
			// Moves channel index chanIdx to device idx. Any device already holding that channel
			// loses it: its status becomes inactive, its chanIdx 0 and its column " - ", so no two
			// rows share a channel. Example: device 0 holds 1 and the user gives 1 to device 3;
			// device 0 is cleared and device 3 gets 1. Reached from BtConIdxForm through
			// btForm_SetConIdx and Invoke.
			int prevIdx;

			Robo08.LogTxt("SetConIndex, idx= " + idx + ", chanIdx= " + chanIdx);

			// GetBtDeviceFromList returns BT_DEV_MAX when no filled slot holds chanIdx, so the
			// clearing step is skipped then.
			if((prevIdx = GetBtDeviceFromList(chanIdx)) != BT_DEV_MAX)
			{
				BtDevices[prevIdx].BtStatus = BT_STAT_INACTIVE;
				BtDevices[prevIdx].chanIdx = 0;
				LvBtDevice.Items[prevIdx].SubItems[0].Text = " - ";
			}
			//
			BtDevices[idx].chanIdx = chanIdx;
			LvBtDevice.Items[idx].SubItems[0].Text = string.Format("{0}", chanIdx);
			LvBtDevice.Refresh();
			LogBtAction( string.Format("INFO: Set chanIdx= {0} to Bluetooth address {1}", 
						 chanIdx, BtDevices[idx].BtAddrStr) );
		}

		private void OpenBtMsgEditor(int idx)
		{
		// Shows the editor modally. Its SendMsgClick event comes back through btedit_SendMsgClick,
		// which passes idx and the text to SendBtMessage.
		BtMsgEditor		editor = new BtMsgEditor(idx);

			editor.SendMsgClick += new SendMsgEventHandler(btedit_SendMsgClick);
			editor.ShowDialog();
		}

		private void SendBtMessage(int idx, string btmsg)
		{
		// Sends the text on the device's channel together with its length. The delivery result
		// arrives later in cbSendBtMsg; a nonzero return here is logged at once as a library
		// error.
		BtDevice		btd = BtDevices[idx];
		uint			errCode;

			errCode = BtApp.SendBtMsg(ftHandle, (uint)btd.chanIdx, (uint)btmsg.Length, 
									  btmsg, dlgBtSendMsg);
			if(errCode == 0)
				LogBtAction( string.Format("({0}) send message: [{1}]", 
						     btd.chanIdx, btmsg) );
			else
				LogFtLibErr(errCode);
		}

		private void ConIdxForm()
		{
		// Reached only from the context menu, whose Opening handler cancels when nothing is
		// selected, so SelectedItems[0] exists. The selection is cleared before the modal form
		// opens.
		ListViewItem	lvis	= LvBtDevice.SelectedItems[0];
		int				chanIdx;
		int				btdevIdx;

			LvBtDevice.SelectedItems.Clear();

			// The index column shows " - " for a device without a channel, which maps to 0. Any
			// other text is parsed as the current channel.
			chanIdx = (lvis.SubItems[0].Text.Contains("-")) ? 0 : Convert.ToInt32(lvis.SubItems[0].Text);
			//
			// Tag holds the device's slot, as in GetSelectedBtDevice; two devices may share a name.
			btdevIdx = Convert.ToInt32(lvis.Tag);
			//
			BtConIdxForm	btform = new BtConIdxForm(btdevIdx, chanIdx);

			btform.SetConIdx += new SetConIdxEventHandler(btForm_SetConIdx);
			btform.ShowDialog();
		}

		private int GetBtDeviceFromList(int chanIdx)
		{
			// Linear search over the filled slots; the first device with this channel wins, and
			// BT_DEV_MAX means none. The callbacks use it to turn a channel reported by the
			// library back into a slot.
			for(int i = 0; i < BtDeviceCount; i++)
			{
				if(BtDevices[i].chanIdx == chanIdx)
					return i;
			}
			return BT_DEV_MAX;
		}

		private int GetBtDeviceFromList(string btname)
		{
			// Same search by device name, using Equals, which is an exact, case-sensitive match;
			// the first match wins.
			for(int i = 0; i < BtDeviceCount; i++)
			{
				if(BtDevices[i].BtName.Equals(btname))
					return i;
			}
			return BT_DEV_MAX;
		}

		private void DoBtConnect(BtDevice btd)
		{
		uint	errCode;

			// A zero return only means the request was accepted. The outcome arrives later through
			// dlgBtConnect, cbConnectBtAddr and cbBtStatus, which queries the status again.
			errCode = BtApp.ConnectBtAddr(ftHandle, (uint)btd.chanIdx, btd.BtAddr, dlgBtConnect);
			if(errCode == 0)
				LogConnect(BT_STAT_CONNECTED, btd);
			else
				LogFtLibErr(errCode);
		}

		private void DoBtDisconnect(BtDevice btd)
		{
		uint	errCode;

			// Logged as "disconnect" once the request is accepted; the result arrives later
			// through dlgBtDiscon and cbDisconBtAddr.
			errCode = BtApp.DisconBtAddr(ftHandle, (uint)btd.chanIdx, dlgBtDiscon);
			if(errCode == 0)
				LogConnect(BT_STAT_DISCONNECTING, btd);
			else
				LogFtLibErr(errCode);
		}

		private void DoBtSendMsg(BtDevice btd)
		{
			// The connection state is the low bits (0x07); the listen and read flags lie above it.
			if((btd.BtStatus & 0x07) != BT_STAT_CONNECTED)
			{
				MessageBox.Show("  Please, open first a Bluetooth connection !  \n\n",
								"Bluetooth - Management - Info",
								MessageBoxButtons.OK,
								MessageBoxIcon.Information);
			}
			else
			{
				// btd.idx is the device's slot, set in AddBtDevice. The editor hands it back
				// together with the text.
				OpenBtMsgEditor(btd.idx);
			}
		}

		private void DoBtReadMsg(BtDevice btd)
		{
		uint	errCode;

			// Registers dlgBtReadMsg for incoming messages on this channel. Each later message or
			// status report arrives in ReadBtMsgData.
			errCode = BtApp.ReadBtMsg(ftHandle, (uint)btd.chanIdx, dlgBtReadMsg);
			if(errCode == 0)
				LogBtAction( string.Format("({0}) Registry of read messages", btd.chanIdx) );
			else
				LogFtLibErr(errCode);
		}

		private void DoBtNoReadMsg(BtDevice btd)
		{
		uint	errCode;

			// Cancels the read registration. The answer comes back as BT_READ_OFF through
			// cbCancelReceiveBt.
			errCode = BtApp.NoReadBtMsg(ftHandle, (uint)btd.chanIdx, dlgBtNoRead);
			if(errCode == 0)
			{
				LogBtAction( string.Format("({0}) Cancel read messages", btd.chanIdx) );
			}
			else
				LogFtLibErr(errCode);
		}

		private void DoBtGetStatus(BtDevice btd)
		{
			// While the transfer area runs, SetActBtStatus would skip its query anyway, so only a
			// note is logged. Otherwise the status is queried, and the logged status is read back
			// from the table.
			if(Robo08.IsTransferAreaActive())
			{
				LogBtAction( string.Format("({0}) STATUS: setting by TransferArea exchange...", btd.chanIdx) );
				return;
			}
			//
			SetActBtStatus(btd.idx, btd.chanIdx);
			//
		sbyte		stat = BtDevices[btd.idx].BtStatus;
		//
			LogBtAction( string.Format("({0}) STATUS: set [{1}], status= {2}", btd.chanIdx, 
									   GetBtDevStatusStr(stat), stat));
		}

		private void DoBtListener(BtDevice btd)
		{
		uint	errCode;

			// Asks the library to listen for this device's address on its channel. The answer
			// arrives as BT_LISTEN_ON through cbListenBtAddr.
			errCode = BtApp.ListenBtAddr(ftHandle, (uint)btd.chanIdx, btd.BtAddr, dlgBtListen);
			if(errCode == 0)
				LogBtAction( string.Format("({0}) Listen to [{1}]", btd.chanIdx, btd.BtAddrStr) );
			else
				LogFtLibErr(errCode);
		}

		private void DoBtNoListen(BtDevice btd)
		{
		uint	errCode;

			// Removes the listener. The answer arrives as BT_LISTEN_OFF through cbCancelBtListen.
			errCode = BtApp.NoListenBtAdr(ftHandle, (uint)btd.chanIdx, dlgBtNoListen);
			if(errCode == 0)
			{
				LogBtAction( string.Format("({0}) Cancel Listen to [{1}]", btd.chanIdx, btd.BtAddrStr) );
			}
			else
				LogFtLibErr(errCode);
		}

		// ---------------------------------------------------------------
		// BtApp Actions
		//
		private BtDevice GetSelectedBtDevice()
		{
		// Tag holds the slot that AddBtDevice gave the row. The selection is cleared, so the next
		// menu use needs a fresh selection.
		ListViewItem	lvis = LvBtDevice.SelectedItems[0];

			LvBtDevice.SelectedItems.Clear();
			return BtDevices[Convert.ToInt32(lvis.Tag)];
		}

		private void DoBtAction(int actionId)
		{
		BtDevice	btd;

			// Devices beyond the first BT_CNT_MAX get channel 0 in AddBtDevice and are refused
			// here until a channel is set through the Channel Index form.
			btd = GetSelectedBtDevice();
			if(btd.chanIdx == 0)
			{
				LogBtAction("ERROR: invalid channel index");
				return;
			}
			//
			switch(actionId)
			{
			case BtAction.BT_CONNECT:		DoBtConnect(btd); 					break;		
			case BtAction.BT_DISCONNECT:	DoBtDisconnect(btd);				break;
			case BtAction.BT_SEND:			DoBtSendMsg(btd);					break;
			case BtAction.BT_READ:			DoBtReadMsg(btd);					break;
			case BtAction.BT_READ_OFF:		DoBtNoReadMsg(btd);					break;
			case BtAction.BT_STATUS:		DoBtGetStatus(btd);					break;
			case BtAction.BT_LISTEN_ON:		DoBtListener(btd);					break;
			case BtAction.BT_LISTEN_OFF:	DoBtNoListen(btd);					break;
			}
		}

		// BtAppMenu
		// 
		private void BtAppMenu_Connect(object sender, EventArgs e)
		{
			// All menu handlers pass their action id through Invoke to DoBtAction. Invoke runs the
			// call on the thread that owns this page and returns after it has finished.
			this.Invoke(new dlgMenuAction(DoBtAction), new Object[] { BtAction.BT_CONNECT });
		}

		private void BtAppMenu_SendMsg(object sender, EventArgs e)
		{
			this.Invoke(new dlgMenuAction(DoBtAction), new Object[] { BtAction.BT_SEND });
		}

		private void BtAppMenu_Disconnect(object sender, EventArgs e)
		{
			this.Invoke(new dlgMenuAction(DoBtAction), new Object[] { BtAction.BT_DISCONNECT });
		}

		private void BtAppMenu_ReadMsg(object sender, EventArgs e)
		{
			this.Invoke(new dlgMenuAction(DoBtAction), new Object[] { BtAction.BT_READ });
		}

		private void BtAppMenu_NoReadMsg(object sender, EventArgs e)
		{
			this.Invoke(new dlgMenuAction(DoBtAction), new Object[] { BtAction.BT_READ_OFF });
		}

		private void BtAppMenu_GetStatus(object sender, EventArgs e)
		{
			this.Invoke(new dlgMenuAction(DoBtAction), new Object[] { BtAction.BT_STATUS });
		}

		private void BtAppMenu_Listener(object sender, EventArgs e)
		{
			this.Invoke(new dlgMenuAction(DoBtAction), new Object[] { BtAction.BT_LISTEN_ON });
		}

		private void BtAppMenu_NoListen(object sender, EventArgs e)
		{
			this.Invoke(new dlgMenuAction(DoBtAction), new Object[] { BtAction.BT_LISTEN_OFF });
		}

		private void BtAppMenu_SetIndex(object sender, EventArgs e)
		{
			this.Invoke(new dlgConIdxForm(ConIdxForm));
		}

		// Bluetooth message values for editing and sending
		// ------------------------------------------------
		private void btedit_SendMsgClick(int idx, string btmsg)
		{
			// Invoke runs SendBtMessage synchronously on the thread that owns this page.
			this.Invoke(new dlgSendBtMsg(SendBtMessage), new Object[] {idx, btmsg});
		}

		// Set Bluetooth channel index form values
		private void btForm_SetConIdx(int idx, int conIdx)
		{
			this.Invoke(new dlgSetConIdx(SetConIndex), new Object[] {idx, conIdx});
		}

		// ---------------------------------------
		// Menu-Right-Click Opening, Enable/Disable
		private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			// Cancelling the menu when no row is selected lets every menu handler read
			// SelectedItems[0] without a check.
			if(LvBtDevice.SelectedItems.Count == 0)
				e.Cancel = true;
		}

		// ---------------------------------------
		// get actuel Bluetooth connections status
		private void SetActBtStatus(int idx, int chanIdx)
		{
		// Builds the status byte from a fresh library query: ConState in the low bits plus the
		// listen and read flags. Example: ConState 2 with IsRead set gives 2 | 16 = 18, shown as
		// "CON,-,READ". The query is skipped while the transfer area runs.
		BtTAStatus	ActStatus;

			if(Robo08.IsTransferAreaActive())
				return;

			ActStatus = new BtTAStatus();
			BtApp.GetActBtStatus(chanIdx, ref ActStatus);

		sbyte bt = BT_STAT_INACTIVE;

			bt |= (sbyte)ActStatus.ConState;
			if(ActStatus.IsListen != 0)
				bt |= BT_STAT_LISTEN;
			if(ActStatus.IsRead != 0)
				bt |= BT_STAT_READ;

			BtDevices[idx].BtStatus = bt;
			ViewBtConnectionStatus(idx);
		}

		// Show actual Connection status
		private void ViewBtConnectionStatus(int idx)
		{
		// Rewrites the Connection column and colours the whole row. Example: status 8 (listening,
		// not connected) gives 8 & 0x1F = 8, which is not zero, and 8 & 0x03 = 0, so the row gets
		// ColorActivated. Status 10 gives 10 & 0x03 = 2, so ColorConnected. The per-subitem
		// colours show because AddBtDevice turns off UseItemStyleForSubItems.
		ListViewItem	lvi = LvBtDevice.Items[idx];

			lvi.SubItems[3].Text = GetBtDevStatusStr(BtDevices[idx].BtStatus);

		Color	backColor = ((BtDevices[idx].BtStatus & 0x1F) == 0) ? ColorInactive :
							((BtDevices[idx].BtStatus & 0x03) == BT_STAT_CONNECTED) ? ColorConnected : ColorActivated;
			//
			for(int i = 0; i < lvi.SubItems.Count; i++)
				lvi.SubItems[i].BackColor = backColor;

			LvBtDevice.Refresh();
		}

		// Convert Bluetooth device status to string
		private string GetBtDevStatusStr(sbyte status)
		{
			// Status 0 gives " - ". Otherwise the result has three comma-separated parts for
			// state, listen and read; e.g. 3 | 8 = 11 gives "<<,LISTEN,-".
			if(status == BT_STAT_INACTIVE)
			{
				return " - ";
			}
			//
			string stCon	= ((status & 0x07) == BT_STAT_CONNECTED) ? "CON" :
							  ((status & 0x07) == BT_STAT_CONNECTING)  ? ">>" :
							  ((status & 0x07) == BT_STAT_DISCONNECTING) ? "<<" : "-";
			string stList	= (status & BT_STAT_LISTEN) != 0 ? "LISTEN"	: "-";
			string stRead	= (status & BT_STAT_READ)	!= 0 ? "READ"	: "-";
			return string.Format("{0},{1},{2}", stCon, stList, stRead);
		}

		// Note in Bluetooth log list
		// --------------------------
		private void LogBtAction(string text)
		{
			// Entries are numbered from BtLogLfd with at least three digits, e.g. the seventh is
			// "007: ...". Setting TopIndex scrolls the newest entry into view.
			BtAppLog.Items.Add( string.Format("{0:d3}: {1} ", ++BtLogLfd, text) );
			BtAppLog.TopIndex = BtAppLog.Items.Count - 1;
		}

		private void LogFtLibErr(uint errCode)
		{
			// Library codes are logged as at least four hex digits, e.g. 26 becomes "001A".
			LogBtAction( string.Format("ERROR: (ftMscLibEx.dll) errCode= {0:X4}", errCode) );
		}

		private void LogConnect(int status, BtDevice btd)
		{
		// Any status other than connected is logged as "disconnect"; BtAllAction passes
		// BT_CONNECT/BT_DISCONNECT, whose values line up with these states.
		string	flag   = (status == BT_STAT_CONNECTED) ? "connect" : "disconnect";

			LogBtAction( string.Format("({0}) {1} to {2} ({3})", 
						 btd.chanIdx, flag, btd.BtName, btd.BtAddrStr) );
		}

		// --------------------------------------------
		// Bluetooth IfTabPage Callback-functions
		// ----------------------------------------------

		// Event declaration for Bluetooth scan result
		public event         ScanResultEventHandler	ScanResultEvt;

		// Event declaration for CB Bluetooth Message handling
		public event         BtMsgStateEventHandler	BtMsgStateEvt;

		// Event declaration for CB Bluetooth Connection (Status) handling
		public event         BtStatusEventHandler	BtStatusEvt;

		// Event entry for Bluetooth scan results
		private void cbScanBtDevice(ref BtScanResult data)
		{
			// The library callbacks only forward to these events. The handlers attached in
			// CreateTabPageBtApp move the data to the UI thread with Invoke.
			ScanResultEvt(data);
		}

		// Event entry for Bluetooth Connection (Status) handling
		private void cbConnectBtAddr(ref BtCBStatus data)
		{
			// The action id passed is the one that GetActionInfoStr turns into log text.
			BtStatusEvt(BtAction.BT_CONNECT, data);
		}

		private void cbDisconBtAddr(ref BtCBStatus data)
		{
			BtStatusEvt(BtAction.BT_DISCONNECT, data);
		}

		private void cbSendBtMsg(ref BtCBStatus data)
		{
			BtStatusEvt(BtAction.BT_SEND, data);
		}

		// Event entry for Bluetooth Message handling
		private void cbReadBtMsg(ref BtMsgStatus data)
		{
			// Message callbacks carry their own structure type. ReadBtMsgData logs each one under
			// the READ action.
			BtMsgStateEvt(data);
		}

		private void cbListenBtAddr(ref BtCBStatus data)
		{
			BtStatusEvt(BtAction.BT_LISTEN_ON, data);
		}

		private void cbCancelBtListen(ref BtCBStatus data)
		{
			BtStatusEvt(BtAction.BT_LISTEN_OFF, data);
		}

		private void cbCancelReceiveBt(ref BtCBStatus data)
		{
			BtStatusEvt(BtAction.BT_READ_OFF, data);
		}

		// Bluetooth 'Scan' event action
		private void IfTabPage_ScanResultEvt(BtScanResult data)
		{
			// Invoke blocks the calling thread until ScanBtDeviceData has run on the thread that
			// owns the page.
			this.Invoke(new dlgBtScanResult(ScanBtDeviceData), new Object[] {data});
		}

		// Bluetooth 'Message' event action
		private void IfTabPage_BtMsgStateEvt(BtMsgStatus data)
		{
			this.Invoke(new dlgBtMsgHandling(ReadBtMsgData), new Object[] {data});
		}

		// Bluetooth 'Status' event action
		private void IfTabPage_BtStatusEvt(int action, BtCBStatus data)
		{
			this.Invoke(new dlgBtStatus(cbBtStatus), new Object[] {action, data});
		}

		// Callback for Bluetooth 'Scan' results
		private void ScanBtDeviceData(BtScanResult bsr)
		{
			// A scan reports SCAN_START, then one SCAN_RESULT per device, then SCAN_END or
			// SCAN_TIMEOUT; both endings re-enable the buttons. SCAN_NOT_POSSIBLE and SCAN_BUSY
			// leave the controls unchanged and are only logged.
			Robo08.LogTxt("CB ReadBtScanList, status= " + bsr.status);

			switch((BtScanStatus)bsr.status)
			{
			case BtScanStatus.SCAN_START:		BtScanStart();
												break;
			case BtScanStatus.SCAN_RESULT:		AddBtDevice(bsr);
												break;
			case BtScanStatus.SCAN_END:			BtScanEnd();
												break;

			case BtScanStatus.SCAN_TIMEOUT:		BtScanEnd();
												break;
			}
			//
			LogScanBtAction(bsr.status);
		}

		// Scan action to start
		private void BtScanStart()
		{
			// A new scan discards the previous list. The rows are removed and all BT_DEV_MAX slots
			// get a fresh BtDevice, replacing the earlier channels and statuses. Connect all and
			// Disconnect all stay disabled until the scan ends.
			LvBtDevice.Items.Clear();
			//
			BtDeviceCount   = 0;
			for(int i = 0; i < BT_DEV_MAX; i++)
				BtDevices[i] = new BtDevice();
			//
			BtConAll.Enabled		= false;
			BtDisconAll.Enabled		= false;
			//
			BtCancelScan.Enabled	= true;
			PBarBtScan.Visible		= true;
			PBarBtScan.Style		= ProgressBarStyle.Marquee;
		}

		// Scan action to end
		private void BtScanEnd()
		{
			// BtScanAction also calls this directly on cancel, without waiting for a callback.
			BtConAll.Enabled		= true;
			BtDisconAll.Enabled		= true;
			//
			BtCancelScan.Enabled	= false;
			PBarBtScan.Visible		= false;
			PBarBtScan.Style		= ProgressBarStyle.Blocks;
		}

		// Scan action to add Bluetooth device 
		private void AddBtDevice(BtScanResult bsr)
		{
			// Adds one scanned device to the next free slot and a matching list row. Addresses
			// already present are ignored, compared as formatted strings. The first BT_CNT_MAX
			// devices get channels 1 to 8 in order of discovery; e.g. the ninth device (slot 8)
			// gets 0, shown as "0", and needs a channel before use.
			Robo08.LogTxt(string.Format("AddBtDevice, BtName= {0}", bsr.BtName));
		//
		string	btAddStr  = GetBtAddrStr(bsr.BtAddr, 0);

			// BtDevices holds BT_DEV_MAX devices; any found beyond them are not listed.
			if(ExistBtAddress(btAddStr) || BtDeviceCount >= BT_DEV_MAX)
			{
				return;
			}

		string	btname = bsr.BtName;
		//
			BtDevices[BtDeviceCount].idx		= BtDeviceCount;

			BtDevices[BtDeviceCount].BtStatus	= BT_STAT_INACTIVE;
			// Channel 0 means none: DoBtAction refuses such a device, and BtAllAction and
			// SetBtStatusValue skip it.
			BtDevices[BtDeviceCount].chanIdx	= (BtDeviceCount < BT_CNT_MAX) ? (BtDeviceCount+1) : 0;

			BtDevices[BtDeviceCount].BtName		= btname;
			BtDevices[BtDeviceCount].BtAddrStr	= btAddStr;
			//
			BtDevices[BtDeviceCount].BtAddr		= new byte[6];
			Array.Copy(bsr.BtAddr, 0, BtDevices[BtDeviceCount].BtAddr, 0, 6);
			//
			ListViewItem item = new ListViewItem(new string[] { 
						   string.Format("{0}", BtDevices[BtDeviceCount].chanIdx),
				           btAddStr,
						   btname,
						   " - "
						});
			// ViewBtConnectionStatus needs this to colour subitems one by one; while the item
			// style is used for subitems, a subitem's BackColor is ignored.
			item.UseItemStyleForSubItems = false;
			// Tag = slot ties the row to BtDevices. GetSelectedBtDevice and ConIdxForm read it
			// back.
			item.Tag = BtDeviceCount;
			LvBtDevice.Items.Add(item);

			BtDeviceCount++;
			LogBtAction("Add Bluetooth device, Addr: " + btAddStr);
		}

		private bool ExistBtAddress(string newBtAddr)
		{
			// Compares formatted address strings such as "01:02:03:04:05:AB", looking only at the
			// filled slots.
			for(int i = 0; i < BtDeviceCount; i++)
			if(BtDevices[i].BtAddrStr.Equals(newBtAddr))
			{
				Robo08.LogTxt("Info: Bluetooth address '"+ newBtAddr +"' already registered !");
				return true;
			}
			return false;
		}

		// Show result of Bluetooth status handling
		private void cbBtStatus(int action, BtCBStatus cbdata)
		{
		// Callbacks for a channel that no device holds are dropped. Otherwise the outcome is
		// logged with the action name, and the row is refreshed by a fresh status query.
		int	chanIdx = cbdata.chanIdx;
		int idx;

			if((idx = GetBtDeviceFromList(chanIdx)) == BT_DEV_MAX)
				return;

			string stat = GetBtConStatusStr(cbdata.status);
			LogBtAction(string.Format("({0}) {1}: {2} (status= {3})",
									  chanIdx, GetActionInfoStr(action), stat, cbdata.status));
			SetActBtStatus(idx, chanIdx);		// get actual status ...

			return;
		}

		// enumeration of Bluetooth read messages
		private void ReadBtMsgData(BtMsgStatus cbdata)
		{
		// Every read callback is logged. Only BT_MSG_INDICATION carries text, which is logged as a
		// second entry before the status refresh.
		int	chanIdx = cbdata.chanIdx;
		int idx;

			if((idx = GetBtDeviceFromList(chanIdx)) == BT_DEV_MAX)
				return;

			int	status = cbdata.status;

			LogBtAction(string.Format("({0}) {1}: {2} (status= {3})",
									chanIdx, GetActionInfoStr(BtAction.BT_READ),
									GetBtConStatusStr(status), status));

			// message received
			if(status == (int)BtConStatus.BT_MSG_INDICATION)
			{
			string	rMsg = GetMsgFromCBData(cbdata);

				LogBtAction(string.Format("({0}) {1}: Message: [{2}]", chanIdx, GetActionInfoStr(BtAction.BT_READ), rMsg));
			}
			//
			SetActBtStatus(idx, chanIdx);		// get actual status ...
		}

		// Get received message from callback structure
		private string GetMsgFromCBData(BtMsgStatus cbdata)
		{
			// Takes the first msglen characters of the msg array; the rest of the buffer is
			// ignored.
			return new string(cbdata.msg, 0, cbdata.msglen);
		}

		// Bluetooth Address to Hex-String
		// -------------------------------
		private string GetBtAddrStr(byte[] data, int offs)
		{
		// Formats six bytes starting at offs as upper-case hex pairs, e.g. {1, 2, 3, 4, 5, 171}
		// gives "01:02:03:04:05:AB". The array must hold at least offs + 6 bytes.
		string	fmt = "{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}";

			return string.Format(fmt, data[offs + 0], data[offs + 1], data[offs + 2],
										data[offs + 3], data[offs + 4], data[offs + 5]);
		}

		// Info box
		// --------
		private void ShowBtInfoBox(MessageBoxIcon msgtyp, string text)
		{
			// Pads the text with two spaces on each side and shows it modally with the given icon.
			MessageBox.Show("  " + text + "  ", " - Info - ", MessageBoxButtons.OK, msgtyp);
		}

		// divers
		// ------
		private string GetBtConStatusStr(int status)
		{
			// Codes not listed fall through to a text that shows the raw value.
			switch((BtConStatus)status)
			{
			case BtConStatus.BT_SUCCESS:			return ("Successful");
			case BtConStatus.BT_CON_EXIST:			return ("WARNING: already connected");
			case BtConStatus.BT_CON_SETUP:			return ("INFO: connecting already in process");

			case BtConStatus.BT_SWITCHED_OFF:		return ("ERROR: Bluetooth is switched off");
			case BtConStatus.BT_ALL_CHAN_BUSY:		return ("ERROR: no more free Bluetooth channels");
			case BtConStatus.BT_NOT_ROBOTX:			return ("ERROR: unknown Bluetooth device");
			case BtConStatus.BT_CON_TIMEOUT:		return ("ERROR: no BT device with such address found");
			case BtConStatus.BT_CON_INVALID:		return ("ERROR: connection does not exist");
			case BtConStatus.BT_CON_RELEASE:		return ("INFO: disconnecting already in process");

			case BtConStatus.BT_LISTEN_ACTIVE:		return ("WARNING: listener already installed");
			case BtConStatus.BT_RECEIVE_ACTIVE:		return ("WARNING: receive listener already installed");

			case BtConStatus.BT_CON_INDICATION:		return ("INFO: 'CONNECT' indication");
			case BtConStatus.BT_DISCON_INDICATION:	return ("INFO: 'DISCONNECT' indication");
			case BtConStatus.BT_MSG_INDICATION:		return ("INFO: 'MESSAGE' indication");

			case BtConStatus.BT_CHANNEL_BUSY:		return ("ERROR: channel is busy");
			case BtConStatus.BT_BTADDR_BUSY:		return ("ERROR: Bluetooth address is busy");
			case BtConStatus.BT_NO_LISTEN_ACTIVE:	return ("WARNING: no listener installed on remote end");
			}
			return (string.Format("Invalid status returned (={0})...", status));
		}

		private string GetActionInfoStr(int action)
		{
			// BT_STATUS has no case here and would give an empty string. None of the callbacks in
			// this class pass it.
			switch(action)
			{
			case BtAction.BT_CONNECT:		return "CONNECT";
			case BtAction.BT_DISCONNECT:	return "DISCONNECT";
			case BtAction.BT_SEND:			return "SEND Message";
			case BtAction.BT_READ:			return "READ Listener";
			case BtAction.BT_LISTEN_ON:		return "LISTEN";
			case BtAction.BT_LISTEN_OFF:	return "CANCEL Listen";
			case BtAction.BT_READ_OFF:		return "CANCEL Read";
			}
			return "";
		}

		// log scan action
		private void LogScanBtAction(int action)
		{
		string text;

			switch((BtScanStatus)action)
			{
			// SCAN_RESULT (device found) has no entry here, so it falls to default and logs nothing;
			// AddBtDevice logs per device.
			case BtScanStatus.SCAN_START:		text = "Started scanning Bluetooth devices";
												break;
			case BtScanStatus.SCAN_END:			text = "Finished scanning Bluetooth devices";
												break;
			case BtScanStatus.SCAN_NOT_POSSIBLE:	text = "ERROR: Scanning Bluetooth devices not possible";
												break;
			case BtScanStatus.SCAN_BUSY:		text = "WARNING: Scanning Bluetooth devices is already busy";
												break;
			case BtScanStatus.SCAN_TIMEOUT:		text = "ERROR: Timeout by scanning Bluetooth devices";
												break;

			default:							return;
			}
			LogBtAction(text);
		}

		// -------------------------------------------------
		// Motor Control Process
		// ---------------------
		public void SetActIFConfig()
		{
		// Pushes each motor group's current UI settings to the controller named by this page's
		// Tag. During a synchronized run nothing is sent, because SetMotorOnOff returns early.
		int		ShmId = Convert.ToInt32(Tag);

			for(int i = MOTOR_1; i <= MOTOR_4; i++)
			{
				SetMotorOnOff(ShmId, i);
			}
		}

		public void SetDefIFConfig()
		{
		// Zeroes both duties of all four motors directly through Robo08, without checking
		// MotorSyncFlag. It then clears the sync state in the UI with StopMotorEx.
		int		ShmId = Convert.ToInt32(Tag);

			for(int i = MOTOR_1; i <= MOTOR_4; i++)
				Robo08.SetMotorValues(ftHandle, ShmId, i, 0, 0);

			StopMotorEx();
		}

		// send actual Motor/Pwm to RoboTX Controller
		private void SetMotorConfigValues(int shmId, int idx)
		{
		// Starts from the track bar split into positive and negative duty, then lets Stop override
		// it. Example: track value 300 gives 0/212, so Stop without Brake sends 0/OVR_DUTY. At the
		// centre both duties are 0, and the tie gives OVR_DUTY to the negative side.
		int		dutyP = 0;
		int		dutyM = 0;

			GetMotorDuty(idx, ref dutyP, ref dutyM);

			// case stop check box activated
			//
			if(MotorStop[idx].Checked)
			{
				if(MotorBrake[idx].Checked)
				{
					// case brake mode (both outputs off)
					//
					dutyP = 0;
					dutyM = 0;
				}
				else
				{
					// case stop mode (both outputs active)
					//
					if(dutyP > dutyM)
					{
						dutyP = OVR_DUTY;
					}
					else
					{
						dutyM = OVR_DUTY;
					}
				}
			}
			// Nothing is sent during a synchronized run, but the Stop handling above still runs.
			if(!MotorSyncFlag)
				Robo08.SetMotorValues(ftHandle, shmId, idx, dutyP, dutyM);
		}

		// Set all PWM Duty
		private void SetPwmConfigValues(int shmId, int idx)
		{
		// Motor idx owns outputs 2 * idx and 2 * idx + 1; e.g. motor index 1 drives outputs 2 and
		// 3, labelled O3 and O4. The output bars run from 0 to 8, so value 5 sends 320 and 8 sends
		// 512.
		int		idxOut = idx * 2;

			// setze oberen PWM-Kanal
			Robo08.SetOutputValues(ftHandle, shmId, idxOut, 
					OutTrack[idxOut].Value * 64);

			idxOut++;

			// setze unteren PWM-Kanal
			Robo08.SetOutputValues(ftHandle, shmId, idxOut, 
					OutTrack[idxOut].Value * 64);
		}

		// Check 'Motor On' to activate Motor, Setze aktives Motor-Config
		// --------------------------------------------------------------
		private void SetMotorOnOff(int shmId, int idx)
		{
			// Sends the mode first, then the matching values: motor duties in Motor mode, or both
			// output duties in Output mode. It runs for both the checked and the unchecked
			// transition, because CheckedChanged fires on each change.
			if(MotorSyncFlag)
				return;

			Robo08.SetMotorConfig(ftHandle, shmId, idx, MotorOn[idx].Checked);

			if(MotorOn[idx].Checked)
			{
				// set Motor Duty for Brake or Stop
				SetMotorConfigValues(shmId, idx);
			}
			else
			{
				// set both PWM Duties
				SetPwmConfigValues(shmId, idx);
			}
		}

		// get Duty values with PWM-max-value of 512 
		private void GetMotorDuty(int idx, ref int duty_p, ref int duty_m)
		{
		// Splits the 0..1024 track bar around MAX_DUTY. Below 512 the motor runs on the negative
		// side with 512 - value; at or above 512 it runs on the positive side with value - 512.
		// Example: 300 gives duty_m 212, 700 gives duty_p 188, and 512 gives 0 on both sides.
		int 		duty = MotorTrack[idx].Value;

			if(duty < MAX_DUTY)
			{
				duty_m = MAX_DUTY - duty;
				duty_p = 0;
			}
			else
			{
				duty_p = duty - MAX_DUTY;
				duty_m = 0;
			}
		}

		// Set actual Motor Configuration to Motor: Negative/Positive Duty
		// ----------------------------------------
		private void SetMotorValues(int shmId, int idxMotor)
		{
			// Sends the plain track duties without applying Stop. That is why ChangeMotorDuty
			// calls it only while Stop is clear.
			if(ftHandle == 0)		// no connection
				return;
			if(idxMotor < MOTOR_1 || idxMotor > MOTOR_4)
				return;

		int		duty_p = 0;
		int		duty_m = 0;

			GetMotorDuty(idxMotor, ref duty_p, ref duty_m);
			if(MotorSyncFlag)
				return;
			Robo08.SetMotorValues(ftHandle, shmId, idxMotor, duty_p, duty_m);
		}

		// Set actual PWM Configuration to Output: Duty
		// --------------------------------------------
		private void SetPwmValues(int shmId, int idxOut)
		{
			// Sends one output's bar value times 64. It is skipped without a handle or during a
			// synchronized run.
			if(ftHandle == 0)		// no connection
				return;
			if(idxOut < 0 || idxOut > IZ_OUTPUTS)
				return;
			if(MotorSyncFlag)
				return;
			Robo08.SetOutputValues(ftHandle, shmId, idxOut, OutTrack[idxOut].Value * 64);
		}

		// IO-Control-Events, Changed Motor-Duty -> Set Controller Outputs
		// ---------------------------------------------------------------
		private void ChangeMotorDuty(object sender, EventArgs e)
		{
		// The Tag encodes shmId * 10 + motor, e.g. 12 is controller 1, motor 2. The duty text
		// always follows the bar, but a command is sent only in Motor mode with Stop clear.
		int		trkIdx		= Convert.ToInt32((sender as TrackBar).Tag);
		int		idxShm		= trkIdx / 10;
		int		idxMotor	= trkIdx % 10;
		int		defValue	= (sender as TrackBar).Value;

			ShowMotorDuty(idxMotor, defValue);

			if(!MotorOn[idxMotor].Checked)
				return;
			if(MotorStop[idxMotor].Checked)
				return;
			SetMotorValues(idxShm, idxMotor);
		}

		// Calculate dual Motor Duty and Display Text
		private void ShowMotorDuty(int idx, int duty)
		{
			// Shows only the magnitude, using the same split as GetMotorDuty: 300 shows 212 and
			// 700 shows 188.
			if(duty < MAX_DUTY)
				duty = MAX_DUTY - duty;
			else
				duty -= MAX_DUTY;
			MotorDuty[idx].Text = Convert.ToString(duty);
		}

		private void ChangeOutDuty(object sender, EventArgs e)
		{
		int		trkIdx  = Convert.ToInt32((sender as TrackBar).Tag);
		int		idxShm	= trkIdx / 10;
		int		idxOut  = trkIdx % 10;
		int		defValue= (sender as TrackBar).Value;
		// While the group is in Motor mode, the output bars only update their text; nothing is
		// sent.
		int		idxMotor= idxOut / IZ_CHANNEL;


			OutDuty[idxOut].Text = Convert.ToString(defValue);

			if(MotorOn[idxMotor].Checked)
				return;
			SetPwmValues(idxShm, idxOut);
		}

		// Changed dual Motor Stop -> Set Controller Outputs
		// -------------------------------------------------
		private void ChangeMotorStop(object sender, EventArgs e)
		{
		// Sends the motor values again both when Stop is checked and when it is cleared. Clearing
		// it falls back to the bar duty in SetMotorConfigValues.
		int		stopIdx 	= Convert.ToInt32((sender as CheckBox).Tag);
		int		idxShm		= stopIdx / 10;
		int		idxMotor	= stopIdx % 10;

			if(!MotorOn[idxMotor].Checked)
				return;
			//
			SetMotorConfigValues(idxShm, idxMotor);
		}

		// Changed single Motor/Output Control of a Motor -> Set Controller Outputs
		// ------------------------------------------------------------------------
		private void ChangeMotorOn(object sender, EventArgs e)
		{
		// Only the Motor radio button has this handler. Checking Output unchecks Motor in the same
		// group box, which fires it as well.
		int		onIdx		= Convert.ToInt32((sender as RadioButton).Tag);
		int		idxShm		= onIdx / 10;
		int		idxMotor	= onIdx % 10;

			SetMotorOnOff(idxShm, idxMotor);
		}

		// set 'Null' Track value, click Track-Button-Label
		//
		private void SetTrackToNull(Object sender, EventArgs e)
		{
		// Centring the bar at MAX_DUTY means zero duty. The ValueChanged event this raises sends
		// that duty through ChangeMotorDuty when the group is in Motor mode with Stop clear. The
		// text is also set to "0" directly, and focus moves to the bar.
		int 	trkbIdx 	= Convert.ToInt32((sender as Button).Tag);
		int 	idxMotor 	= trkbIdx % 10;

			MotorTrack[idxMotor].Value = MAX_DUTY;
			MotorDuty[idxMotor].Text = "0";
			MotorTrack[idxMotor].Focus();
		}

		// Create Synchronize Mode TabPage
		// -------------------------------
		private IfSyncTabPage CreateTabPageMSync(int shmId)
		{
		// Builds the synchronized motor tab: master and slave selectors, direction, duty bar,
		// pulse distance with two counter readouts, and start/stop buttons. The controls are
		// stored in fields that the sync handlers read.
		IfSyncTabPage		ltp = new IfSyncTabPage("Motor Control");

			ltp.Tag = shmId;
		IfGbxMtrCtrl		gbxSync = new IfGbxMtrCtrl();
		IfGbxMtrSync		gbxMasSla = new IfGbxMtrSync(30, 25, 323, 90, "Motor");
		//
		IfGbxMtrAusw		gbxMtrMaster = new IfGbxMtrAusw(80, 15);
		int			i, x;
		//
			for(i = 0, x = 0; i < IZ_MOTOR; i++)
			{
				// Tag i is the motor index that MtrM_CheckedChanged reads; the buttons are 55
				// pixels apart.
				MtrM[i] = new IfRbtnSync(i, 14+x, 10, string.Format("M{0}", i+1), false);
				MtrM[i].CheckedChanged += new EventHandler(MtrM_CheckedChanged);
				x += 55;
				gbxMtrMaster.Controls.Add(MtrM[i]);
			}

			SyncSlave = new IfCbxSlave();
			SyncSlave.CheckedChanged += new EventHandler(SyncSlave_CheckedChanged);
			//
			gbxMtrSlave = new IfGbxMtrAusw(80, 45);
			for(i = 0, x = 0; i < IZ_MOTOR; i++)
			{
				MtrS[i] = new IfRbtnSync(i, 14 + x, 10, string.Format("M{0}", i+1), false);
				MtrS[i].CheckedChanged += new EventHandler(MtrS_CheckedChanged);
				x += 55;
				gbxMtrSlave.Controls.Add(MtrS[i]);
			}			
			//
			gbxMasSla.Controls.Add(gbxMtrMaster);
			gbxMasSla.Controls.Add(SyncSlave);
			gbxMasSla.Controls.Add(gbxMtrSlave);
			//
			gbxSync.Controls.Add(gbxMasSla);

			//
			//
			// Synchronize Duty
		IfGbxDutySync		gbxDuty = new IfGbxDutySync(30, 125);

			// DirCW and DirCCW share gbxDuty, so checking one unchecks the other.
			DirCW = new IfRbtnSync(30, 204, 24, "CW", true);
			DirCCW = new IfRbtnSync(31, 259, 24, "CCW", true);
			DutySync = new IfTbxDutySync(20, 20);
			DutySync.Validated += new EventHandler(DutySync_Validated);
			// The bar's Tag is shmId, which SyncTrack_ValueChanged reads back.
			SyncTrack  = new IfTrackBarSync(shmId);
			SyncTrack.ValueChanged += new EventHandler(SyncTrack_ValueChanged);
			//
			gbxDuty.Controls.Add(DirCW);
			gbxDuty.Controls.Add(DirCCW);
			gbxDuty.Controls.Add(DutySync);
			gbxDuty.Controls.Add(SyncTrack);
			//
			gbxSync.Controls.Add(gbxDuty);

			//
			// Pulse Counter
		IfGbxPulseSync		gbxPulse = new IfGbxPulseSync(30, 235);

			PulseCnt = new IfTbxPulseCnt();
			CntM     = new IfLbSync(46, 61, "CI1 :");
			CntS     = new IfLbSync(147, 61, "CI2 :");
			CntValM  = new IfTbxCntVal(81, 58);
			CntValS  = new IfTbxCntVal(181, 58);
			SyncCntReset = new IfBtnSync(shmId, 260, 57, 50, 23, "Reset");
			SyncCntReset.Click += new EventHandler(SyncCntReset_Click);
			//
			gbxPulse.Controls.Add(PulseCnt);
			gbxPulse.Controls.Add(CntM);
			gbxPulse.Controls.Add(CntS);
			gbxPulse.Controls.Add(CntValM);
			gbxPulse.Controls.Add(CntValS);
			gbxPulse.Controls.Add(SyncCntReset);
			//
			gbxSync.Controls.Add(gbxPulse);
			
			//
			// Buttons combined function
			SyncStart = new IfBtnSync(shmId, 30, 385, 150, 23, "Start Motor Control");
			SyncStart.Click += new EventHandler(SyncStart_Click);
			SyncStop = new IfBtnSync(shmId, 203,385, 150, 23, "Stop");
			SyncStop.Click += new EventHandler(SyncStop_Click);
			//
			gbxSync.Controls.Add(SyncStart);
			gbxSync.Controls.Add(SyncStop);

			PBarSync = new IfProgress();
			gbxSync.Controls.Add(PBarSync);
			//

			ltp.Controls.Add(gbxSync);

			// These defaults are set last because the CheckedChanged handlers write CntM and CntS,
			// which must already exist. Checking M1 as master disables slave M1, and checking
			// slave M2 renames CntS to "CI2 :".
			MtrM[MOTOR_1].Checked  = true;
			MtrS[MOTOR_2].Checked  = true;
			DirCW.Checked          = true;
			SyncSlave.Checked      = true;
		//
			return ltp;
		}

		private void StopMotorEx()
		{
			// Resets only the UI and the flag. It sends no stop command and leaves SyncMasterId
			// and SyncSlaveId as they are.
			PBarSync.Visible = false;
			PBarSync.Style = ProgressBarStyle.Blocks;
			MotorSyncFlag = false;
		}

		private int GetMotorMasterIdx()
		{
			// Returns the first checked master, or MOTOR_1 if none is checked.
			for(int i = MOTOR_1; i <= MOTOR_4; i++)
				if(MtrM[i].Checked)
					return i;
			return MOTOR_1;
		}

		private int GetMotorSlaveIdx()
		{
			// Returns the first checked slave, or MOTOR_2 if none is checked. It ignores the Slave
			// check box.
			for(int i = MOTOR_1; i <= MOTOR_4; i++)
				if(MtrS[i].Checked)
					return i;
			return MOTOR_2;
		}

		public void MotorSyncStopped(int shmId, int motorIdx)
		{
			// Clears whichever id matches motorIdx; the run ends once both ids are SYNCSTOP.
			// Example: master 0 and slave 1. A report for 0 keeps the run going; a later report
			// for 1 hides the bar, sends StopAllMotorExCmd and clears the flag. With Slave
			// unchecked, the slave id starts as SYNCSTOP, so the master's report alone ends the
			// run.
			if(motorIdx == SyncMasterId)
				SyncMasterId = SYNCSTOP;
			if(motorIdx == SyncSlaveId)
				SyncSlaveId = SYNCSTOP;

			if(SyncMasterId == SYNCSTOP && SyncSlaveId == SYNCSTOP)
			{
				PBarSync.Visible = false;
				PBarSync.Style = ProgressBarStyle.Blocks;
				Robo08.StopAllMotorExCmd(ftHandle, shmId);
				//
				MotorSyncFlag = false;
			}
		}

		// ---------------------------------------------------------------------------
		private void SyncTrack_ValueChanged(object sender, EventArgs e)
		{
		// The text follows the bar at all times. During a run the new duty goes to the master
		// only: on the positive side for CW and on the negative side for CCW, e.g. 200 with CCW
		// sends 0/200.
		int		value	= (sender as TrackBar).Value;

			DutySync.Text = Convert.ToString(value);
			if(!MotorSyncFlag)
				return;
			if(ftHandle == 0)		// no connection
				return;

			int		shmId = Convert.ToInt32((sender as TrackBar).Tag);
			int		masterIdx = GetMotorMasterIdx();
			//
			int		duty_p = DirCW.Checked ? value : 0;
			int		duty_m = DirCW.Checked ? 0 : value;
			//
			Robo08.SetMotorValues(ftHandle, shmId, masterIdx, duty_p, duty_m);
		}

		private void MtrM_CheckedChanged(object sender, EventArgs e)
		{
		// An unchecked master button re-enables its slave button. The new master's slave button is
		// disabled, and if it was the slave, the slave moves to the next motor, wrapping from M4
		// to M1. Example: slave is M3 and the master is set to M3, so the slave becomes M4.
		int		idx = Convert.ToInt32((sender as RadioButton).Tag);

			if((sender as RadioButton).Checked == false)
			{
				MtrS[idx].Enabled = true;
				return;
			}

			if(MtrS[idx].Checked)
			{
			int		newSlave = (idx == MOTOR_4) ? MOTOR_1 : idx+1;

				MtrS[newSlave].Checked = true;
			}
			//
			MtrS[idx].Enabled = false;
			CntM.Text = string.Format("CI{0} :", idx+1);
		}

		private void MtrS_CheckedChanged(object sender, EventArgs e)
		{
		// When a slave button becomes checked, the second counter label follows it, e.g. slave M3
		// shows "CI3 :".
		int		idx = Convert.ToInt32((sender as RadioButton).Tag);

			if((sender as RadioButton).Checked == false)
			{
				MtrS[idx].Enabled = true;
				return;
			}
			CntS.Text = string.Format("CI{0} :", idx+1);
		}

		// --------------------------------------
		// Click Start/Stop for Direct Motor Test
		// Start synchronized Motor
		private void SyncStart_Click(object sender, EventArgs e)
		{
		uint	errCode = Robo08.IsTransferActiv(ftHandle);

			// A run cannot start while the transfer area is not running.
			if(errCode == (uint)FTERR.FTLIB_ERR_THREAD_NOT_RUNNING)
			{
				MessageBox.Show("   TransferArea not running...  \n\n", " ROBO-TX Test - Info - ",
								MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

		// Duty and distance are parsed with Convert.ToInt32, which throws FormatException for text
		// that is not a whole number. The slave uses the master's direction: 0 for CW, 1 for CCW.
		// The flag and ids are set before the command is sent.
		int		shmId		= Convert.ToInt32((sender as Button).Tag);
		int		masterIdx	= GetMotorMasterIdx();
		int		duty		= Convert.ToInt32(DutySync.Text);
		int		slaveIdx	= SyncSlave.Checked ? GetMotorSlaveIdx() : SYNCSTOP;
		int		dist		= Convert.ToInt32(PulseCnt.Text);
		int		dir			= DirCW.Checked ? 0 : 1;
		//
			MotorSyncFlag = true;
			SyncMasterId = masterIdx;
			SyncSlaveId = slaveIdx;
			Robo08.StartMotorExCmd(ftHandle, shmId, masterIdx, duty, dir, slaveIdx, dir, dist);
			//
			PBarSync.Visible = true;
			PBarSync.Style = ProgressBarStyle.Marquee;
		}

		// Stop all synchronized Motor
		private void SyncStop_Click(object sender, EventArgs e)
		{
		// Sends StopAllMotorExCmd for this controller, then resets the ids, the flag and the
		// progress bar without waiting for MotorSyncStopped.
		int		shmId = Convert.ToInt32((sender as Button).Tag);

			Robo08.StopAllMotorExCmd(ftHandle, shmId);
			SyncMasterId = SYNCSTOP;
			SyncSlaveId = SYNCSTOP;
			MotorSyncFlag = false;

			PBarSync.Visible = false;
			PBarSync.Style = ProgressBarStyle.Blocks;
		}

		// User changed TextBox Duty Synchronize value = -> set tbxSyncDuty = trackBar.Value 
		private void DutySync_Validated(object sender, EventArgs e)
		{
			// Copies the typed duty to the bar, which raises SyncTrack_ValueChanged. TrackBar
			// rejects values outside 0 to MAX_DUTY with ArgumentOutOfRangeException, and
			// Convert.ToInt32 rejects text that is not a number.
			SyncTrack.Value = Convert.ToInt32(DutySync.Text);
		}

		private void SyncCntReset_Click(object sender, EventArgs e)
		{
		// Resets the counters at the master's and the slave's indices, using the selected slave
		// even when Slave is unchecked.
		int		shmId = Convert.ToInt32((sender as Button).Tag);
		int		masterIdx = GetMotorMasterIdx();
		int		slaveIdx  = GetMotorSlaveIdx();

			Robo08.StartCntReset(ftHandle, shmId, masterIdx);
			Robo08.StartCntReset(ftHandle, shmId, slaveIdx);
		}

		private void SyncSlave_CheckedChanged(object sender, EventArgs e)
		{
			gbxMtrSlave.Enabled = (sender as CheckBox).Checked;
		}

		// enumeration helper by set actual value of Universal Io 's
		//
		public void SetUniValue(int idx, string text)
		{
			// idx is the input index 0 to 7, matching the IN 1 to IN 8 rows.
			UniIo[idx].Text = text;
		}

		// enumeration helper by set all counter display-values
		//
		public void SetCntValue(int idx, string sEdge, string sValue)
		{
			// After row idx is updated, both sync readouts are refreshed from the rows of the
			// current master and slave, so a selection change shows up on the next update.
			CntEdge[idx].Text = sEdge;
			CntVal[idx].Text  = sValue;
			CntValM.Text = CntVal[GetMotorMasterIdx()].Text;
			CntValS.Text = CntVal[GetMotorSlaveIdx()].Text;
		}

		// enumeration helper by set all counter display-values
		//
		public void SetDsplButtonValues(string left, string right)
		{
			LeftButton.Text	= left;
			RightButton.Text = right;
		}

		// enumeration helper by set Controller Hostname
		//
		public void SetHostname(string name)
		{
			// The hostname box is editable, so this overwrites any edit that has not been sent.
			Hostname.Text = name;
		}

		// enumeration helper by set Bluetooth Controller Address
		//
		public void SetBtAddress(string adr)
		{
			BtAddress.Text = adr;
		}

		// enumeration helper by set Firmware Version
		//
		public void SetFirmwareVer(string ver)
		{
			Firmware.Text = ver;
		}

		// enumeration helper by set Hardware Version
		//
		public void SetHardwareVer(string ver)
		{
			Hardware.Text = ver;
		}

		// enumeration helper by set Controller Serial Number
		//
		public void SetSerialNo(string sernum)
		{
			SerialNo.Text = sernum;
		}

		// enumeration helper by set RoboTX DLL Version
		//
		public void SetRoboDllVer(string ver)
		{
			RoboDll.Text = ver;
		}


		// -------------------------------------------------
		// IO-Control-Events
		// -----------------
		private void CntReset_Click(object sender, EventArgs e)
		{
		// The counter comes from the button's Tag modulo 10, and the controller from this page's
		// Tag.
		int		resIdx	= Convert.ToInt32((sender as Button).Tag);
		int		shmId	= Convert.ToInt32(Tag);
		int		idxCnt	= resIdx % 10;

			Robo08.StartCntReset(ftHandle, shmId, idxCnt);
		}

		// Hostname Control-Events
		// 
		private void SetHostname_Click(object sender, EventArgs e)
		{
		// Refused with a warning while the transfer area thread is not running. An empty box is
		// filled with a default name before sending, so the box shows what was sent.
		uint	errCode = Robo08.IsTransferActiv(ftHandle);

			if(errCode == (uint)FTERR.FTLIB_ERR_THREAD_NOT_RUNNING)
			{
				MessageBox.Show("   Warning:\n\n   TransferArea is not running !\n\n",
								"Info:",
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
				return;
			}

		int		shmId = Convert.ToInt32((sender as Button).Tag);

			if(Hostname.Text.Length == 0)
				Hostname.Text = "ROBO TX";
			Robo08.SetHostname(ftHandle, shmId, Hostname.Text);
		}

		// Universal Io Controls, SelIndex of Input Mode
		// ------------------------------------
		private void UniIOMode_Changed(object sender, EventArgs e)
		{
		// The list index selects mode and flag: entries 0 and 2 use MODE_U, 1 and 3 use MODE_R5,
		// and 4 uses MODE_USENSOR. The flag is true only for the two digital entries. With no
		// selection (-1), nothing is sent.
		int		modeIdx	= Convert.ToInt32((sender as ComboBox).Tag);
		int		shmId	= Convert.ToInt32(Tag);
		int		idx		= modeIdx % 10;
		INPMODE	Mode;
		bool	Res;

			switch(UniModeVal[idx].SelectedIndex)
			{
			case 0:	Mode = INPMODE.MODE_U;		Res = false;	break;
			case 1:	Mode = INPMODE.MODE_R5;		Res = false;	break;
			case 2:	Mode = INPMODE.MODE_U;		Res = true;		break;
			case 3:	Mode = INPMODE.MODE_R5;		Res = true;		break;
			case 4:	Mode = INPMODE.MODE_USENSOR;	Res = false;	break;
			//
			default:						return;			// null-mode
			}
			Robo08.SetUniConfig(ftHandle, shmId, idx, (int)Mode, Res);
		}

		// Counter Set Input-Mode
		// ----------------------
		private void CntMode_Changed(object sender, EventArgs e)
		{
		int		modeIdx	= Convert.ToInt32((sender as ComboBox).Tag);
		int		shmId	= Convert.ToInt32(Tag);
		int		idxCnt	= modeIdx % 10;
		// List item 0 ("Normal") is sent as MODE_NORMAL and "Inverted" as MODE_INV.
		int		idxMode	= (CntMode[idxCnt].SelectedIndex == 0) ? (int)CNTMODE.MODE_NORMAL : (int)CNTMODE.MODE_INV;

			Robo08.SetCntConfig(ftHandle, shmId, idxCnt, idxMode);
		}

		// Display Text as Message on Controller Display
		private void BtShowMsg_Click(object sender, EventArgs e)
		{
		// Clear empties the box and then sends the empty text, so both buttons send whatever
		// DisplayMsg holds at that point.
		int		shmId  = Convert.ToInt32(Tag);
		int		btnTag = Convert.ToInt32((sender as Button).Tag);

			Robo08.LogTxt("BtShowMsg_Click, shmId= "+shmId+", BtnTag= "+btnTag);
			if(btnTag == 1)
				DisplayMsg.Clear();
			Robo08.SetRoboTxMessage(ftHandle, shmId, DisplayMsg.Text);
		}

		// Bluetooth Tab ----------------------------------------------------
		private BtAppTabPage CreateTabPageBtApp(int shmId)
		{
		// Builds the Bluetooth tab. It wires the context menu by item position, creates one signal
		// bar per device slot, creates the callback delegates and attaches the event handlers. The
		// constructor calls it only for shmId 0.
		BtAppTabPage	tpBtApp = new BtAppTabPage("Bluetooth API");

			tpBtApp.Tag = shmId;

			BtScan = new IfBtnBtScan(0, "Bluetooth Scan", 34, 30);
			BtScan.Click += new EventHandler(BtScan_Click);
			//
			BtCancelScan = new IfBtnBtScan(1, "Cancel  Bluetooth Scan", 214, 30);
			BtCancelScan.Enabled = false;
			BtCancelScan.Click += new EventHandler(BtScan_Click);
			//
			PBarBtScan = new BtScanBar();

			BtConAll = new IfBtnBtAction(34, 430, 100, "Connect all");
			BtConAll.Enabled = false;
			BtConAll.Click += new EventHandler(BtConAll_Click);
			//
			BtDisconAll = new IfBtnBtAction(140, 430, 100, "Disconnect all");
			BtDisconAll.Enabled = false;
			BtDisconAll.Click += new EventHandler(BtDisconAll_Click);
			//
			BtClearLog = new IfBtnBtAction(445, 430, 100, "Clear");
			BtClearLog.Click += new EventHandler(BtClearLog_Click);

			LvBtDevice = new IfLvBtDevList();
			LvBtDevice.ContextMenuStrip.Opening += new CancelEventHandler(ContextMenuStrip_Opening);
			// Connect menu-Events
			LvBtDevice.ContextMenuStrip.Items[0].Click += new EventHandler(BtAppMenu_Connect);
			LvBtDevice.ContextMenuStrip.Items[1].Click += new EventHandler(BtAppMenu_Disconnect);
			LvBtDevice.ContextMenuStrip.Items[3].Click += new EventHandler(BtAppMenu_Listener);
			LvBtDevice.ContextMenuStrip.Items[4].Click += new EventHandler(BtAppMenu_NoListen);
			LvBtDevice.ContextMenuStrip.Items[6].Click += new EventHandler(BtAppMenu_SendMsg);
			LvBtDevice.ContextMenuStrip.Items[7].Click += new EventHandler(BtAppMenu_ReadMsg);
			LvBtDevice.ContextMenuStrip.Items[8].Click += new EventHandler(BtAppMenu_NoReadMsg);
			LvBtDevice.ContextMenuStrip.Items[10].Click += new EventHandler(BtAppMenu_GetStatus);
			LvBtDevice.ContextMenuStrip.Items[11].Click += new EventHandler(BtAppMenu_SetIndex);

			BtAppLog = new IfLBxBtLog();
			BtTimeoutVal = new IfNumUpDown(764, 41, 5, 120, 20);

			tpBtApp.Controls.Add(BtScan);
			tpBtApp.Controls.Add(BtCancelScan);
			tpBtApp.Controls.Add(PBarBtScan);
			tpBtApp.Controls.Add(BtConAll);
			tpBtApp.Controls.Add(BtDisconAll);
			tpBtApp.Controls.Add(LvBtDevice);
			tpBtApp.Controls.Add(BtAppLog);
			tpBtApp.Controls.Add(BtClearLog);
			tpBtApp.Controls.Add(new LbBtText(32, 89, "Available Bluetooth Devices :", true));
			tpBtApp.Controls.Add(new LbBtText(442, 89, "Bluetooth Application Logging :", true));
			tpBtApp.Controls.Add(new LbBtText(390, 116, "Signal", false));

			// One signal row per BtDevices slot, 14 pixels apart.
			for(int i = 0, y = 0; i < BT_DEV_MAX; i++, y+= 14)
			{
				BtSignal[i] = new IfPBarBtSignal(390, 135+y);
				BtSignalVal[i] = new IfLbBtSignal(425, 132+y);
				tpBtApp.Controls.Add(BtSignal[i]);
				tpBtApp.Controls.Add(BtSignalVal[i]);
			}

			// callback functions of Bluetooth device
			//
			dlgBtScan    = new dlgBtScanReply(cbScanBtDevice);
			dlgBtConnect = new dlgBtStatReply(cbConnectBtAddr);
			dlgBtDiscon  = new dlgBtStatReply(cbDisconBtAddr);
			dlgBtSendMsg = new dlgBtStatReply(cbSendBtMsg);
			dlgBtListen  = new dlgBtStatReply(cbListenBtAddr);
			dlgBtNoListen= new dlgBtStatReply(cbCancelBtListen);
			dlgBtNoRead  = new dlgBtStatReply(cbCancelReceiveBt);
			dlgBtReadMsg = new dlgBtMsgReply(cbReadBtMsg);

			BtLogLfd = 0;					// empty log file

			// bluetooth event entries
			ScanResultEvt += new ScanResultEventHandler(IfTabPage_ScanResultEvt);
			BtMsgStateEvt += new BtMsgStateEventHandler(IfTabPage_BtMsgStateEvt);
			BtStatusEvt   += new BtStatusEventHandler(IfTabPage_BtStatusEvt);

			return tpBtApp;
		}

		// Get actuel Bluetooth connections status, set devices ConStateIndex
		public void SetBtStatusValue(BtAllStatus btstatus)
		{
		// Takes all channel states at once. For each device with a channel, entry chanIdx - 1 is
		// read, e.g. channel 3 reads status[2]. The row is redrawn only when the composed status
		// changes, while the signal bar and label are set on every call. The bar's range is 0 to
		// 31, and ProgressBar.Value rejects values outside it.
		int				i, chIdx;
		sbyte			bt;
		BtTAStatus		BtStat;

			for(i = 0; i < BT_DEV_MAX; i++)
			{
				if(BtDevices[i].chanIdx == 0)		// no index = not valid
					continue;
				chIdx = BtDevices[i].chanIdx - 1;
				//
				BtStat = btstatus.status[chIdx];
				//
				bt  = BT_STAT_INACTIVE;
				bt |= (sbyte)BtStat.ConState;
				if (BtStat.IsListen != 0)
					bt |= BT_STAT_LISTEN;
				if (BtStat.IsRead != 0)
					bt |= BT_STAT_READ;
				//
				if(bt != BtDevices[i].BtStatus)
				{
					BtDevices[i].BtStatus = bt;
					ViewBtConnectionStatus(i);
				}
				//
				int		sValue = BtStat.Signal;
				//
				BtSignal[i].Value = sValue;
				BtSignalVal[i].Text = Convert.ToString(sValue);
			}
		}

		private void DefBtStatusView()
		{
			// Clears all signal bars and labels before a new scan starts.
			for(int i = 0; i < BT_DEV_MAX; i++)
			{
				BtSignal[i].Value = 0;
				BtSignalVal[i].ResetText();
			}
		}

		// Bluetooth actions
		private void BtScanAction(int action)
		{
		uint		errCode;
		
			// Action 0 starts a scan with dlgBtScan; any other value cancels it and updates the UI
			// at once. FTLIB_BT_CON_WAIT_BUSY is not logged as an error.
			if(action == 0)
			{
				DefBtStatusView();
				errCode = BtApp.StartScanBtDevice(ftHandle, dlgBtScan);
			}
			else
			{
				errCode = BtApp.CancelBtScan(ftHandle);
				BtScanEnd();
				LogBtAction("Cancel scanning Bluetooth devices ...");
			}
			//
			if(errCode != 0 && errCode != (uint)FTERR.FTLIB_BT_CON_WAIT_BUSY)
				LogFtLibErr(errCode);
		}

		private void BtAllAction(int action)
		{
		uint		errCode;
		
			// Walks the rows, which match the filled slots, and skips devices without a channel.
			// The first failing call is logged and ends the loop, so later devices are not tried.
			// Accepted requests are logged at once, and the results come through the callbacks.
			for(int idx = 0; idx < LvBtDevice.Items.Count; idx++)
			{
				if(BtDevices[idx].chanIdx == 0)
					continue;

			BtDevice	btd = BtDevices[idx];

				if(action == BtAction.BT_CONNECT)
				{
					errCode = BtApp.ConnectBtAddr(ftHandle, (uint)btd.chanIdx, btd.BtAddr, dlgBtConnect);
				}
				else
				{
					errCode = BtApp.DisconBtAddr(ftHandle, (uint)btd.chanIdx, dlgBtDiscon);
				}
				if(errCode != 0)
				{
					LogFtLibErr(errCode);
					return;
				}
				LogConnect(action, btd);
			}
		}

		public void BtScan_Click(object sender, EventArgs e)
		{
		int		action = Convert.ToInt32((sender as Button).Tag);

			this.Invoke(new dlgBtAction(BtScanAction), new Object[] {action});
		}

		private void BtConAll_Click(object sender, EventArgs e)
		{
			this.Invoke(new dlgBtAction(BtAllAction), new Object[] {BtAction.BT_CONNECT});
		}

		private void BtDisconAll_Click(object sender, EventArgs e)
		{
			this.Invoke(new dlgBtAction(BtAllAction), new Object[] {BtAction.BT_DISCONNECT});
		}

		private void BtClearLog_Click(object sender, EventArgs e)
		{
			// BtLogLfd is left unchanged, so numbering continues after a clear.
			BtAppLog.Items.Clear();
		}

		//
		// ---------------------------------------
		// class Standard Interface TabPage
		// ---------------------------------------
		// create Standard Interfce TabPage
		public IfTabPage(int shmId, string tpText, string name)
		{
			// Tag = shmId is read back by the handlers that use this page's Tag. The info strip
			// sits above a tab control with the inputs, Motor / PWMs and Motor Control pages,
			// followed by Bluetooth for shmId 0 only.
			LocShmId = shmId;
			this.SuspendLayout();

			this.Location = new Point(0, 0);
			this.Name = "tp"+name;
			this.Size = new System.Drawing.Size(856, 602);
			this.TabIndex = 2;
			this.Text = " "+ tpText +" ";
			this.Tag  = shmId;
			this.BackColor = Color.Silver;
			//

		IfGbxIFInfo	gbvInfo = new IfGbxIFInfo("  ROBO TX Controller Info  ");
		//
			Hostname  = new IfTbxHostname(shmId, 95, 27);
			BtAddress = new IfTbxRdOnly(330, 27, 100, 20);
			Hardware  = new IfTbxRdOnly(814, 27, 17, 20);
			RoboDll   = new IfTbxRdOnly(745, 27, 27, 20);
			Firmware  = new IfTbxRdOnly(660, 27, 40, 20);
			SerialNo  = new IfTbxRdOnly(510, 27, 70, 20);
			btnSet    = new IfBtnSetInfo(shmId, 210, 25);
			btnSet.Click += new EventHandler(SetHostname_Click);
			//
			gbvInfo.Controls.Add(Hostname);
			gbvInfo.Controls.Add(BtAddress);
			gbvInfo.Controls.Add(Hardware);
			gbvInfo.Controls.Add(RoboDll);
			gbvInfo.Controls.Add(Firmware);
			gbvInfo.Controls.Add(SerialNo);
			gbvInfo.Controls.Add(btnSet);
			//
			this.Controls.Add(gbvInfo);

		IfTabControl	tbcTest = new IfTabControl(name);
		//
			this.Controls.Add(tbcTest);

		// Input-Tab
		// ---------
			tbcTest.Controls.Add(CreateTabPageInput(shmId));

		// Output-Tab
		//
			tbcTest.Controls.Add(CreateTabPageOutput(shmId));			

		// Synchronize Tab
		//
			tbcTest.Controls.Add(CreateTabPageMSync(shmId));

		// Bluetooth Management Tab
		//
			if(shmId == 0)
				tbcTest.Controls.Add(CreateTabPageBtApp(shmId));

		}

		// create Io Input Tab-Page
		private IfUniTabPage CreateTabPageInput(int shmId)
		{
		// Builds the inputs tab: eight universal inputs with mode lists, four counters with reset
		// and mode controls, the display button readouts and the message box. Rows are 40 pixels
		// apart.
		int				i, x, z;

		IfUniTabPage	ltp = new IfUniTabPage("Uni");

		// create Uni Io Tab-Page
			IfGbxUniIO		gbvUniIo = new IfGbxUniIO();

			for(i = 0, x = 0; i < IZ_UNI_IO; i++, x += 40)
			{
				UniIo[i] = new IfTbxUni(70, 57+x);
				gbvUniIo.Controls.Add(UniIo[i]);
				z = shmId * 10 + i;			// 10 indices for one controller
				UniModeVal[i] = new IfCbxMode(z, 145, 57+x);
				// Index 3 is selected before the handler is attached, so building the page sends
				// no mode change.
				UniModeVal[i].SelectedIndex = 3;
				UniModeVal[i].SelectedIndexChanged += new EventHandler(UniIOMode_Changed);
				gbvUniIo.Controls.Add(UniModeVal[i]);
			}
			ltp.Controls.Add(gbvUniIo);

		// create Counter-Tab-Page
			IfGbxCount		gbvCounter = new IfGbxCount();

			for(i = 0; i < IZ_COUNTER; i++)
			{
				CntEdge[i]  = new IfTbxCntEdge(100, 57+i*40);
				CntVal[i]   = new IfTbxCounter(125, 57+i*40);
				// The reset and mode controls carry shmId * 10 + i. CntEdge and CntVal carry no
				// Tag and are written by SetCntValue.
				CntReset[i] = new IfBtnCntReset(shmId * 10 + i, 290, 57+i*40);
				CntReset[i].Click += new EventHandler(CntReset_Click);
				CntMode[i]  = new IfCbxCntMode(shmId * 10 + i, 180, 57+i*40);
				CntMode[i].SelectedIndexChanged += new EventHandler(CntMode_Changed);

				gbvCounter.Controls.Add(CntEdge[i]);
				gbvCounter.Controls.Add(CntVal[i]);
				gbvCounter.Controls.Add(CntReset[i]);
				gbvCounter.Controls.Add(CntMode[i]);
			}
			ltp.Controls.Add(gbvCounter);

		// create Display Button window
			IfGbxDsplBtn	gbDsplBtn = new IfGbxDsplBtn();
			LeftButton = new IfTbxDsplBtn(101, 30);
			RightButton = new IfTbxDsplBtn(216, 30);

			gbDsplBtn.Controls.Add(LeftButton);
			gbDsplBtn.Controls.Add(RightButton);
			ltp.Controls.Add(gbDsplBtn);

		// create Display Message window
			IfGbxDsplMsg	gbDsplMsg = new IfGbxDsplMsg();
			DisplayMsg = new IfTbxDsplMsg(shmId, DISPL_MSG_LEN_MAX);
			BtnShowMsg = new IfBtnDsplMsg(0, 20, "Show Message");
			// Tag 0 is Show and 1 is Clear; BtShowMsg_Click reads it.
			BtnClrMsg  = new IfBtnDsplMsg(1, 240, "Clear Message");
			BtnShowMsg.Click += new EventHandler(BtShowMsg_Click);
			BtnClrMsg.Click  += new EventHandler(BtShowMsg_Click);

			gbDsplMsg.Controls.Add(DisplayMsg);
			gbDsplMsg.Controls.Add(BtnShowMsg);
			gbDsplMsg.Controls.Add(BtnClrMsg);
			ltp.Controls.Add(gbDsplMsg);
		//
			return ltp;
		}

		// create Io Output Tab-Page
		private IfPwmTabPage CreateTabPageOutput(int shmId)
		{
		// Builds four group boxes in a 2 x 2 layout, each with a motor bar and two output bars.
		// The Tags are shmId * 10 + index; e.g. on controller 0, motor index 3's second output bar
		// has Tag 7.
		IfPwmTabPage	ltp			= new IfPwmTabPage("Pwm");

		int				i;

		// create Motor/Pwm Tab-Page
			GbxOutGroup[MOTOR_1] = new IfGbxOutGroup(MOTOR_1+1, 10, 10);
			GbxOutGroup[MOTOR_2] = new IfGbxOutGroup(MOTOR_2+1, 431, 10);
			GbxOutGroup[MOTOR_3] = new IfGbxOutGroup(MOTOR_3+1, 10, 235);
			GbxOutGroup[MOTOR_4] = new IfGbxOutGroup(MOTOR_4+1, 431, 235);
			ltp.Controls.Add(GbxOutGroup[MOTOR_1]);
			ltp.Controls.Add(GbxOutGroup[MOTOR_2]);
			ltp.Controls.Add(GbxOutGroup[MOTOR_3]);
			ltp.Controls.Add(GbxOutGroup[MOTOR_4]);

			for(i = MOTOR_1; i <= MOTOR_4; i++)
			{
				// Motor radio buttons mode[idx], Motor | PWM
				//
				MotorOn[i] = new IfRbtnMotorOn(shmId * 10 + i);
				// MotorOn starts checked and the handler is attached afterwards, so nothing is
				// sent while the page is built.
				MotorOn[i].CheckedChanged += new EventHandler(ChangeMotorOn);
				//
				PwmOn[i] = new IfRbtnPwmOn(shmId * 10 + i);
				//
				MotorBrake[i] = new IfCbxMotorBrake(shmId * 10 + i);
				MotorStop[i]  = new IfCbxMotorStop(shmId * 10 + i);
				MotorStop[i].CheckedChanged += new EventHandler(ChangeMotorStop);
				//
				TrackSet[i] = new IfBtnTrackSet(shmId * 10 + i);
				TrackSet[i].Click += new EventHandler(SetTrackToNull);
				//
				GbxOutGroup[i].Controls.Add(MotorOn[i]);
				GbxOutGroup[i].Controls.Add(PwmOn[i]);
				GbxOutGroup[i].Controls.Add(MotorBrake[i]);
				GbxOutGroup[i].Controls.Add(MotorStop[i]);
				GbxOutGroup[i].Controls.Add(TrackSet[i]);

				// Motor Track-Bar
				//
				GbxOutMotor[i]   = new IfGbxOutMotor(i, shmId * 10 + i);
				MotorTrack[i]    = new IfTrackBarMotor(shmId * 10 + i);
				MotorTrack[i].ValueChanged += new EventHandler(ChangeMotorDuty);
				MotorDuty[i]     = new IfTbxDutyMotor(shmId * 10 + i);
				//
				GbxOutMotor[i].Controls.Add(MotorTrack[i]);
				GbxOutMotor[i].Controls.Add(MotorDuty[i]);
				GbxOutGroup[i].Controls.Add(GbxOutMotor[i]);

				// Outputs Track-Bar
				//
				GbxOutPwm[i]   = new IfGbxOutPwm(i);
				// Output Tags add the output index, not the motor index; e.g. motor index 2 gives
				// outputs 4 and 5.
				int		outTag = shmId * 10;
				int		idx = i * 2;
				//
				OutTrack[idx]   = new IfTrackBarOut(outTag+idx, 25, 10);
				OutTrack[idx].ValueChanged += new EventHandler(ChangeOutDuty);
				OutDuty[idx]    = new IfTbxDutyOut(outTag+idx, 165, 20);
				//
				GbxOutPwm[i].Controls.Add(OutTrack[idx]);
				GbxOutPwm[i].Controls.Add(OutDuty[idx]);
				idx++;
				//
				OutTrack[idx]   = new IfTrackBarOut(outTag+idx, 210, 10);
				OutTrack[idx].ValueChanged += new EventHandler(ChangeOutDuty);
				OutDuty[idx]    = new IfTbxDutyOut(outTag+idx, 350, 20);
				//
				GbxOutPwm[i].Controls.Add(OutTrack[idx]);
				GbxOutPwm[i].Controls.Add(OutDuty[idx]);

				GbxOutGroup[i].Controls.Add(GbxOutPwm[i]);
			}
		//
			return ltp;
		}

		// store FT-Handle
		public void SetFtHandle(uint fthdl)
		{
			// Until this is called the handle is 0, which the motor, output and sync-bar senders
			// treat as "no connection".
			ftHandle = fthdl;
		}
    }
}
