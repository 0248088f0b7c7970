using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Robo08Test
{
    // error codes
    public enum FTERR : uint
    {
        /// <summary>
        /// Only success is zero; all other codes share the 0xE000 high word and are grouped by
        /// their third hex digit.
        /// </summary>
        FTLIB_ERR_SUCCESS = 0,
        FTLIB_ERR_TIMEOUT = 0xE000100C,
        FTLIB_ERR_FAILED = 0xE0001000,
        FTLIB_ERR_INVALID_PARAM = 0xE0001018,
        FTLIB_ERR_SOME_DEVICES_ARE_OPEN = 0xE0001101,
        FTLIB_ERR_DEVICE_NOT_OPEN = 0xE0001103,
        FTLIB_ERR_THREAD_IS_RUNNING = 0xE00012A5,
        FTLIB_ERR_THREAD_NOT_RUNNING = 0xE00012A6,
        FTLIB_ERR_THREAD_SYNCHRONIZED = 0xE00012AF,
        FTLIB_ERR_UPLOAD_FILE_READ_ERR = 0xE0001401,
        FTLIB_ERR_UPLOAD_START = 0xE0001403,
        FTLIB_ERR_UPLOAD_CANCELED = 0xE0001404,
        FTLIB_ERR_UPLOAD_FAILED = 0xE0001405,
        FTLIB_ERR_UPLOAD_TIMEOUT = 0xE0001406,
        FTLIB_ERR_UPLOAD_ACK = 0xE0001407,
        FTLIB_ERR_UPLOAD_NAK = 0xE0001408,
        FTLIB_ERR_UPLOAD_DONE = 0xE0001409,
        FTLIB_ERR_UPLOAD_FLASHWRITE = 0xE000140A,
        FTLIB_ERR_OPEN_COM = 0xE0001906,
        /// <summary>
        /// The FWUPD codes double as progress reports for a firmware update, not only as failures.
        /// </summary>
        FTLIB_FWUPD_UPLOAD_START = 0xE0003000,
        FTLIB_FWUPD_UPLOAD_DONE = 0xE0003001,
        FTLIB_FWUPD_TIMEOUT = 0xE0003002,
        FTLIB_FWUPD_FLUSH_DISK = 0xE0003003,
        FTLIB_FWUPD_CLEAN_DISK = 0xE0003004,
        FTLIB_FWUPD_ERR_FILE_READ = 0xE0003005,
        FTLIB_FWUPD_UPLOAD_FAILED = 0xE0003006,
        FTLIB_FWUPD_STARTING = 0xE0003007,
        FTLIB_FWUPD_FINISHED = 0xE0003008,
        FTLIB_FWUPD_REM_COMMAND = 0xE0003009,
        FTLIB_FWUPD_REM_TIMEOUT = 0xE000300A,
        FTLIB_FWUPD_REM_FAILED = 0xE000300B,
        FTLIB_FWUPD_IZ_STEPS = 0xE000300C,
        FTLIB_FWUPD_STEP = 0xE000300D,
        FTLIB_BT_INVALID_CONIDX = 0xE0004000,
        FTLIB_BT_CON_NOT_EXISTS = 0xE0004001,
        FTLIB_BT_CON_ACTIVE = 0xE0004002,
        FTLIB_BT_CON_INACTIVE = 0xE0004003,
        FTLIB_BT_CON_WRONG_ADDR = 0xE0004004,
        FTLIB_BT_CON_WAIT_BUSY  = 0xE0004005
    };
    public enum PortSelect
    {
        ALL, // searches ALL ports
        USBPORT, // searches only USB ports
        BTPORT // searches only BT ports
    }
    public struct BtMsgStatus
    {
        /// <summary>
        /// Every field is marshalled as a 16-bit value, so the native side sees a packed layout of
        /// 2-byte words.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 chanIdx;  // channel index
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 status;   // status of message:
                                // 1 = send indication (non-blocking send: message is in queue or already sent)
                                // 2 = connect indication (connection is established)
                                // 3 = data transmission indication (receiver got the message)
                                // 4 = connection release (disconnect requested by one of the parties)
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 msglen;   // length of the message: 0 == invalid
        /// <summary>
        /// SizeConst must match the native buffer length, or the structs after it are read at the
        /// wrong offsets.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] // = BTMSGLEN
        public char[] msg;      // ATTENTION: msg[] is char[16] [ = BTMSGLEN ], not the Pascal TBtMsg = byte[16]
                                // but handling of the messages are inside CSI otherwise using bytes!
                                // (like all transmission data processing)
                                // changing this from byte[] to char[] for the communication channel
                                // into the DLL only!!
    };
    /// <summary>
    /// These values must match the scan status codes the native library reports.
    /// </summary>
    public enum BtScanStatus : int
    {
        SCAN_NOT_POSSIBLE = 0,
        SCAN_START = 1,
        SCAN_RESULT = 2,
        SCAN_BUSY = 3,
        SCAN_TIMEOUT = 4,
        SCAN_END = 5,
    }
    /// <summary>
    /// Field order and the two padding arrays fix the native layout, so the struct must not be
    /// reordered or trimmed.
    /// </summary>
    public struct BtScanResult
    {
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 status;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] BtAddr;
        /// <summary>
        /// The two padding bytes after the 6-byte address bring the name to an offset of 8.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public byte[] dummy_1; // fill space for data alignment
        /// <summary>
        /// ByValTStr keeps one of the 17 characters for the terminating null, leaving at most 16
        /// visible name characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 17)]
        public String BtName;
        /// <summary>
        /// These three padding bytes round the 17-byte name up to 20, giving a total of 2 + 6 + 2 +
        /// 17 + 3 = 30 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] dummy_2; // fill space for data alignment
    }
    /// <summary>
    /// These values are compared against the native ConState, so the numbering must stay in step
    /// with it.
    /// </summary>
    public enum BtConStatus : int
    {
        BT_SUCCESS = 0,
        BT_CON_EXIST = 1, // use already existing/open bluetooth connection
        BT_CON_SETUP = 2, // setup new bluetooth connection
        BT_SWITCHED_OFF = 3, // controller is not initialized
        BT_ALL_CHAN_BUSY = 4, // NO_FREE_CHANNEL
        BT_NOT_ROBOTX = 5,
        BT_CON_TIMEOUT = 6,
        BT_CON_INVALID = 7,
        BT_CON_RELEASE = 8, // connection release by remote device -> can be a valid situaion
        BT_LISTEN_ACTIVE = 9, // indicates that smth can be read
        BT_RECEIVE_ACTIVE = 10, // indicates that smth can be read
        BT_CON_INDICATION = 11, // indicates that a new remote device is listening or connected
        BT_DISCON_INDICATION = 12, // indicates that a remote device has disconnecte
        BT_MSG_INDICATION = 13, // indicates that a message is received
        BT_CHANNEL_BUSY = 14,
        BT_BTADDR_BUSY = 15, // bluetooth address is occupied by another gui instance!
        BT_NO_LISTEN_ACTIVE = 16, // remote device has called OpenWrite
        BT_CON_STATUS_INVALID = 17
    };
    public struct BtTAStatus
    {
        /// <summary>
        /// Only the low byte carries the signed ConState, but the field is read as a full 16-bit
        /// word.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 ConState;   // int8_t  ConState, points to one of BtConStatus
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 IsListen;   // BOOL   IsListen
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 IsRead;     // BOOL   IsRead
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 Signal;     // uint16_t Signal
    }
    /// <summary>
    /// The status of all BT_CNT_MAX (8) channels, as the transfer area holds it.
    /// </summary>
    public struct BtAllStatus
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public BtTAStatus[] status;
    }
    // callback data of a Bluetooth action
    public struct BtCBStatus
    {
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 chanIdx;  // channel index
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 status;   // points to one of BtConStatus
    };
    /// <summary>
    /// This struct is managed only and is never marshalled, so its field layout is free.
    /// </summary>
    public struct BtDevice
    {
        public int idx;
        public int chanIdx;
        public byte[] BtAddr;
        public String BtAddrStr;
        public String BtName;
        public SByte BtStatus;
        public UInt16 signal;
    }
    // event handler signatures
    public delegate void ScanResultEventHandler(BtScanResult data);
    public delegate void BtMsgStateEventHandler(BtMsgStatus data);
    public delegate void BtStatusEventHandler(int action, BtCBStatus data);
    public delegate void PortIdxEventHandler(bool restrict, int type, int idx, String[] plist);
    public delegate void SetConIdxEventHandler(int idx, int conIdx);
    public delegate void SendMsgEventHandler(int idx, String btmsg);
    public delegate void UpdFwEventHandler(String fwPath);
    /// <summary>
    /// The numbering from zero must match the mode index passed to the device.
    /// </summary>
    enum INPMODE
    {
        MODE_U = 0, // Gui checks if R5 or R15
        MODE_R5,
        MODE_R15,
        MODE_USENSOR,
        MODE_INVALID
    }
    enum CNTMODE
    {
        MODE_INV = 0,
        MODE_NORMAL
    }
    public delegate void dlgAutoStart();
    public delegate void dlgRemCmd(string data, uint len);
    public delegate void dlgFwUpd(uint status);
    // Bluetooth
    public delegate void dlgReport(uint status);
    public delegate void dlgBtScanResult(BtScanResult data);
    public delegate void dlgBtAction(int action);
    public delegate void dlgBtStatus(int action, BtCBStatus data);
    public delegate void dlgSendBtMsg(int idx, string txt);
    public delegate void dlgBtMsgHandling(BtMsgStatus data);
    public delegate void dlgMotorReached(uint shmId, uint idx);
    public delegate void dlgSlaveState(uint shmId, uint state);
    public delegate void dlgMenuAction(int id);
    public delegate void dlgSetConIdx(int idx, int conidx);
    /// <summary>
    /// Passing by ref lets the callee fill the struct in place instead of working on a copy.
    /// </summary>
    public delegate void dlgBtMsgReply(ref BtMsgStatus data);
    public delegate void dlgBtScanReply(ref BtScanResult data);
    public delegate void dlgBtStatReply(ref BtCBStatus data);
    public delegate void dlgConIdxForm();
    public delegate void dlgFwUpdReport(uint status, string text);
    public delegate void dlgFwUpdStatus(uint status, string text);
    public delegate void dlgAddTree();
    public delegate void dlgAppendText(string text);
}
