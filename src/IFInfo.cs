/*
 * Declares cdecl entry points of a native library that read status and identification from an
 * interface addressed by a uint handle and, for most, a shmId, plus string helpers around the
 * text-returning calls. Each helper allocates a StringBuilder with a fixed capacity, passes that
 * same capacity as the length argument, and returns the text when the native call returns nonzero,
 * otherwise null. The hostname and Bluetooth address imports are private, so callers reach them
 * only through the helpers; the other raw imports stay public beside their helpers.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Robo08Test
{
	public class IFInfo
	{
		/// <summary>
		/// Character counts without the terminator; the helpers add one, so the hostname buffer
		/// holds 17 and the Bluetooth address buffer 18.
		/// </summary>
		private const int HOSTNAME_LEN	= 16;
		private const int BTADDR_LEN	= 17;

		/// <summary>
		/// The relative path makes loading depend on the process's current directory. A bool passed
		/// by ref marshals by default as a 4-byte Win32 BOOL.
		/// </summary>
		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetRoboTxSlaveAlive", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint IsIFSlaveAlive (uint fthdl, int id, ref bool alive);

		/// <summary>
		/// No length is passed, so the caller must size the array for whatever the native side
		/// writes.
		/// </summary>
		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetRoboTxSlaveState", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint IFSlaveState (uint fthdl, byte[] alive);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetRoboTxDevName", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint IF08Hostname(uint fthdl, int shmId, StringBuilder sb, uint len);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetRoboTxBtAddr", CallingConvention = CallingConvention.Cdecl)]
		private static extern uint IF08BtAddress(uint fthdl, int shmId, StringBuilder sb, uint len);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetRoboTxFwStr", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint IFFirmwareStr (uint fthdl, int shmId, StringBuilder sb, uint len);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetRoboTxFwVal", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint IFFirmwareVal (uint fthdl, int shmId, ref uint value);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetRoboTxHwStr", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint IFHardwareStr (uint fthdl, int shmId, StringBuilder sb, uint len);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetRoboTxSerialStr", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint SerNumStr (uint fthdl, int shmId, StringBuilder sb, uint len);

		/// <summary>
		/// Fills seven counters through ref arguments; ResetTrapStatistic below takes only the
		/// handle.
		/// </summary>
		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetTrapStatistic", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint GetTrapStatistic (uint fthdl, ref uint val1, ref uint val2, ref uint val3, ref uint val4,
											ref uint val5, ref uint val6, ref uint val7);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="ResetTrapStatistic", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint ResetTrapStatistic (uint fthdl);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetSessionId", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint GetSessionId ();

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetRoboTxDllStr", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint RoboLibDllStr (uint fthdl, int shmId, StringBuilder sb, uint len);


		/// <summary>
		/// One extra slot beyond HOSTNAME_LEN holds the terminator, so a full 16 character name
		/// fits.
		/// </summary>
		public static string GetIFHostname (uint fthdl, int shmId)
		{
			StringBuilder sb = new StringBuilder (null, HOSTNAME_LEN +1);
			if (IF08Hostname(fthdl, shmId, sb, HOSTNAME_LEN +1) != 0)
				return sb.ToString();
			else
				return null;
		}

		public static string GetIFBtAddress (uint fthdl, int shmId)
		{
			StringBuilder sb = new StringBuilder (null, BTADDR_LEN +1);
			if (IF08BtAddress (fthdl, shmId, sb, BTADDR_LEN +1) != 0)
				return sb.ToString ();
			else
				return null;
		}

		public static string GetIFFirmwareStr (uint fthdl, int shmId)
		{
			// Firmware, hardware and serial strings share a 20 character buffer, leaving room for
			// 19 characters plus the terminator.
			StringBuilder sb = new StringBuilder (null, 20);
			if (IFFirmwareStr (fthdl, shmId, sb, 20) != 0)
				return sb.ToString ();
			else
				return null;
		}

		public static string GetIFHardwareStr (uint fthdl, int shmId)
		{
			StringBuilder sb = new StringBuilder (null, 20);
			if (IFHardwareStr (fthdl, shmId, sb, 20) != 0)
				return sb.ToString ();
			else
				return null;
		}

		public static string GetSerialNumStr (uint fthdl, int shmId)
		{
			StringBuilder sb = new StringBuilder (null, 20);
			if (SerNumStr (fthdl, shmId, sb, 20) != 0)
				return sb.ToString ();
			else
				return null;
		}

		public static string GetRoboLibDllStr (uint fthdl, int shmId)
		{
			// A capacity of 5 leaves room for four characters before the terminator.
			StringBuilder sb = new StringBuilder (null, 5);
			if (RoboLibDllStr (fthdl, shmId, sb, 5) != 0)
				return sb.ToString ();
			else
				return null;
		}
	}
}
