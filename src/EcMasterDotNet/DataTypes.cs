/*
 * Managed definitions for an EtherCAT master interop layer. The enums name device states, run
 * modes, port kinds, mailbox protocols, raw frame commands, object data type codes and slave info
 * entries. The delegates come in two kinds. The native ones use cdecl so unmanaged code can call
 * them through function pointers, and they take raw pointers and byte strings. The managed ones
 * carry the same notifications as typed values and strings.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EcMasterDotNet
{
	#region Special data types
	/// <summary>
	/// Values do not follow declaration order: PREOP is 2, BOOTSTRAP is 3 and OP is 8. Compare
	/// states by value, never by position in the list, and treat Unknown as lying outside that
	/// range.
	/// </summary>
	public enum EcDeviceState
	{
		Unknown = 0xFFEF,
		INIT = 1,
		BOOTSTRAP = 3,
		PREOP = 2,
		SAFEOP = 4,
		OP = 8
	}
	public enum EcRunMode
	{
		None,
		Local,
		RasServer,
		RasClient
	}
	public enum EcPorts
	{
		EBUS,
		Ethernet,
		NotConfigured,
		NotImplemented,
		Unknown
	}
	/// <summary>
	/// Each member is a separate single bit, from AOE at 1 up to VOE at 32, so protocols combine
	/// with bitwise OR; for example COE | FOE gives 12.
	/// </summary>
	[Flags]
	public enum EMbxProtocol 
	{ 
		VOE = 1 << 5, 
		SOE = 1 << 4, 
		FOE = 1 << 3, 
		COE = 1 << 2, 
		EOE = 1 << 1, 
		AOE = 1 << 0 
	}
	public enum ELinkMode 
	{ 
		UNDEFINED = 0, 
		INTERRUPT, 
		POLLING, 
		RANDOM 
	}
	public enum EMailBoxFlags { NONE = 0, SDO_COMPLETE = 1 << 0 }

	/// <summary>
	/// Values 0 through 14 are consecutive and EXT jumps to 255, so a command byte cast to this
	/// enum may be an undeclared value.
	/// </summary>
	public enum RawCmd
	{
		NOP = 0,
		APRD = 1,  //!< Auto increment physical read
		APWR = 2,  //!< Auto increment physical write
		APRW = 3,  //!< Auto increment physical read write
		FPRD = 4,  //!< Configured address physical read
		FPWR = 5,  //!< Configured address physical write
		FPRW = 6,  //!< Configured address physical read write
		BRD = 7,   //!< Broadcast read
		BWR = 8,   //!< Broadcast write
		BRW = 9,   //!< Broadcast read write
		LRD = 10,  //!< Logical memory read
		LWR = 11,  //!< Logical memory write
		LRW = 12,  //!< Logical memory read write
		ARMW = 13, //!< Auto increment physical read multiple write
		FRMW = 14, //!< Configured address physical memory multiple write
		EXT = 255,
	};

	/// <summary>
	/// Codes are neither in numeric order nor contiguous; 0x000E, 0x0017 and 0x001C are absent.
	/// Conversion must go by value, and casting an unlisted code yields an undeclared value rather
	/// than UNKNOWN.
	/// </summary>
	public enum EDataTypes
	{
		UNKNOWN = 0x0000,
		BOOLEAN = 0x0001,
		INTEGER8 = 0x0002,
		INTEGER16 = 0x0003,
		INTEGER32 = 0x0004,
		UNSIGNED8 = 0x0005,
		UNSIGNED16 = 0x0006,
		UNSIGNED32 = 0x0007,
		REAL32 = 0x0008,
		VISIBLESTRING = 0x0009,
		OCTETSTRING = 0x000A,
		UNICODESTRING = 0x000B,
		TIMEOFDAY = 0x000C,
		TIMEDIFFERENCE = 0x000D,
		DOMAIN = 0x000F,
		INTEGER24 = 0x0010,
		REAL64 = 0x0011,
		INTEGER40 = 0x0012,
		INTEGER48 = 0x0013,
		INTEGER56 = 0x0014,
		INTEGER64 = 0x0015,
		UNSIGNED24 = 0x0016,
		UNSIGNED40 = 0x0018,
		UNSIGNED48 = 0x0019,
		UNSIGNED56 = 0x001A,
		UNSIGNED64 = 0x001B,
		GUID = 0x001D,
		PDOMAPPING = 0x0021,
		IDENTITY = 0x0023,
		COMMAND = 0x0025,
		PDOCOMPAR = 0x0027,
		ENUM = 0x0028,
		SMPAR = 0x0029,
		RECORD = 0x002A,
		BACKUP_PARAMETER = 0x002B,
		MODULAR_DEVICE_PROFILE = 0x002C,
		BIT1 = 0x0030,
		BIT2 = 0x0031,
		BIT3 = 0x0032,
		BIT4 = 0x0033,
		BIT5 = 0x0034,
		BIT6 = 0x0035,
		BIT7 = 0x0036,
		BIT8 = 0x0037,
		BITARR8 = 0x002D,
		BITARR16 = 0x002E,
		BITARR3 = 0x002F,
		WORD = 0x001F,
		BYTE = 0x001E,
		DWORD = 0x0020,
		ARRAY_OF_SINT = 0x0261,
		ARRAY_OF_INT = 0x0260,
		ARRAY_OF_DINT = 0x0262,
		ARRAY_OF_UDINT = 0x0263,
		ERROR_SETTING = 0x0281,
		HISTORY = 0x0282,
		EXTERNAL_SYNC_STATUS = 0x0283,
		EXTERNAL_SYNC_SETTINGS = 0x0284,
		FSOEFRAME = 0x0285,
		FSOECOMMPAR = 0x0286
	}
	/// <summary>
	/// Explicit values restart numbering at 21, 31 and 41, and later members count on from there,
	/// so eIsmailbox_slave is 12, eMbx_outsize is 45 and eEscType is 51.
	/// </summary>
	public enum INFOENTRY
	{
		eUnknown,
		ePdoffs_in,
		ePdsize_in,
		ePdoffs_out,
		ePdsize_out,
		ePhys_address,
		ePortstate,
		eDcsupport,
		eDc64support,
		eAlias_address,
		eCfgphy_address,
		eDevice_name,
		eIsmailbox_slave,
		ePdoffs_in2 = 21,
		ePdsize_in2,
		ePdoffs_out2,
		ePdsize_out2,
		ePdoffs_in3 = 31,
		ePdsize_in3,
		ePdoffs_out3,
		ePdsize_out3,
		ePdoffs_in4 = 41,
		ePdsize_in4,
		ePdoffs_out4,
		ePdsize_out4,
		eMbx_outsize,
		eMbx_insize,
		eMbx_outsize2,
		eMbx_insize2,
		eIsoptional,
		eIspresent,
		eEscType
	}
	#endregion

	#region Types needed for the application
	/// <summary>
	/// Native code calls this through a cdecl function pointer, so the delegate instance must stay
	/// referenced while the native side may still call it, or the garbage collector can reclaim it.
	/// </summary>
	[UnmanagedFunctionPointer( CallingConvention.Cdecl )]
	public unsafe delegate void NativeDbgMsgNotif( sbyte* szFormat, sbyte* vaArgs );
	public delegate void TranslateNotification( uint code, ref string msg );
	#endregion

	/// <summary>
	/// Parameters that native code hands a notification handler: the notification's input bytes and
	/// the room for the reply, whose length the handler writes to pdwNumOutData.
	/// </summary>
	[StructLayout( LayoutKind.Sequential )]
	public unsafe struct _EC_T_NOTIFYPARMS
	{
		/// <summary>
		/// Sequential layout means field order and sizes must mirror the native structure; the
		/// pointer fields change width with process bitness.
		/// </summary>
		public byte* pbyInBuf;
		public uint dwInBufSize;
		public byte* pbyOutBuf;
		public uint dwOutBufSize;
		public uint* pdwNumOutData;
	}

	/// <summary>
	/// The uint returned by either native notification delegate goes back to the native caller as
	/// the handler's result.
	/// </summary>
	[UnmanagedFunctionPointer( CallingConvention.Cdecl )]
	public unsafe delegate uint NativeRapiNotif(uint dwCode, _EC_T_NOTIFYPARMS *pParms);
	[UnmanagedFunctionPointer( CallingConvention.Cdecl )]
	public unsafe delegate uint NativeEcEventNotif(uint dwCode, _EC_T_NOTIFYPARMS* unmParms);
	public delegate void RasNotification(DN_NotifyType type, DN_RasNotifyCode code, object data, string[] errMsgs);
	public delegate void EcNotification(DN_NotifyType type, DN_NotifyCode code, object data, string[] errMsgs);

	[UnmanagedFunctionPointer( CallingConvention.Cdecl )]
	public unsafe delegate void NativePerfNotif(sbyte *pszFktName, uint dwTime);
	/// <summary>
	/// Carries the same values as NativePerfNotif, with the function name as a managed string
	/// instead of a native byte pointer.
	/// </summary>
	public delegate void PerfNotification(string functionName, uint usedTime);
}
