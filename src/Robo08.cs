/*
 * Drives the main window of a ROBO TX test tool. Connect opens a device through ftMscLibEx.dll and
 * adds a page for each extension controller that reports alive. Starting the transfer area pushes
 * each page's configuration, then a 100 ms timer copies inputs, counters, display buttons and
 * Bluetooth status into the pages. The Remote menu sends program, upload, command and trap
 * requests and logs each return code by its FTERR name. Library callbacks are passed through
 * BeginInvoke before they touch controls. The static ftHandle is shared by all of these and is 0
 * whenever no device is open.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Robo08Test
{
	/// <summary>
	/// The main window: the connection menu, one IfTabPage for the master controller and one for
	/// each extension controller alive, the remote control menu and its log.
	/// </summary>
	public class Robo08 : System.Windows.Forms.Form
	{
		// ----------------------------------------
		// constants
		private const int				SHM_EXT_MAX			= 8;		// extension controllers 1..8
		/// <summary>
		/// The number of universal inputs that the timer polls on each page.
		/// </summary>
		private const int				IZ_UNI_IO			= 8;
		private const int				IZ_COUNTER			= 4;
		/// <summary>
		/// The number of entries allocated in the BtAllStatus status array before each poll.
		/// </summary>
		private const int				BT_CNT_MAX			= 8;
		/// <summary>
		/// The capacity of each port-name buffer; the same number is passed to EnumComPorts as its
		/// length limit.
		/// </summary>
		private const int				PORTNAME_LEN		= 64;
		// memory of an upload: flash disk or RAM
		private const uint				DEV_FLASH			= 0;
		private const uint				DEV_RAM				= 1;

		// ----------------------------------------
		// ftMscLibEx.dll: connection and transfer area
		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetAvailableComPorts", CallingConvention = CallingConvention.Cdecl)]
		private static extern int GetAvailableComPorts (int portSelect);

		/// <summary>
		/// Called only after GetAvailableComPorts, with idx below the count it returned.
		/// </summary>
		[DllImport(".\\ftMscLibEx.dll", EntryPoint="EnumComPorts", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint EnumComPorts (int idx, StringBuilder sb, uint len);

		/// <summary>
		/// Returns the handle of the opened device, or 0 with errCode telling why.
		/// </summary>
		[DllImport(".\\ftMscLibEx.dll", EntryPoint="OpenRoboTxDevice", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint OpenRoboTxDevice (string port, ref uint errCode);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="CloseRoboTxDevice", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint CloseRoboTxDevice (uint fthdl);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="StartTransferArea", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint StartTransferArea (uint fthdl);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="StopTransferArea", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint StopTransferArea (uint fthdl);

		/// <summary>
		/// IsTransferAreaActive takes a return of 0 as "running".
		/// </summary>
		[DllImport(".\\ftMscLibEx.dll", EntryPoint="IsTransferActiv", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint IsTransferActiv (uint fthdl);

		/// <summary>
		/// The delegate given here is the dlgMReached field, which keeps it referenced for as long
		/// as the device stays open.
		/// </summary>
		[DllImport(".\\ftMscLibEx.dll", EntryPoint="SetCBMotorReached", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint SetCBMotorReached (uint fthdl, dlgMotorReached fpReached);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetUniInValue", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint GetUniInValue (uint fthdl, int shmId, int idx, ref int value);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetCounterValue", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint GetCounterValue (uint fthdl, int shmId, int idx, ref int edge, ref int value);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetDisplayButtons", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint GetDisplayButtons (uint fthdl, int shmId, ref int left, ref int right);

		/// <summary>
		/// The caller must allocate the status array inside the struct before the call (see the
		/// timer tick).
		/// </summary>
		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetBtAllStatus", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint GetBtAllStatus (uint fthdl, ref BtAllStatus status);

		// ----------------------------------------
		// ftMscLibEx.dll: outputs and settings of the controller shmId
		[DllImport(".\\ftMscLibEx.dll", EntryPoint="SetMotorValues", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint SetMotorValues (uint fthdl, int shmId, int idx, int duty_p, int duty_m);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="SetOutputValues", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint SetOutputValues (uint fthdl, int shmId, int idxOut, int duty);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="SetMotorConfig", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint SetMotorConfig (uint fthdl, int shmId, int idx, bool motorOn);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="StartMotorExCmd", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint StartMotorExCmd (uint fthdl, int shmId, int masterIdx, int duty, int masterDir,
													int slaveIdx, int slaveDir, int dist);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="StopAllMotorExCmd", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint StopAllMotorExCmd (uint fthdl, int shmId);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="StartCntReset", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint StartCntReset (uint fthdl, int shmId, int idx);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="SetUniConfig", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint SetUniConfig (uint fthdl, int shmId, int idx, int mode, bool digital);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="SetCntConfig", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint SetCntConfig (uint fthdl, int shmId, int idx, int mode);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="SetRoboTxMessage", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint SetRoboTxMessage (uint fthdl, int shmId, string msg);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="SetHostname", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint SetHostname (uint fthdl, int shmId, string name);

		// ----------------------------------------
		// data

		// handle of the open device, 0 = no connection
		private static uint				ftHandle			= 0;

		// kept choice of the connection settings
		private bool					PortRestrict		= true;
		/// <summary>
		/// 0 selects the USB ports in GetComConnection; any other value selects the Bluetooth
		/// ports.
		/// </summary>
		private int						PortType			= 0;
		/// <summary>
		/// -1 means no port chosen yet; Connect refuses to run until a valid index is stored.
		/// </summary>
		private int						PortIdx				= -1;
		/// <summary>
		/// The list the dialog returned. Connect indexes this list, not a fresh scan, so PortIdx
		/// and the names stay paired.
		/// </summary>
		private string[]				PortNames;

		// callbacks handed to the library, kept here while it may call them
		private dlgMotorReached			dlgMReached;
		private dlgReport				dlgUploadReport;
		private dlgRemCmd				dlgRemAnswer;
		private dlgFwUpdReport			dlgFwReport;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MenuStrip mnuMain;
		private System.Windows.Forms.ToolStripMenuItem mnuConnection;
		private System.Windows.Forms.ToolStripMenuItem mnuSettings;
		private System.Windows.Forms.ToolStripMenuItem mnuConnect;
		private System.Windows.Forms.ToolStripMenuItem mnuDisconnect;
		private System.Windows.Forms.ToolStripMenuItem mnuStartTA;
		private System.Windows.Forms.ToolStripMenuItem mnuStopTA;
		private System.Windows.Forms.ToolStripMenuItem mnuExit;
		private System.Windows.Forms.ToolStripMenuItem mnuRemote;
		private System.Windows.Forms.ToolStripMenuItem mnuProgRun;
		private System.Windows.Forms.ToolStripMenuItem mnuProgPause;
		private System.Windows.Forms.ToolStripMenuItem mnuProgStop;
		private System.Windows.Forms.ToolStripMenuItem mnuUpload;
		private System.Windows.Forms.ToolStripMenuItem mnuRamUpload;
		private System.Windows.Forms.ToolStripTextBox tbxRemCmd;
		private System.Windows.Forms.ToolStripMenuItem mnuRemCmd;
		private System.Windows.Forms.ToolStripMenuItem mnuFwUpdate;
		private System.Windows.Forms.ToolStripMenuItem mnuCleanDisk;
		private System.Windows.Forms.ToolStripMenuItem mnuTrapStat;
		private System.Windows.Forms.ToolStripMenuItem mnuTrapReset;
		private System.Windows.Forms.TabControl tbcControllers;
		private System.Windows.Forms.TextBox tbxLog;
		private System.Windows.Forms.Timer tmrTransfer;
		private System.Windows.Forms.OpenFileDialog dlgOpenFile;


		/// <summary>
		/// The delegates are built once, so the same instances go to every library call. The master
		/// page, number 0, is added first, and Disconnect depends on it staying at index 0.
		/// </summary>
		public Robo08()
		{
			InitializeComponent();

			dlgMReached = new dlgMotorReached(cbMotorReached);
			dlgUploadReport = new dlgReport(cbUploadReport);
			dlgRemAnswer = new dlgRemCmd(cbRemCmd);
			dlgFwReport = new dlgFwUpdReport(cbFwUpdReport);

			tbcControllers.TabPages.Add(new IfTabPage(0, "ROBO TX Controller", "Master"));
			SetMenuState();
		}

		// ---------------------------------------------------------------
		// static helpers of the pages and the connection dialog

		/// <summary>
		/// Ports found by the library: all of them with the restriction off, else the controller's
		/// USB (portType 0) or Bluetooth ports; null when none is found.
		/// </summary>
		public static string[] GetComConnection(bool bRestrict, int portType)
		{
		// For example, bRestrict false gives ALL whatever portType is; bRestrict true with
		// portType 1 gives BTPORT.
		PortSelect	select = !bRestrict ? PortSelect.ALL : (portType == 0) ? PortSelect.USBPORT : PortSelect.BTPORT;
		int			count = GetAvailableComPorts((int)select);

			// A count of 0 or a negative return both yield null, so callers must accept a null
			// list.
			if(count <= 0)
				return null;

		string[]	ports = new string[count];

			for(int i = 0; i < count; i++)
			{
				StringBuilder sb = new StringBuilder(PORTNAME_LEN);
				EnumComPorts(i, sb, PORTNAME_LEN);
				ports[i] = sb.ToString();
			}
			return ports;
		}

		public static void LogTxt(string text)
		{
			Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);
		}

		public static bool IsTransferAreaActive()
		{
			return (ftHandle != 0 && IsTransferActiv(ftHandle) == 0);
		}

		// ---------------------------------------------------------------
		// Connection menu

		private void mnuSettings_Click(object sender, EventArgs e)
		{
		string[]	ports = GetComConnection(PortRestrict, PortType);
		// The dialog selects the index it is given; with none kept, or one past a shorter list, the
		// first port.
		int			idx = (ports != null && PortIdx >= 0 && PortIdx < ports.Length) ? PortIdx : 0;
		Connect		dlg = new Connect(ports, idx, PortRestrict, PortType);

			// The dialog is created anew on each click, so the handler is never attached twice.
			dlg.SetPortIdx += new PortIdxEventHandler(SetPortIdx);
			dlg.ShowDialog();
		}

		// choice of the connection dialog
		private void SetPortIdx(bool bRestrict, int portType, int idx, string[] plist)
		{
			PortRestrict = bRestrict;
			PortType = portType;
			PortIdx = idx;
			PortNames = plist;
			LogTxt("SetPortIdx, idx= " + idx);
		}

		private void mnuConnect_Click(object sender, EventArgs e)
		{
			// This covers a list that was never chosen (null) as well as an index outside it.
			if(PortNames == null || PortIdx < 0 || PortIdx >= PortNames.Length)
			{
				MessageBox.Show("  No port chosen !  \n\n  Please, choose one in the connection settings.  \n",
								" - Info - ", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
		uint	errCode = 0;
		// errCode is read only when the returned handle is 0.
		uint	fthdl = OpenRoboTxDevice(PortNames[PortIdx], ref errCode);

			if(fthdl == 0)
			{
				MessageBox.Show(string.Format("  Port '{0}' can't be opened !  \n\n  {1}  \n", PortNames[PortIdx], ErrName(errCode)),
								" - Error - ", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// The handle is stored only after a successful open, so a failed attempt leaves the
			// window disconnected.
			ftHandle = fthdl;
			// The callback is registered before the pages get the handle, so a motor report can
			// always find its page.
			SetCBMotorReached(ftHandle, dlgMReached);
			// one page for each extension controller alive
			for(int shmId = 1; shmId <= SHM_EXT_MAX; shmId++)
			{
			bool	alive = false;

				IFInfo.IsIFSlaveAlive(ftHandle, shmId, ref alive);
				if(alive)
					tbcControllers.TabPages.Add(new IfTabPage(shmId, "Extension " + shmId, "Ext" + shmId));
			}
			// This loop also covers the master page, so each page, number 0 included, gets the
			// handle and its device texts.
			foreach(IfTabPage page in tbcControllers.TabPages)
			{
			// Each page's Tag is read as its controller number, shmId.
			int		shmId = Convert.ToInt32(page.Tag);

				page.SetFtHandle(ftHandle);
				page.SetHostname(IFInfo.GetIFHostname(ftHandle, shmId));
				page.SetBtAddress(IFInfo.GetIFBtAddress(ftHandle, shmId));
				page.SetSerialNo(IFInfo.GetSerialNumStr(ftHandle, shmId));
				page.SetFirmwareVer(IFInfo.GetIFFirmwareStr(ftHandle, shmId));
				page.SetRoboDllVer(IFInfo.GetRoboLibDllStr(ftHandle, shmId));
				page.SetHardwareVer(IFInfo.GetIFHardwareStr(ftHandle, shmId));
			}
			SetMenuState();
		}

		private void mnuDisconnect_Click(object sender, EventArgs e)
		{
			// Returning at once here lets FormClosed call this handler after a manual Disconnect.
			if(ftHandle == 0)
				return;
			// The transfer stops before the handle closes, because StopTransfer still passes
			// ftHandle to the library.
			if(IsTransferAreaActive())
				StopTransfer();
			CloseRoboTxDevice(ftHandle);
			ftHandle = 0;
			// the extension pages follow the master page, which is shown first
			tbcControllers.SelectedIndex = 0;
			// Index 1 is removed repeatedly until only the master page is left. Each removed page
			// is then disposed, since Remove alone does not free it.
			while(tbcControllers.TabPages.Count > 1)
			{
			TabPage		page = tbcControllers.TabPages[1];

				tbcControllers.TabPages.Remove(page);
				page.Dispose();
			}
			((IfTabPage)tbcControllers.TabPages[0]).SetFtHandle(0);
			SetMenuState();
		}

		private void mnuStartTA_Click(object sender, EventArgs e)
		{
		// A return of 0 means started; any other value is shown by its FTERR name.
		uint	errCode = StartTransferArea(ftHandle);

			if(errCode != 0)
			{
				MessageBox.Show("  TransferArea can't be started !  \n\n  " + ErrName(errCode) + "  \n",
								" - Error - ", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// Each page's configuration is written before the timer begins polling.
			foreach(IfTabPage page in tbcControllers.TabPages)
				page.SetActIFConfig();
			tmrTransfer.Start();
			SetMenuState();
		}

		private void mnuStopTA_Click(object sender, EventArgs e)
		{
			StopTransfer();
		}

		private void StopTransfer()
		{
			// The timer stops first so that no tick polls during shutdown. The pages then restore
			// their default configuration while the area is still running, and only after that is
			// it stopped.
			tmrTransfer.Stop();
			foreach(IfTabPage page in tbcControllers.TabPages)
				page.SetDefIFConfig();
			StopTransferArea(ftHandle);
			SetMenuState();
		}

		private void mnuExit_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void Robo08_FormClosed(object sender, FormClosedEventArgs e)
		{
			mnuDisconnect_Click(sender, e);
		}

		private void SetMenuState()
		{
		// For example, connected but not transferring enables Disconnect, Start TransferArea and
		// Remote, and disables Settings, Connect and Stop TransferArea.
		bool	connected = (ftHandle != 0);
		bool	transfer = IsTransferAreaActive();

			mnuSettings.Enabled = !connected;
			mnuConnect.Enabled = !connected;
			mnuDisconnect.Enabled = connected;
			mnuStartTA.Enabled = connected && !transfer;
			mnuStopTA.Enabled = transfer;
			mnuRemote.Enabled = connected;
		}

		// ---------------------------------------------------------------
		// transfer area to the pages
		private void tmrTransfer_Tick(object sender, EventArgs e)
		{
		// These four variables are reused for every page and index. A page is updated only when
		// its call returns 0, so a failed read leaves the text the page already shows.
		int		value = 0, edge = 0, left = 0, right = 0;

			foreach(IfTabPage page in tbcControllers.TabPages)
			{
			int		shmId = Convert.ToInt32(page.Tag);

				for(int i = 0; i < IZ_UNI_IO; i++)
					if(GetUniInValue(ftHandle, shmId, i, ref value) == 0)
						page.SetUniValue(i, Convert.ToString(value));
				for(int i = 0; i < IZ_COUNTER; i++)
					if(GetCounterValue(ftHandle, shmId, i, ref edge, ref value) == 0)
						page.SetCntValue(i, Convert.ToString(edge), Convert.ToString(value));
				if(GetDisplayButtons(ftHandle, shmId, ref left, ref right) == 0)
					page.SetDsplButtonValues(Convert.ToString(left), Convert.ToString(right));
			}
		BtAllStatus		btstatus = new BtAllStatus();

			// Only the master page at index 0 receives the Bluetooth status.
			btstatus.status = new BtTAStatus[BT_CNT_MAX];
			if(GetBtAllStatus(ftHandle, ref btstatus) == 0)
				((IfTabPage)tbcControllers.TabPages[0]).SetBtStatusValue(btstatus);
		}

		// the library reports from its own thread: a synchronised motor reached its distance
		private void cbMotorReached(uint shmId, uint idx)
		{
			// BeginInvoke queues the call and returns, so the library thread never waits on the
			// UI. It needs the window handle to exist.
			this.BeginInvoke(new dlgMotorReached(MotorReached), new Object[] {shmId, idx});
		}

		private void MotorReached(uint shmId, uint idx)
		{
			// A report whose shmId matches no page is dropped.
			foreach(IfTabPage page in tbcControllers.TabPages)
				if(Convert.ToUInt32(page.Tag) == shmId)
					page.MotorSyncStopped((int)shmId, (int)idx);
		}

		// ---------------------------------------------------------------
		// Remote menu
		private void mnuProgram_Click(object sender, EventArgs e)
		{
		uint	errCode;

			// Any sender other than Run or Pause is treated as Stop.
			if(sender == mnuProgRun)
				errCode = IFRem.ProgramRun(ftHandle, 0);
			else if(sender == mnuProgPause)
				errCode = IFRem.ProgramPause(ftHandle, 0);
			else
				errCode = IFRem.ProgramStop(ftHandle, 0);
			AppendText(((ToolStripMenuItem)sender).Text + ": " + ErrName(errCode));
		}

		// Upload File, Upload File to RAM and Firmware Update, each from a chosen file
		private void mnuFile_Click(object sender, EventArgs e)
		{
			// A cancelled file choice returns without a log line.
			if(dlgOpenFile.ShowDialog() != DialogResult.OK)
				return;
		string	path = dlgOpenFile.FileName;
		uint	errCode;

			if(sender == mnuUpload)
				errCode = IFRem.FileUpload(ftHandle, path, DEV_FLASH, dlgUploadReport);
			else if(sender == mnuRamUpload)
			{
			// The whole file is read into memory, and its byte length is passed along with only
			// the file name, without the folder.
			byte[]	data = File.ReadAllBytes(path);

				errCode = IFRem.RamFileUpload(ftHandle, DEV_RAM, data, (uint)data.Length, Path.GetFileName(path), dlgUploadReport);
			}
			else
				errCode = IFRem.RoboTxFwUpdate(ftHandle, path, dlgFwReport);
			// For example, "Upload File ..." is trimmed of trailing spaces and dots to "Upload
			// File" before the path and result are added.
			AppendText(string.Format("{0} '{1}': {2}", ((ToolStripMenuItem)sender).Text.TrimEnd(' ', '.'), path, ErrName(errCode)));
		}

		private void mnuRemCmd_Click(object sender, EventArgs e)
		{
			// The logged code is only the request's return; the answer arrives later through
			// cbRemCmd.
			AppendText(string.Format("Remote Command '{0}': {1}", tbxRemCmd.Text,
									 ErrName(IFRem.RemoteCmd(ftHandle, tbxRemCmd.Text, dlgRemAnswer))));
		}

		private void mnuCleanDisk_Click(object sender, EventArgs e)
		{
			AppendText("Clean Disk: " + ErrName(IFRem.RemCleanDisk(ftHandle, DEV_FLASH)));
		}

		private void mnuTrapStat_Click(object sender, EventArgs e)
		{
		// The seven values are printed in the order the library fills them.
		uint	v1 = 0, v2 = 0, v3 = 0, v4 = 0, v5 = 0, v6 = 0, v7 = 0;
		uint	errCode = IFInfo.GetTrapStatistic(ftHandle, ref v1, ref v2, ref v3, ref v4, ref v5, ref v6, ref v7);

			if(errCode == 0)
				AppendText(string.Format("Trap Statistic: {0}, {1}, {2}, {3}, {4}, {5}, {6}", v1, v2, v3, v4, v5, v6, v7));
			else
				AppendText("Trap Statistic: " + ErrName(errCode));
		}

		private void mnuTrapReset_Click(object sender, EventArgs e)
		{
			AppendText("Reset Trap Statistic: " + ErrName(IFInfo.ResetTrapStatistic(ftHandle)));
		}

		// the library's reports come from its own thread; they are shown on the UI thread
		private void cbUploadReport(uint status)
		{
			this.BeginInvoke(new dlgAppendText(AppendText), new Object[] {"Upload report: " + ErrName(status)});
		}

		private void cbRemCmd(string data, uint len)
		{
			// The answer text starts on a new line; AppendText turns its line breaks into
			// Environment.NewLine.
			this.BeginInvoke(new dlgAppendText(AppendText), new Object[] {"Remote answer:\n" + data});
		}

		private void cbFwUpdReport(uint status, string text)
		{
			this.BeginInvoke(new dlgFwUpdStatus(FwUpdStatus), new Object[] {status, text});
		}

		private void FwUpdStatus(uint status, string text)
		{
			AppendText(string.Format("Firmware Update: {0} {1}", ErrName(status), text));
		}

		private void AppendText(string text)
		{
			// For example, "a\nb\n" is trimmed to "a\nb", becomes "a\r\nb", and then gets one
			// NewLine. A multiline TextBox breaks lines only on CR LF.
			tbxLog.AppendText(text.TrimEnd('\n').Replace("\n", Environment.NewLine) + Environment.NewLine);
		}

		// an error code as its FTERR name
		private static string ErrName(uint errCode)
		{
			// A code that FTERR does not define prints as its number, since Enum.ToString falls
			// back to the digits.
			return ((FTERR)errCode).ToString();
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

		/// <summary>
		/// The menu items are built with their text and click handler in the constructor call. Run,
		/// Pause and Stop share mnuProgram_Click, and both uploads and Firmware Update share
		/// mnuFile_Click. The timer interval of 100 ms sets the poll rate, and FormClosed is wired
		/// to the disconnect logic.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mnuMain = new System.Windows.Forms.MenuStrip();
			this.mnuConnection = new System.Windows.Forms.ToolStripMenuItem("Connection");
			this.mnuSettings = new System.Windows.Forms.ToolStripMenuItem("Connection Settings ...", null, this.mnuSettings_Click);
			this.mnuConnect = new System.Windows.Forms.ToolStripMenuItem("Connect", null, this.mnuConnect_Click);
			this.mnuDisconnect = new System.Windows.Forms.ToolStripMenuItem("Disconnect", null, this.mnuDisconnect_Click);
			this.mnuStartTA = new System.Windows.Forms.ToolStripMenuItem("Start TransferArea", null, this.mnuStartTA_Click);
			this.mnuStopTA = new System.Windows.Forms.ToolStripMenuItem("Stop TransferArea", null, this.mnuStopTA_Click);
			this.mnuExit = new System.Windows.Forms.ToolStripMenuItem("Exit", null, this.mnuExit_Click);
			this.mnuRemote = new System.Windows.Forms.ToolStripMenuItem("Remote");
			this.mnuProgRun = new System.Windows.Forms.ToolStripMenuItem("Program Run", null, this.mnuProgram_Click);
			this.mnuProgPause = new System.Windows.Forms.ToolStripMenuItem("Program Pause", null, this.mnuProgram_Click);
			this.mnuProgStop = new System.Windows.Forms.ToolStripMenuItem("Program Stop", null, this.mnuProgram_Click);
			this.mnuUpload = new System.Windows.Forms.ToolStripMenuItem("Upload File ...", null, this.mnuFile_Click);
			this.mnuRamUpload = new System.Windows.Forms.ToolStripMenuItem("Upload File to RAM ...", null, this.mnuFile_Click);
			this.tbxRemCmd = new System.Windows.Forms.ToolStripTextBox();
			this.mnuRemCmd = new System.Windows.Forms.ToolStripMenuItem("Remote Command", null, this.mnuRemCmd_Click);
			this.mnuFwUpdate = new System.Windows.Forms.ToolStripMenuItem("Firmware Update ...", null, this.mnuFile_Click);
			this.mnuCleanDisk = new System.Windows.Forms.ToolStripMenuItem("Clean Disk", null, this.mnuCleanDisk_Click);
			this.mnuTrapStat = new System.Windows.Forms.ToolStripMenuItem("Trap Statistic", null, this.mnuTrapStat_Click);
			this.mnuTrapReset = new System.Windows.Forms.ToolStripMenuItem("Reset Trap Statistic", null, this.mnuTrapReset_Click);
			this.tbcControllers = new System.Windows.Forms.TabControl();
			this.tbxLog = new System.Windows.Forms.TextBox();
			this.tmrTransfer = new System.Windows.Forms.Timer(this.components);
			this.dlgOpenFile = new System.Windows.Forms.OpenFileDialog();
			this.mnuMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// mnuMain
			// 
			this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuConnection, this.mnuRemote });
			this.mnuMain.Location = new System.Drawing.Point(0, 0);
			this.mnuMain.Name = "mnuMain";
			this.mnuConnection.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.mnuSettings, this.mnuConnect, this.mnuDisconnect, new System.Windows.Forms.ToolStripSeparator(),
				this.mnuStartTA, this.mnuStopTA, new System.Windows.Forms.ToolStripSeparator(), this.mnuExit });
			this.mnuRemote.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.mnuProgRun, this.mnuProgPause, this.mnuProgStop, new System.Windows.Forms.ToolStripSeparator(),
				this.mnuUpload, this.mnuRamUpload, this.tbxRemCmd, this.mnuRemCmd, this.mnuFwUpdate, this.mnuCleanDisk,
				new System.Windows.Forms.ToolStripSeparator(), this.mnuTrapStat, this.mnuTrapReset });
			this.tbxRemCmd.ToolTipText = "Remote command text";
			// 
			// tbcControllers
			// 
			this.tbcControllers.Location = new System.Drawing.Point(0, 27);
			this.tbcControllers.Name = "tbcControllers";
			this.tbcControllers.Size = new System.Drawing.Size(866, 630);
			this.tbcControllers.TabIndex = 0;
			// 
			// tbxLog
			// 
			this.tbxLog.Location = new System.Drawing.Point(4, 662);
			this.tbxLog.Multiline = true;
			this.tbxLog.Name = "tbxLog";
			this.tbxLog.ReadOnly = true;
			this.tbxLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbxLog.Size = new System.Drawing.Size(858, 90);
			this.tbxLog.TabIndex = 1;
			// 
			// tmrTransfer
			// 
			this.tmrTransfer.Interval = 100;
			this.tmrTransfer.Tick += new System.EventHandler(this.tmrTransfer_Tick);
			// 
			// Robo08
			// 
			this.ClientSize = new System.Drawing.Size(866, 756);
			this.Controls.Add(this.tbcControllers);
			this.Controls.Add(this.tbxLog);
			this.Controls.Add(this.mnuMain);
			this.MainMenuStrip = this.mnuMain;
			this.Name = "Robo08";
			this.Text = " ROBO TX Test ";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Robo08_FormClosed);
			this.mnuMain.ResumeLayout(false);
			this.mnuMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
