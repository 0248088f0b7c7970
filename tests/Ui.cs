using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Robo08Test.Tests
{
	/// <summary>
	/// Drives the main window as a user does, against the stand-in of stubs/: menus, the pages'
	/// controls and the dialogs they open. The stand-in's trace file shows what reached the device.
	/// </summary>
	public class Ui : IDisposable
	{
		public readonly Robo08		Main;
		private readonly string		TracePath = Path.GetTempFileName();

		[DllImport("libc", EntryPoint="setenv")]
		private static extern int setenv(string name, string value, int overwrite);

		[DllImport("libc", EntryPoint="unsetenv")]
		private static extern int unsetenv(string name);

		public Ui()
		{
			foreach(string name in new[] { "USB_PORT", "BT_PORT", "OTHER_PORT", "EXT", "NAME", "INPUTS", "BUTTONS", "BT_DEVICES" })
				Env(name, null);
			Env("TRACE", TracePath);
			Main = new Robo08();
			Main.Show();
			Application.DoEvents();
		}

		public void Dispose()
		{
			// closing the device first drops the stand-in's pending answers
			Menu("mnuDisconnect");
			Pump(100);
			Main.Close();
			Main.Dispose();
			File.Delete(TracePath);
		}

		// a setting of the stand-in (FTSTUB_name) as the process sees it; null unsets it
		public static void Env(string name, string value)
		{
			if(value == null)
				unsetenv("FTSTUB_" + name);
			else
				setenv("FTSTUB_" + name, value, 1);
		}

		// --- reach into the program's own controls
		public static T Get<T>(object owner, string field)
		{
			for(Type t = owner.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo fi = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
				if(fi != null)
					return (T)fi.GetValue(owner);
			}
			throw new ArgumentException(field);
		}

		public static T At<T>(object owner, string field, int idx)
		{
			return Get<T[]>(owner, field)[idx];
		}

		public void Menu(string item)
		{
			Get<ToolStripMenuItem>(Main, item).PerformClick();
		}

		public IfTabPage Page(int idx)
		{
			return (IfTabPage)Get<TabControl>(Main, "tbcControllers").TabPages[idx];
		}

		// brings the tab of a page to the front, as only a visible button can be clicked
		public IfTabPage Show(int idx, int tab)
		{
			Get<TabControl>(Main, "tbcControllers").SelectedIndex = idx;
			Page(idx).Controls.OfType<TabControl>().Single().SelectedIndex = tab;
			return Page(idx);
		}

		public int PageCount
		{
			get { return Get<TabControl>(Main, "tbcControllers").TabPages.Count; }
		}

		public string Log
		{
			get { return Get<TextBox>(Main, "tbxLog").Text; }
		}

		public string[] Trace()
		{
			return File.ReadAllLines(TracePath);
		}

		// --- waiting while the window goes on working
		public static void Pump(int ms)
		{
			for(DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(10))
				Application.DoEvents();
		}

		public static void WaitFor(Func<bool> done, string what)
		{
			for(DateTime end = DateTime.Now.AddSeconds(5); !done(); Thread.Sleep(10))
			{
				Assert.True(DateTime.Now < end, "timed out waiting for " + what);
				Application.DoEvents();
			}
		}

		// the last trace line that starts with prefix
		public string Last(string prefix)
		{
			return Trace().LastOrDefault(l => l.StartsWith(prefix));
		}

		// --- modal windows
		/// <summary>
		/// Runs action, which opens modal windows one after the other; each step is handed the top
		/// modal window and answers whether it took it. Every step must be taken.
		/// </summary>
		public static void Dialogs(Action action, params Func<Form, bool>[] steps)
		{
		int						taken = 0;
		Exception				failed = null;
		System.Windows.Forms.Timer	timer = new System.Windows.Forms.Timer();

			timer.Interval = 50;
			timer.Tick += delegate
			{
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
				try
				{
					if(top != null && taken < steps.Length && steps[taken](top))
						taken++;
				}
				catch(Exception e)
				{
					// a failed check closes the window, so the test goes on to report it
					failed = failed ?? e;
					top.Close();
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Dispose();
			}
			if(failed != null)
				throw failed;
			Assert.Equal(steps.Length, taken);
		}

		public static Func<Form, bool> Dialog<T>(Action<T> use) where T : Form
		{
			return f => { if(!(f is T)) return false; use((T)f); return true; };
		}

		// a message box: its caption and text are handed to seen, then it is closed
		public static Func<Form, bool> Message(Action<string> seen)
		{
			return f =>
			{
				FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
				if(text == null)
					return false;
				seen(f.Text + ": " + text.GetValue(f));
				f.Close();
				return true;
			};
		}

		public static string MessageOf(Action action)
		{
		string	seen = null;

			Dialogs(action, Message(s => seen = s));
			return seen;
		}

		// the file dialog: path goes into its file name box and Open is clicked
		public static Func<Form, bool> OpenFile(string path)
		{
			return f =>
			{
				if(f.Text != "Open")
					return false;
				// Mono's file dialog: the second combo box is the file name
				All(f).OfType<ComboBox>().ElementAt(1).Text = path;
				All(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
				return true;
			};
		}

		private static Control[] All(Control c)
		{
			return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x))).ToArray();
		}

		// --- the connection as a user makes it
		/// <summary>
		/// Chooses a port in the connection settings, with the restriction off: 0 is the port that
		/// isn't the controller's, 1 its USB and 2 its Bluetooth port.
		/// </summary>
		public void ChoosePort(int idx)
		{
			Dialogs(() => Menu("mnuSettings"), Dialog<Connect>(dlg =>
			{
				Get<CheckBox>(dlg, "cbxRestrict").Checked = false;
				Get<ComboBox>(dlg, "cbBoxPorts").SelectedIndex = idx;
				Get<Button>(dlg, "btnUse").PerformClick();
			}));
		}

		public void Connect(bool transfer)
		{
			ChoosePort(1);
			Menu("mnuConnect");
			if(transfer)
				Menu("mnuStartTA");
		}
	}
}
