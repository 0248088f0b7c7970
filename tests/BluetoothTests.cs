/*
 * Exercises the Bluetooth API tab (inner tab 3 of the first controller page) through its scan
 * buttons, device list, context menu and log list box. Results are checked in the list's columns,
 * the log lines and the call trace that Ui reads. Each test opens a fresh Ui, connects with Open
 * and scans with Scan so the list holds the devices found. It then drives rows by index through
 * Act, whose item numbers are context-menu positions. Connects, reads and scans finish later than
 * the click, so results are awaited with Ui.WaitFor, which pumps window messages for up to five
 * seconds.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Robo08Test.Tests
{
	// the Bluetooth API tab of the master page
	public class BluetoothTests
	{
		/// <summary>
		/// Connects, starting the transfer area only when transfer is true, then brings inner tab 3
		/// of page 0 to the front, because only a visible button can be clicked.
		/// </summary>
		private static IfTabPage Open(Ui ui, bool transfer)
		{
			ui.Connect(transfer);
			return ui.Show(0, 3);
		}

		private static void Scan(IfTabPage page)
		{
			Ui.Get<Button>(page, "BtScan").PerformClick();
			// The end of a scan is taken to be the moment BtConAll becomes enabled again.
			Ui.WaitFor(() => Ui.Get<Button>(page, "BtConAll").Enabled, "the end of the scan");
		}

		private static ListView Devices(IfTabPage page)
		{
			return Ui.Get<ListView>(page, "LvBtDevice");
		}

		// an item of the device list's context menu on the device in row
		private static void Act(IfTabPage page, int row, int item)
		{
			// The row is selected before the click so that the menu item applies to that device.
			Devices(page).Items[row].Selected = true;
			Devices(page).ContextMenuStrip.Items[item].PerformClick();
		}

		private static bool Logged(IfTabPage page, string text)
		{
			// This is a substring match over every line of the log list box, and it is true as
			// soon as one line holds text.
			return Ui.Get<ListBox>(page, "BtAppLog").Items.Cast<string>().Any(l => l.Contains(text));
		}

		private static void WaitLog(IfTabPage page, string text)
		{
			Ui.WaitFor(() => Logged(page, text), "log '" + text + "'");
		}

		[Fact]
		public void ScanListsDevicesAndCancelEndsIt()
		{
			using(Ui ui = new Ui())
			{
				IfTabPage page = Open(ui, false);
				Scan(page);
				// Only the first three sub-items are compared: channel index, address and name.
				// The fourth, the state column, is checked in the connect test.
				Assert.Equal(new[] { "1 00:13:7B:00:00:02 ROBO TX-2", "2 00:13:7B:00:00:03 ROBO TX-3" },
							 Devices(page).Items.Cast<ListViewItem>().Select(i => string.Join(" ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(3).Select(s => s.Text))));
				Assert.True(Logged(page, "Finished scanning Bluetooth devices"));

				Ui.Get<Button>(page, "BtScan").PerformClick();
				// This scan is cancelled while it runs, so the wait is for the cancel button to
				// become enabled rather than for BtConAll.
				Ui.WaitFor(() => Ui.Get<Button>(page, "BtCancelScan").Enabled, "the start of the scan");
				Ui.Get<Button>(page, "BtCancelScan").PerformClick();
				Assert.True(Logged(page, "Cancel scanning Bluetooth devices ..."));
				// After a second of pumping, the cancelled scan has listed nothing, and BtConAll
				// is enabled again, which is the same sign Scan takes for a finished scan.
				Ui.Pump(1000);
				Assert.Empty(Devices(page).Items);
				Assert.True(Ui.Get<Button>(page, "BtConAll").Enabled);

				Ui.Get<Button>(page, "BtClearLog").PerformClick();
				Assert.Empty(Ui.Get<ListBox>(page, "BtAppLog").Items);

				// more devices in range than the list holds: the first twenty are listed
				Ui.Env("BT_DEVICES", string.Join(";", Enumerable.Range(1, 21).Select(i => string.Format("D{0}=00:13:7B:00:01:{0:X2}", i))));
				// With 21 devices named D1 to D21 (the last address byte is i in hex), the list
				// must stop at 20 entries. Pump(6000) lets the longer scan run before WaitFor's
				// five-second limit starts.
				Ui.Get<Button>(page, "BtScan").PerformClick();
				Ui.Pump(6000);
				Ui.WaitFor(() => Ui.Get<Button>(page, "BtConAll").Enabled, "the end of the scan");
				Assert.Equal(20, Devices(page).Items.Count);
			}
		}

		[Fact]
		public void ConnectAllThenDisconnectAllShowsStateAndSignal()
		{
			using(Ui ui = new Ui())
			{
				IfTabPage page = Open(ui, true);
				Scan(page);

				Ui.Get<Button>(page, "BtConAll").PerformClick();
				WaitLog(page, "(1) CONNECT: Successful");
				WaitLog(page, "(2) CONNECT: Successful");
				// The state column is filled from the transfer area, which this test starts
				// through Open(ui, true).
				Ui.WaitFor(() => Devices(page).Items[1].SubItems[3].Text == "CON,-,-", "connected state from the transfer area");
				// BtSignalVal holds one label per channel, and both must show the values the
				// connected devices report.
				Ui.WaitFor(() => Ui.At<Label>(page, "BtSignalVal", 0).Text == "31" && Ui.At<Label>(page, "BtSignalVal", 1).Text == "25", "signals");

				Ui.Get<Button>(page, "BtDisconAll").PerformClick();
				WaitLog(page, "(2) DISCONNECT: Successful");
				// After the disconnect, row 0's state column falls back to " - " with its
				// surrounding spaces.
				Ui.WaitFor(() => Devices(page).Items[0].SubItems[3].Text == " - ", "inactive state");
				// The trace line carries the channel index and then the address, so it shows that
				// the connect-all used channel 2 for the second listed device.
				Assert.Contains("bt connect 2 00:13:7B:00:00:03", ui.Trace());
			}
		}

		[Fact]
		public void DeviceMenuSendsReadsListensAndTellsStatus()
		{
			using(Ui ui = new Ui())
			{
				IfTabPage page = Open(ui, false);
				Scan(page);
				// The menu positions used here, as the log lines they produce show, are: 0
				// connect, 7 start read listener, 6 send message, 10 status, 3 listen, 4 cancel
				// listen, 8 cancel read and 1 disconnect.
				Act(page, 0, 0);
				WaitLog(page, "(1) CONNECT: Successful");
				Act(page, 0, 7);
				WaitLog(page, "(1) READ Listener: Successful");

				// Send opens a modal BtMsgEditor, which Ui.Dialogs fills and sends from a timer
				// while Act blocks. Because the read listener is already running, the message
				// comes back as a READ log line.
				Ui.Dialogs(() => Act(page, 0, 6), Ui.Dialog<BtMsgEditor>(editor =>
				{
					Ui.Get<TextBox>(editor, "tbxMsg").Text = "hello robot";
					Ui.Get<Button>(editor, "btnSend").PerformClick();
				}));
				Assert.True(Logged(page, "(1) send message: [hello robot]"));
				WaitLog(page, "(1) READ Listener: Message: [hello robot]");

				Act(page, 0, 10);
				// Status is logged during the click, so Logged is checked without waiting. The
				// state text reflects the connection together with the running read listener.
				Assert.True(Logged(page, "(1) STATUS: set [CON,-,READ], status= 18"));

				Act(page, 0, 3);
				WaitLog(page, "(1) LISTEN: Successful");
				Act(page, 0, 4);
				WaitLog(page, "(1) CANCEL Listen: Successful");
				Act(page, 0, 8);
				WaitLog(page, "(1) CANCEL Read: Successful");
				Act(page, 0, 1);
				WaitLog(page, "(1) DISCONNECT: Successful");
			}
		}

		[Fact]
		public void ChannelIndexMovesBetweenDevices()
		{
			using(Ui ui = new Ui())
			{
				IfTabPage page = Open(ui, false);
				Scan(page);

				// Item 11 opens BtConIdxForm. Giving row 1 the index 1, which row 0 held, moves
				// the index: row 1 shows 1 and row 0 falls back to " - ".
				Ui.Dialogs(() => Act(page, 1, 11), Ui.Dialog<BtConIdxForm>(form =>
				{
					Ui.Get<NumericUpDown>(form, "numConIdx").Value = 1;
					Ui.Get<Button>(form, "btnSet").PerformClick();
				}));
				Assert.Equal("1", Devices(page).Items[1].SubItems[0].Text);
				Assert.Equal(" - ", Devices(page).Items[0].SubItems[0].Text);
				Assert.True(Logged(page, "INFO: Set chanIdx= 1 to Bluetooth address 00:13:7B:00:00:03"));

				// the device that lost its index can't be driven
				Act(page, 0, 0);
				// The connect is refused before any call reaches the device, so the trace holds no
				// 'bt connect' line.
				Assert.True(Logged(page, "ERROR: invalid channel index"));
				Assert.DoesNotContain(ui.Trace(), l => l.StartsWith("bt connect"));

				// two devices of the same name: the index goes to the chosen one
				Ui.Env("BT_DEVICES", "ROBO TX=00:13:7B:00:00:02;ROBO TX=00:13:7B:00:00:03");
				Ui.Get<Button>(page, "BtScan").PerformClick();
				// The wait also requires row 1 to show the new name, because BtConAll can still be
				// enabled from the previous scan before the new list arrives.
				Ui.WaitFor(() => Ui.Get<Button>(page, "BtConAll").Enabled && Devices(page).Items.Count == 2 && Devices(page).Items[1].SubItems[2].Text == "ROBO TX", "the new scan");
				Ui.Dialogs(() => Act(page, 1, 11), Ui.Dialog<BtConIdxForm>(form =>
				{
					Ui.Get<NumericUpDown>(form, "numConIdx").Value = 5;
					Ui.Get<Button>(form, "btnSet").PerformClick();
				}));
				// Both rows share one name, so row 1 getting 5 while row 0 keeps 1 shows that the
				// index follows the selected row, not the name.
				Assert.Equal(new[] { "1", "5" }, Devices(page).Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text));
			}
		}

		[Fact]
		public void DeviceNotConnectedOrOutOfRangeIsReported()
		{
			using(Ui ui = new Ui())
			{
				IfTabPage page = Open(ui, false);
				Scan(page);

				// Sending on a device that was never connected shows a message box instead of the
				// editor, and MessageOf returns its caption and text.
				Assert.Contains("Please, open first a Bluetooth connection", Ui.MessageOf(() => Act(page, 0, 6)));

				// The device setting is narrowed after the scan, so row 1 is still listed but can
				// no longer be found when connecting.
				Ui.Env("BT_DEVICES", "ROBO TX-2=00:13:7B:00:00:02");
				Act(page, 1, 0);
				WaitLog(page, "(2) CONNECT: ERROR: no BT device with such address found (status= 6)");
			}
		}
	}
}
