/*
 * Declares the Bluetooth entry points of ftMscLibEx.dll and the action numbers that the Bluetooth
 * menu and buttons hand to their delegates. A call names the device handle and, for a link, a
 * channel index. It returns at once, and the outcome comes later through the delegate passed with
 * it. The one exception is GetActBtStatus, which fills its struct during the call.
 */
using System.Runtime.InteropServices;

namespace Robo08Test
{
	/// <summary>
	/// The action numbers of the Bluetooth menu and buttons, passed as the int of dlgMenuAction
	/// and dlgBtAction.
	/// </summary>
	public static class BtAction
	{
		public const int	BT_CONNECT		= 2;
		public const int	BT_DISCONNECT	= 3;
		public const int	BT_SEND			= 4;
		public const int	BT_READ			= 5;
		public const int	BT_READ_OFF		= 6;
		public const int	BT_LISTEN_ON	= 7;
		public const int	BT_LISTEN_OFF	= 8;
		public const int	BT_STATUS		= 9;
	}

	/// <summary>
	/// Bluetooth calls; each returns 0 when the request is taken, and the library answers later
	/// through the callback it is handed.
	/// </summary>
	public class BtApp
	{
		/// <summary>
		/// The scan delegate is turned into a function pointer for the library, so the caller must
		/// keep a reference to it for as long as scan replies can arrive; otherwise the garbage
		/// collector may reclaim it.
		/// </summary>
		[DllImport(".\\ftMscLibEx.dll", EntryPoint="StartScanBtDevice", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint StartScanBtDevice (uint fthdl, dlgBtScanReply fpScan);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="CancelBtScan", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint CancelBtScan (uint fthdl);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="ConnectBtAddr", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint ConnectBtAddr (uint fthdl, uint chanIdx, byte[] btAddr, dlgBtStatReply fpReply);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="DisconBtAddr", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint DisconBtAddr (uint fthdl, uint chanIdx, dlgBtStatReply fpReply);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="SendBtMsg", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint SendBtMsg (uint fthdl, uint chanIdx, uint len, string msg, dlgBtStatReply fpReply);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="ReadBtMsg", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint ReadBtMsg (uint fthdl, uint chanIdx, dlgBtMsgReply fpReply);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="NoReadBtMsg", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint NoReadBtMsg (uint fthdl, uint chanIdx, dlgBtStatReply fpReply);

		[DllImport(".\\ftMscLibEx.dll", EntryPoint="ListenBtAddr", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint ListenBtAddr (uint fthdl, uint chanIdx, byte[] btAddr, dlgBtStatReply fpReply);

		/// <summary>
		/// The entry point name must match the DLL export exactly as written here.
		/// </summary>
		[DllImport(".\\ftMscLibEx.dll", EntryPoint="NoListenBtAdr", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint NoListenBtAdr (uint fthdl, uint chanIdx, dlgBtStatReply fpReply);

		/// <summary>
		/// Unlike the calls above, this takes no device handle and a signed channel index, and it
		/// writes its result into status before returning.
		/// </summary>
		[DllImport(".\\ftMscLibEx.dll", EntryPoint="GetActBtStatus", CallingConvention = CallingConvention.Cdecl)]
		public static extern uint GetActBtStatus (int chanIdx, ref BtTAStatus status);
	}
}
