/*
 * Checks startup, the connection settings dialog, connecting and disconnecting with and without
 * the transfer area, and setting the controller name, all through the main window's menus. Ports,
 * names and device values come from environment settings made with Ui.Env. Outcomes are read from
 * controls, message boxes and the call trace. Ui.Connect chooses port index 1 with the restriction
 * off, then connects and, when asked, starts the transfer area.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Robo08Test.Tests
{
	// start, connection settings, connect / disconnect with the transfer area, name
	public class ConnectionTests
	{
		[Fact]
		public void StartOpensMainWindowWithMasterPage()
		{
		string[]	tabs = null;
		string[]	menus = null;
		// Program.Main runs its own message loop and blocks. A timer therefore inspects the window
		// from inside that loop once it exists, records the menus and tabs, and closes the window
		// so that Main returns.
		System.Windows.Forms.Timer	timer = new System.Windows.Forms.Timer();

			timer.Interval = 50;
			timer.Tick += delegate
			{
				Robo08 main = Application.OpenForms.OfType<Robo08>().FirstOrDefault();
				// Ticks that come before the window opens simply return, and the check runs again
				// 50 ms later.
				if(main == null)
					return;
				timer.Stop();
				menus = main.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
				IfTabPage page = (IfTabPage)Ui.Get<TabControl>(main, "tbcControllers").TabPages[0];
				tabs = page.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Select(t => t.Text.Trim()).ToArray();
				main.Close();
			};
			timer.Start();
			// Main is static and non-public, so it is found and invoked by reflection. The call
			// comes back once main.Close ends the message loop.
			typeof(Robo08).Assembly.GetType("Robo08Test.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			timer.Dispose();

			Assert.Equal(new[] { "Connection", "Remote" }, menus);
			Assert.Equal(new[] { "Universal IOs / Counter", "Motor / PWMs", "Motor Control", "Bluetooth API" }, tabs);
		}

		[Fact]
		public void ConnectionSettingsListPortsAndKeepTheChoice()
		{
			using(Ui ui = new Ui())
			{
				Ui.Dialogs(() => ui.Menu("mnuSettings"), Ui.Dialog<Connect>(dlg =>
				{
					ComboBox ports = Ui.Get<ComboBox>(dlg, "cbBoxPorts");
					// With the restriction on, only the USB port is offered. Choosing Bluetooth
					// offers only the Bluetooth port, and clearing the restriction lists all three
					// ports in order.
					Assert.Equal(new[] { "COM3" }, ports.Items.Cast<string>());
					Ui.Get<RadioButton>(dlg, "rbtnBt").Checked = true;
					Assert.Equal(new[] { "COM4" }, ports.Items.Cast<string>());
					Ui.Get<CheckBox>(dlg, "cbxRestrict").Checked = false;
					Assert.Equal(new[] { "COM1", "COM3", "COM4" }, ports.Items.Cast<string>());
					ports.SelectedIndex = 2;
					Ui.Get<Button>(dlg, "btnUse").PerformClick();
				}));
				// The chosen index 2 is kept in the main window's PortIdx field, which is where
				// the second opening finds it.
				Assert.Equal(2, Ui.Get<int>(ui.Main, "PortIdx"));

				// opened again with the restriction off, each port is listed once and the choice kept
				Ui.Dialogs(() => ui.Menu("mnuSettings"), Ui.Dialog<Connect>(dlg =>
				{
					ComboBox ports = Ui.Get<ComboBox>(dlg, "cbBoxPorts");
					// Reopening the dialog must not add the ports again: three entries remain, and
					// the selection and restriction state stay as they were left.
					Assert.Equal(new[] { "COM1", "COM3", "COM4" }, ports.Items.Cast<string>());
					Assert.Equal(2, ports.SelectedIndex);
					Assert.False(Ui.Get<CheckBox>(dlg, "cbxRestrict").Checked);
					dlg.Close();
				}));
			}
		}

		[Fact]
		public void NoPortFoundShowsInfoBox()
		{
			using(Ui ui = new Ui())
			{
			string	message = null;

				// An empty USB_PORT setting leaves no port to list. An info box appears before the
				// dialog, so the message step comes first in Dialogs and the dialog step second.
				Ui.Env("USB_PORT", "");
				Ui.Dialogs(() => ui.Menu("mnuSettings"), Ui.Message(s => message = s),
						   Ui.Dialog<Connect>(dlg => { Assert.Empty(Ui.Get<ComboBox>(dlg, "cbBoxPorts").Items); dlg.Close(); }));
				Assert.Contains("No connection to 'Mirafen ROBO TX' available", message);
			}
		}

		[Fact]
		public void ConnectStartsTransferAndDisconnectStopsIt()
		{
			using(Ui ui = new Ui())
			{
				// NAME is set only for the connect, so page 0's host name comes from it, while the
				// extension page shows its own name.
				Ui.Env("NAME", "Robby");
				ui.Connect(true);
				Ui.Env("NAME", null);

				Assert.Equal(2, ui.PageCount);
				Assert.Equal(" Extension 1 ", ui.Page(1).Text);
				Assert.Equal("Robby", Ui.Get<TextBox>(ui.Page(0), "Hostname").Text);
				Assert.Equal("ROBO TX-2", Ui.Get<TextBox>(ui.Page(1), "Hostname").Text);
				Assert.Equal("12345678", Ui.Get<TextBox>(ui.Page(0), "SerialNo").Text);
				Assert.Equal("1.30.0", Ui.Get<TextBox>(ui.Page(0), "Firmware").Text);
				Assert.True(Robo08.IsTransferAreaActive());
				// A nonzero ftHandle on the extension page shows it holds an open handle. After
				// disconnecting, only page 0 is left and its handle is 0.
				Assert.NotEqual(0u, Ui.Get<uint>(ui.Page(1), "ftHandle"));

				ui.Menu("mnuDisconnect");
				Assert.False(Robo08.IsTransferAreaActive());
				Assert.Equal(1, ui.PageCount);
				Assert.Equal(0u, Ui.Get<uint>(ui.Page(0), "ftHandle"));
				// The trace must begin with opening COM3 and starting the transfer, and end with
				// stopping the transfer and closing, in that order.
				Assert.Equal(new[] { "open COM3", "transfer start" }, ui.Trace().Take(2));
				Assert.Equal(new[] { "transfer stop", "close" }, ui.Trace().Skip(ui.Trace().Length - 2));
			}
		}

		[Fact]
		public void ConnectWithoutUsablePortShowsMessage()
		{
			using(Ui ui = new Ui())
			{
				// With no port chosen, connect refuses at once. Port 0 is not the controller's, so
				// opening it fails with a timeout, no page is added and disconnect stays disabled.
				Assert.Contains("No port chosen", Ui.MessageOf(() => ui.Menu("mnuConnect")));

				ui.ChoosePort(0);
				Assert.Contains("Port 'COM1' can't be opened !  \n\n  FTLIB_ERR_TIMEOUT", Ui.MessageOf(() => ui.Menu("mnuConnect")));
				Assert.Equal(1, ui.PageCount);
				Assert.False(Ui.Get<ToolStripMenuItem>(ui.Main, "mnuDisconnect").Enabled);
			}
		}

		[Fact]
		public void ControllerNameIsSentWhileTransferRuns()
		{
			using(Ui ui = new Ui())
			{
				ui.Connect(false);
				Button set = Ui.Get<Button>(ui.Page(0), "btnSet");
				// Set is refused while the transfer area is stopped, and MessageOf captures the
				// message box that says so.
				Assert.Contains("TransferArea is not running", Ui.MessageOf(set.PerformClick));

				ui.Menu("mnuStartTA");
				// An empty host name is sent as ROBO TX. The box, the device's name and the single
				// name call in the trace all show that value.
				Ui.Get<TextBox>(ui.Page(0), "Hostname").Text = "";
				set.PerformClick();
				Assert.Equal("ROBO TX", Ui.Get<TextBox>(ui.Page(0), "Hostname").Text);
				Assert.Equal("ROBO TX", IFInfo.GetIFHostname(Ui.Get<uint>(ui.Page(0), "ftHandle"), 0));
				Assert.Single(ui.Trace(), l => l.StartsWith("name "));
				Assert.Contains("name 0 ROBO TX", ui.Trace());
			}
		}
	}
}
