/*
 * Declares cdecl entry points of the same native library for remote control: running, stopping and
 * pausing a program, sending a file or a byte buffer, issuing a command, updating firmware from a
 * path and cleaning a disk.
 */
using System.Runtime.InteropServices;

namespace Robo08Test
{
	/// <summary>
	/// String arguments marshal as ANSI by default. Delegates passed as report callbacks must stay
	/// referenced by the caller for as long as the native side may call them, or the garbage
	/// collector can reclaim them.
	/// </summary>
	public class IFRem
	{
		//	remote control stuff
		//
		//	Prog. continue/pause/stop
		[DllImport(".\\ftMscLibEx.dll", EntryPoint = "FtProgramRun", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint ProgramRun(uint fthdl, int shmId);
	
		/// <summary>
		/// Like ProgramRun, the stop and pause calls take only the handle and shmId and return the
		/// native status.
		/// </summary>
		[DllImport(".\\ftMscLibEx.dll", EntryPoint = "FtProgramStop", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint ProgramStop(uint fthdl, int shmId);
	
		[DllImport(".\\ftMscLibEx.dll", EntryPoint = "FtProgramPause", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint ProgramPause(uint fthdl, int shmId);
	
		//	Download file
		[DllImport(".\\ftMscLibEx.dll", EntryPoint = "FtFileUpload", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint FileUpload(uint fthdl, string name, uint dev, dlgReport fpReport);

		//	Remote command
		[DllImport(".\\ftMscLibEx.dll", EntryPoint = "FtRemoteCmd", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint RemoteCmd(uint fthdl, string cmd, dlgRemCmd fpReport);

		//	Ram File upload
		[DllImport(".\\ftMscLibEx.dll", EntryPoint = "FtRamFileUpload", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint RamFileUpload(uint fthdl, uint dev, byte[] rpp, uint len, string name,
												dlgReport fpReport);

		//	Firmware Update from file in path
		[DllImport(".\\ftMscLibEx.dll", EntryPoint = "RoboTxFwUpdate", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint RoboTxFwUpdate(uint fthdl, string path, dlgFwUpdReport fpReport);

		//	Clean Disk
		[DllImport(".\\ftMscLibEx.dll", EntryPoint = "RTxCleanDisk", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint RemCleanDisk(uint fthdl, uint dev);

	}
}
