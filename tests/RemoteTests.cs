/*
 * Exercises the Remote menu: program run, pause and stop, uploads to flash and RAM, remote
 * commands, disk cleaning, firmware update and the trap statistic. Results are checked in the main
 * window's log text and the trace of calls. Files are answered in the modal file dialog through
 * Ui.OpenFile, after the dialog is pointed at a private temp folder. The files are zero-filled
 * with a given size, and that size reappears in the trace lines. Results reported later, such as
 * upload progress or command answers, are waited for in the log.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Robo08Test.Tests
{
	// remote control and the trap statistic through the main window's menu
	public class RemoteTests
	{
		// a folder of its own: Mono's file dialog can hang making thumbnails of images beside the files
		private static readonly string	Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Robo08Test.Tests")).FullName;

		/// <summary>
		/// Writes size zero bytes, replacing any file of that name left by an earlier test.
		/// </summary>
		private static string TempFile(string name, int size)
		{
		string	path = Path.Combine(Folder, name);

			File.WriteAllBytes(path, new byte[size]);
			return path;
		}

		// a menu item that asks for a file, answered in the file dialog (opened in Folder) with path
		private static void WithFile(Ui ui, string item, string path)
		{
			// InitialDirectory is set before each menu click so the dialog opens in Folder. The
			// dialog step then types path and clicks Open.
			Ui.Get<OpenFileDialog>(ui.Main, "dlgOpenFile").InitialDirectory = Folder;
			Ui.Dialogs(() => ui.Menu(item), Ui.OpenFile(path));
		}

		private static void WaitLog(Ui ui, string text)
		{
			// This is a substring match over the whole log text, so text may be part of a longer
			// line.
			Ui.WaitFor(() => ui.Log.Contains(text), "log '" + text + "'");
		}

		[Fact]
		public void ProgramRunsPausesAndStopsOnceUploaded()
		{
			using(Ui ui = new Ui())
			{
				ui.Connect(false);
				// Run fails before anything is uploaded. After an upload, run, pause and stop
				// succeed, and each is traced once in that order.
				ui.Menu("mnuProgRun");
				Assert.Contains("Program Run: FTLIB_ERR_FAILED", ui.Log);

				WithFile(ui, "mnuUpload", TempFile("prog.bin", 100));
				ui.Menu("mnuProgRun");
				ui.Menu("mnuProgPause");
				ui.Menu("mnuProgStop");
				Assert.Contains("Program Run: FTLIB_ERR_SUCCESS", ui.Log);
				Assert.Contains("Program Pause: FTLIB_ERR_SUCCESS", ui.Log);
				Assert.Contains("Program Stop: FTLIB_ERR_SUCCESS", ui.Log);
				Assert.Equal(new[] { "program run", "program pause", "program stop" }, ui.Trace().Where(l => l.StartsWith("program")));
			}
		}

		[Fact]
		public void UploadsToFlashAndRamReportTheirSteps()
		{
			using(Ui ui = new Ui())
			{
				ui.Connect(false);
				string path = TempFile("prog.bin", 100);

				WithFile(ui, "mnuUpload", path);
				Assert.Contains("Upload File '" + path + "': FTLIB_ERR_SUCCESS", ui.Log);
				// The start and done reports arrive after the upload call's own result, so they
				// are waited for.
				WaitLog(ui, "Upload report: FTLIB_ERR_UPLOAD_START");
				WaitLog(ui, "Upload report: FTLIB_ERR_UPLOAD_DONE");
				// The trace line names the target, then the file name without its folder, then the
				// byte count.
				Assert.Contains("upload flash prog.bin 100", ui.Trace());

				WithFile(ui, "mnuRamUpload", path);
				Assert.Contains("Upload File to RAM '" + path + "': FTLIB_ERR_SUCCESS", ui.Log);
				Assert.Contains("upload ram prog.bin 100", ui.Trace());
			}
		}

		[Fact]
		public void RemoteCommandIsAnsweredAndCleanDiskEmptiesTheDisk()
		{
			using(Ui ui = new Ui())
			{
				ui.Connect(false);
				WithFile(ui, "mnuUpload", TempFile("prog.bin", 100));
				ToolStripTextBox command = Ui.Get<ToolStripTextBox>(ui.Main, "tbxRemCmd");

				// The dir answer lists the uploaded file with its target and size. After cleaning,
				// the same command answers no files.
				command.Text = "dir";
				ui.Menu("mnuRemCmd");
				Assert.Contains("Remote Command 'dir': FTLIB_ERR_SUCCESS", ui.Log);
				WaitLog(ui, "flash prog.bin 100");

				ui.Menu("mnuCleanDisk");
				Assert.Contains("Clean Disk: FTLIB_ERR_SUCCESS", ui.Log);
				ui.Menu("mnuRemCmd");
				WaitLog(ui, "no files");
			}
		}

		[Fact]
		public void FirmwareUpdateReportsItsProgressToTheEnd()
		{
			using(Ui ui = new Ui())
			{
				ui.Connect(false);
				WithFile(ui, "mnuFwUpdate", TempFile("firmware.bin", 2000));
				// Progress is reported in steps. The test waits for the finished report and then
				// requires the last step, 4 of 4, to be logged.
				WaitLog(ui, "Firmware Update: FTLIB_FWUPD_FINISHED");
				Assert.Contains("Firmware Update: FTLIB_FWUPD_STEP step 4 of 4", ui.Log);
				Assert.Contains("fwupdate firmware.bin 2000", ui.Trace());
			}
		}

		[Fact]
		public void MissingFilesAreReported()
		{
			using(Ui ui = new Ui())
			{
				ui.Connect(false);
				// the path is typed into the file dialog, which then doesn't check it
				Ui.Get<OpenFileDialog>(ui.Main, "dlgOpenFile").CheckFileExists = false;
				// With the check off, the dialog accepts the missing path, so the program's own
				// read fails. Upload logs a read error, firmware update logs a file error, and
				// neither reaches the trace.
				string missing = Path.Combine(Folder, "missing.bin");

				WithFile(ui, "mnuUpload", missing);
				Assert.Contains("Upload File '" + missing + "': FTLIB_ERR_UPLOAD_FILE_READ_ERR", ui.Log);
				WithFile(ui, "mnuFwUpdate", missing);
				WaitLog(ui, "Firmware Update: FTLIB_FWUPD_ERR_FILE_READ cannot read");
				Assert.DoesNotContain(ui.Trace(), l => l.StartsWith("upload") || l.StartsWith("fwupdate"));
			}
		}

		[Fact]
		public void TrapStatisticCountsCyclesAndResets()
		{
			using(Ui ui = new Ui())
			{
				ui.Connect(true);
				// Running the transfer for 300 ms lets cycles accumulate before the first reading.
				Ui.Pump(300);
				// Each call asks for a fresh statistic. It takes the newest 'Trap Statistic: '
				// line, skips that 16-character prefix and parses the first comma-separated field.
				Func<uint> cycles = () =>
				{
					ui.Menu("mnuTrapStat");
					string line = ui.Log.Split('\n').Last(l => l.StartsWith("Trap Statistic: "));
					return uint.Parse(line.Substring(16).Split(',')[0]);
				};

				uint before = cycles();
				Assert.True(before >= 10, "cycles counted: " + before);
				ui.Menu("mnuTrapReset");
				Assert.Contains("Reset Trap Statistic: FTLIB_ERR_SUCCESS", ui.Log);
				// The reset starts the count over, so a new reading falls below the earlier one.
				Assert.True(cycles() < before);
			}
		}
	}
}
