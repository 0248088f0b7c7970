/*
 * Drives the inputs, counters, display, motor and PWM outputs and synchronised motor control of
 * the controller pages. It checks the calls the program makes, read back with Ui.Last as the last
 * trace line with a given prefix, and the values shown once the transfer area updates them.
 * Control arrays are indexed per port through Ui.At, so index 0 of UniModeVal, MotorTrack or
 * CntVal is I1, M1 or C1. Most tests start the transfer area, and the last test shows a
 * synchronised start being refused without it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Robo08Test.Tests
{
	// inputs, counters, display, motor / PWM outputs and motor control of a page
	public class IoTests
	{
		private static int Number(TextBox box)
		{
		int		n;

			// Text that cannot be parsed gives -1, so a wait for a count above a bound keeps
			// waiting instead of throwing.
			return int.TryParse(box.Text, out n) ? n : -1;
		}

		[Fact]
		public void InputModeIsSentAndValueShown()
		{
			using(Ui ui = new Ui())
			{
				// INPUTS gives each input's value. I2 must read 2500 in analog mode and 1 in
				// digital mode.
				Ui.Env("INPUTS", "0,2500");
				ui.Connect(true);
				IfTabPage page = ui.Page(0);
				ComboBox mode = Ui.At<ComboBox>(page, "UniModeVal", 1);
				TextBox value = Ui.At<TextBox>(page, "UniIo", 1);

				// Indexes 0 and 2 of the mode box are sent as digital=0 and digital=1, both with
				// mode=0. The call is traced during the change, so Last is read without waiting.
				mode.SelectedIndex = 0;
				Assert.Equal("uniconfig 0 I2 mode=0 digital=0", ui.Last("uniconfig"));
				Ui.WaitFor(() => value.Text == "2500", "analog value");

				mode.SelectedIndex = 2;
				Assert.Equal("uniconfig 0 I2 mode=0 digital=1", ui.Last("uniconfig"));
				Ui.WaitFor(() => value.Text == "1", "digital value");
			}
		}

		[Fact]
		public void CounterCountsAndResetsAndInverts()
		{
			using(Ui ui = new Ui())
			{
				ui.Connect(true);
				IfTabPage page = ui.Page(0);
				TextBox value = Ui.At<TextBox>(page, "CntVal", 0);
				TextBox edge = Ui.At<TextBox>(page, "CntEdge", 0);

				// M1 at track value 700 makes counter C1 count. Stopping the motor before the
				// reset lets the counter settle at 0.
				Ui.At<TrackBar>(page, "MotorTrack", 0).Value = 700;
				Ui.WaitFor(() => Number(value) > 5, "counter C1 to count");
				Ui.At<CheckBox>(page, "MotorStop", 0).Checked = true;

				Ui.At<Button>(page, "CntReset", 0).PerformClick();
				Assert.Equal("cntreset 0 C1", ui.Last("cntreset"));
				Ui.WaitFor(() => value.Text == "0", "counter C1 reset");

				string level = edge.Text;
				// Mode index 1 inverts the counter input, so the edge box must flip from whichever
				// level it showed before.
				Ui.At<ComboBox>(page, "CntMode", 0).SelectedIndex = 1;
				Assert.Equal("cntconfig 0 C1 mode=0", ui.Last("cntconfig"));
				Ui.WaitFor(() => edge.Text == (level == "0" ? "1" : "0"), "inverted edge");
			}
		}

		[Fact]
		public void DisplayButtonsShownAndMessageSent()
		{
			using(Ui ui = new Ui())
			{
				// BUTTONS sets the left and right display buttons, which are shown as 1 and 0.
				Ui.Env("BUTTONS", "1,0");
				ui.Connect(true);
				IfTabPage page = ui.Page(0);

				Ui.WaitFor(() => Ui.Get<TextBox>(page, "LeftButton").Text == "1" && Ui.Get<TextBox>(page, "RightButton").Text == "0", "display buttons");

				Ui.Get<TextBox>(page, "DisplayMsg").Text = "Hello";
				Ui.Get<Button>(page, "BtnShowMsg").PerformClick();
				Assert.Equal("message 0 Hello", ui.Last("message"));

				// Clearing empties the box and sends an empty message, which is traced as 'message
				// 0 ' with a trailing space.
				Ui.Get<Button>(page, "BtnClrMsg").PerformClick();
				Assert.Equal("", Ui.Get<TextBox>(page, "DisplayMsg").Text);
				Assert.Equal("message 0 ", ui.Last("message"));
			}
		}

		[Fact]
		public void MotorDutyWithStopAndNull()
		{
			using(Ui ui = new Ui())
			{
				ui.Connect(true);
				IfTabPage page = ui.Show(0, 1);
				TrackBar track = Ui.At<TrackBar>(page, "MotorTrack", 0);
				CheckBox stop = Ui.At<CheckBox>(page, "MotorStop", 0);

				// The track centre, 512, is standstill. A value of 612 gives duty 100 in one
				// direction (sent as 100 0), and 400 gives 112 in the other (sent as 0 112).
				track.Value = 612;
				Assert.Equal("100", Ui.At<TextBox>(page, "MotorDuty", 0).Text);
				Assert.Equal("motor 0 M1 100 0", ui.Last("motor 0 M1"));

				// While stop is checked, 0 0 is sent and moving the track sends zeros too.
				// Unchecking stop sends the track's current value.
				stop.Checked = true;
				Assert.Equal("motor 0 M1 0 0", ui.Last("motor 0 M1"));
				track.Value = 400;
				Assert.Equal("motor 0 M1 0 0", ui.Last("motor 0 M1"));
				stop.Checked = false;
				Assert.Equal("motor 0 M1 0 112", ui.Last("motor 0 M1"));

				// TrackSet returns the track to 512, which shows duty 0 and sends 0 0.
				Ui.At<Button>(page, "TrackSet", 0).PerformClick();
				Assert.Equal(512, track.Value);
				Assert.Equal("0", Ui.At<TextBox>(page, "MotorDuty", 0).Text);
				Assert.Equal("motor 0 M1 0 0", ui.Last("motor 0 M1"));
			}
		}

		[Fact]
		public void OutputModeSendsPwmAndIgnoresMotorTrack()
		{
			using(Ui ui = new Ui())
			{
				ui.Connect(true);
				IfTabPage page = ui.Show(1, 1);

				// Output mode on M2 lets output track O3 send PWM values, with 4 on the track
				// giving 256.
				Ui.At<RadioButton>(page, "PwmOn", 1).Checked = true;
				Assert.Equal("motorconfig 1 M2 output", ui.Last("motorconfig 1 M2"));

				Ui.At<TrackBar>(page, "OutTrack", 2).Value = 4;
				Assert.Equal("output 1 O3 256", ui.Last("output 1 O3"));
				Ui.WaitFor(() => Number(Ui.At<TextBox>(page, "CntVal", 1)) > 0, "counter C2 of the running outputs");

				// The number of M2 motor calls must be the same before and after moving its track,
				// which shows that the motor track is ignored in output mode.
				int sent = ui.Trace().Count(l => l.StartsWith("motor 1 M2"));
				Ui.At<TrackBar>(page, "MotorTrack", 1).Value = 700;
				Assert.Equal(sent, ui.Trace().Count(l => l.StartsWith("motor 1 M2")));
			}
		}

		[Fact]
		public void SynchronisedRunStopsAtItsDistance()
		{
			using(Ui ui = new Ui())
			{
				ui.Connect(true);
				IfTabPage page = ui.Show(0, 2);
				ProgressBar running = Ui.Get<ProgressBar>(page, "PBarSync");
				TextBox distance = Ui.Get<TextBox>(page, "PulseCnt");

				// The synchronised duty box mirrors the track, which shows 200 here.
				Ui.Get<TrackBar>(page, "SyncTrack").Value = 200;
				Assert.Equal("200", Ui.Get<TextBox>(page, "DutySync").Text);

				// a long run, stopped by hand, then the counters reset
				distance.Text = "100000";
				// PBarSync is visible while a synchronised run is going. Stopping by hand hides it
				// and sends motorstop.
				Ui.Get<Button>(page, "SyncStart").PerformClick();
				Assert.True(running.Visible);
				Ui.Get<Button>(page, "SyncStop").PerformClick();
				Assert.False(running.Visible);
				Assert.Equal("motorstop 0", ui.Last("motorstop"));
				// The reset sends one counter reset for C1 and one for C2, and these are the last
				// two calls in the trace.
				Ui.Get<Button>(page, "SyncCntReset").PerformClick();
				Assert.Equal(new[] { "cntreset 0 C1", "cntreset 0 C2" }, ui.Trace().Skip(ui.Trace().Length - 2));

				// a run that reaches its distance ends by itself; the duty follows the track meanwhile
				distance.Text = "30";
				// Start sends M1 as master, M2 as slave and the distance from PulseCnt, and moving
				// the track meanwhile sends a plain motor call. The run then ends by itself,
				// giving the second motorstop, and the master counter shows 30.
				Ui.Get<Button>(page, "SyncStart").PerformClick();
				Assert.Equal("motorex 0 M1 duty=200 dir=0 slave=M2 dist=30", ui.Last("motorex"));
				Ui.Get<TrackBar>(page, "SyncTrack").Value = 300;
				Assert.Equal("motor 0 M1 300 0", ui.Last("motor 0 M1"));
				Ui.WaitFor(() => !running.Visible, "the run to reach its distance");
				Assert.Equal(2, ui.Trace().Count(l => l == "motorstop 0"));
				Ui.WaitFor(() => Ui.Get<TextBox>(page, "CntValM").Text == "30", "master counter at the distance");
			}
		}

		[Fact]
		public void MotorControlNeedsRunningTransferArea()
		{
			using(Ui ui = new Ui())
			{
				ui.Connect(false);
				// Without the transfer area, the start shows a message and no motorex call is
				// made.
				Button start = Ui.Get<Button>(ui.Show(0, 2), "SyncStart");

				Assert.Contains("TransferArea not running", Ui.MessageOf(start.PerformClick));
				Assert.DoesNotContain(ui.Trace(), l => l.StartsWith("motorex"));
			}
		}
	}
}
