/*
 * Collects the fixed values and small data shapes used for fingerprint and card reader work:
 * shared-memory token IDs, timeouts, field positions, result and error codes, image and flash
 * sizes, and device command codes, plus plain structs and enums for events, enumerate records,
 * captured images, fingers and access levels. None of it has behaviour; every member of Constants
 * is a compile-time constant, so its value is copied into each caller when that caller is
 * compiled.
 */
using System;

namespace TelviVia.Utils
{
	/// <summary>
	/// Internal, so only this assembly can read these values, while the structs and enums below are
	/// public.
	/// </summary>
	internal static class Constants
	{
		/*fingerprint reader and brarivel card reader*/
		public const int TOKEN_FP_READER   = 1;             //defines ID of token in share memory that is used by FpMonitor.exe & BRARIVELGoSmart.exe and TelviVia.exe to access MorphoManager.
		public const int TOKEN_BRARIVEL_READER = 2;             //defines ID of token in share memory that is used by BRARIVELGoSmart.exe and TelviVia.exe to access BRARIVEL reader.
		public const int MA_FP_TIMEOUT = 20;             //20 seconds time out for fingerprint reader.

		public const int MA_MAX_OK_FIELDS = 9;
		public const int MA_MAX_FAILED_FIELDS = 8;

		/// <summary>
		/// These positions run from 0 to 4, which is below both field counts above.
		/// </summary>
		public const int MA_FIELD_EVENT_TIME = (0);
		public const int MA_FIELD_EVENT_TYPE = (1);
		public const int MA_FIELD_STATUS = (2);
		public const int MA_FIELD_MATCH_TYPE = (3);
		public const int MA_FIELD_ID = (4);

		public const string MA_EVENT_TYPE_SIGNIN = "IDENT_IN";
		public const string MA_EVENT_TYPE_SIGNOUT = "IDENT_OUT";
		public const string MA_EVENT_STATUS_SUCCESS = "OK";

		/// <summary>
		/// MA_ results are short values; success is 0 and most failures are positive, but -1, -26
		/// and -50 are negative, so a check such as result &gt; 0 misses those three.
		/// </summary>
		public const short MA_OK = 0;
		public const short MA_ERR_UNKNOWN = (-1);
		public const short MA_ERR_NO_ACTIVE_READERS = 1;
		public const short MA_ERR_NO_ACTIVE_ENROLLERS = 2;
		public const short MA_ERR_INITIALISE_READER = 3;
		public const short MA_ERR_INITIALISE_ENROLLERS = 4;
		public const short MA_ERR_LOG_FILE_NOT_FOUND = 5;
		public const short MA_ERR_LOG_RECORD_FORMAT = 6;
		public const short MA_ERR_PROCESSING_LOG_FILE = 7;
		public const short MA_ERR_ARCHIVING_LOG_FILE = 8;
		public const short MA_ERR_INVALID_EVENT_LOG_PATH = 9;
		public const short MA_ERR_UNABLE_TO_RETRIEVE_EVENTS_FROM_ALL_READERS = 10;
		public const short MA_ERR_MADB_CREATE = 11;
		public const short MA_ERR_MARECORD_CREATE = 12;
		public const short MA_ERR_RECORD_NOT_FOUND = 13;
		public const short MA_ERR_POSTING_EVENT_LOGS = 14;
		public const short MA_ERR_USER_NOT_FOUND = (-26);
		public const short MA_ERR_NO_FP_FOUND = (-50);



		/// <summary>
		/// Session send and receive failures use -101 and -102, next to the -100 and -103
		/// communication codes further down.
		/// </summary>
		public const int SB_COMM_SESSION_OK = 0;
		public const int SB_COMM_SESSION_SEND_ERROR = (-101);
		public const int SB_COMM_SESSION_RECV_ERROR = (-102);


		public const int FP_INDEX_MORPHO_OFFSET = 10;
		public const int FP_INDEX_MORPHO_OFFSET_MAX = 20;

		/// <summary>
		/// Every FP_ERR failure code is negative and success is 0, so a result below zero means
		/// some failure.
		/// </summary>
		public const int FP_ERR_CANT_OPEN_COMM = (-100);
		public const int FP_ERR_CANT_OPEN_COMM_BUSY = (-103);
		public const int FP_ERR_SUCCESS = (0);
		public const int FP_ERR_FAIL = (-1);
		public const int FP_ERR_NOT_PRESSED = (-2);
		public const int FP_ERR_CAP_TIMEOUT = (-3);
		public const int FP_ERR_IDENTIFY = (-4);
		public const int FP_ERR_VERIFY = (-5);
		public const int FP_ERR_INDEX = (-6);
		public const int FP_ERR_NTH_ERR = (-7);
		public const int FP_ERR_BAD_FINGER = (-8);
		public const int FP_ERR_MERGE = (-9);
		public const int FP_ERR_DOUBLED = (-10);
		public const int FP_ERR_ENROLLED_POS = (-11);
		public const int FP_ERR_NOT_ENROLLED_POS = (-12);
		public const int FP_DEV_ERR = (-13);
		public const int FP_ERR_SPOOF = (-20);
		/// <summary>
		/// FP_INVALID has the same value 0 as FP_ERR_SUCCESS, so the two cannot be told apart by
		/// value.
		/// </summary>
		public const int FP_INVALID = 0;
		public const int FP_MAX_USERS = 8000;
		/// <summary>
		/// Each template takes 1404 bytes, so FP_MAX_USERS templates take 8000 * 1404 = 11,232,000
		/// bytes.
		/// </summary>
		public const int FP_TEMPLATE_SIZE = 1404;
		/// <summary>
		/// Matches FP_ENUMERATE below: one 4-byte int plus four single bytes gives 8 bytes with the
		/// default sequential struct layout.
		/// </summary>
		public const int FP_ENUMERATE_SIZE = 8;

		public const int VENUS_IMG_CX = 352;
		public const int VENUS_IMG_CY = 544;
		/// <summary>
		/// 352 * 544 = 191,488, halved to 95,744 bytes.
		/// </summary>
		public const int VENUS_OEM_IMAGERAW_SIZE = (VENUS_IMG_CX * VENUS_IMG_CY / 2);
		/// <summary>
		/// 256 * 256 = 65,536 bytes.
		/// </summary>
		public const int VENUS_OEM_IMAGE256_SIZE = (256 * 256);

		public const int SB_API_FILE_NAME_GET_TEMPLATE = 0;
		public const int SB_API_FILE_NAME_GET_FPDB = 1;
		public const int SB_API_FILE_NAME_GET_BMP = 2;

		public const int SBPCERR_SUCCESS = (0);
		public const int SBPCERR_COM_CREATE = (1);
		public const int SBPCERR_COM_SETINFO = (2);
		public const int SBPCERR_SOCK_CREATE = (3);
		public const int SBPCERR_SOCK_SETOPTION = (4);
		public const int SBPCERR_SOCK_CONNECT = (5);
		public const int SBPCERR_SOCK_RECONNECT = (6);
		public const int SBPCERR_SOCK_INVALID_PASS = (7);
		public const int SBPCERR_SOCK_CONNECT_BUSY = (8);
		
		public const int CAP_TIMEOUT_ING = (0);
		public const int CAP_TIMEOUT_ONCE = (7000);

		public const int LED_GREEN = (0);
		public const int LED_RED = (1);

		public const int BEEP_ALARM = (0);
		public const int BEEP_OK = (1);
		public const int BEEP_ERROR = (2);

		public const uint FLASH_SECTOR_SIZE = (16 * 1024);
		/// <summary>
		/// 1280 KB is 1,310,720 bytes, which is 80 flash sectors of 16,384 bytes each.
		/// </summary>
		public const uint ROM_IMAGE_SIZE = (1280 * 1024);


		public const ushort CMD_INTERNAL_CHECK_LIVE = 0x0051;
		public const ushort CMD_INTERNAL_CHECK_PWD = 0x0052;

		/// <summary>
		/// The 0x10xx codes run without gaps from 0x1001 to 0x1025, 37 commands in all.
		/// </summary>
		public const ushort OEM_CMD_OPEN = 0x1001;
		public const ushort OEM_CMD_CLOSE = 0x1002;
		public const ushort OEM_CMD_ENUMERATE = 0x1003;
		public const ushort OEM_CMD_ENUMERATE_READ_USERINFO = 0x1004;
		public const ushort OEM_CMD_ENUMERATE_WRITE_USERINFO = 0x1005;
		public const ushort OEM_CMD_CAPTUREIMG = 0x1006;
		public const ushort OEM_CMD_ISFINGER = 0x1007;
		public const ushort OEM_CMD_IMAGERAW_GET = 0x1008;
		public const ushort OEM_CMD_IMAGE256_GET = 0x1009;
		public const ushort OEM_CMD_IMAGE256_PUT = 0x100A;
		public const ushort OEM_CMD_TEMPLATE_ENROLL = 0x100B;
		public const ushort OEM_CMD_TEMPLATE_IDENTIFY = 0x100C;
		public const ushort OEM_CMD_TEMPLATE_VERIFY = 0x100D;
		public const ushort OEM_CMD_TEMPLATE_INDEX_READ = 0x100E;
		public const ushort OEM_CMD_TEMPLATE_INDEX_WRITE = 0x100F;
		public const ushort OEM_CMD_DELETE = 0x1010;
		public const ushort OEM_CMD_DELETEALL = 0x1011;
		public const ushort OEM_CMD_ENROLL_START = 0x1012;
		public const ushort OEM_CMD_ENROLL_NTH = 0x1013;
		public const ushort OEM_CMD_ENROLL_END = 0x1014;
		public const ushort OEM_CMD_IMAGE256_IDENTIFY = 0x1015;
		public const ushort OEM_CMD_IMAGE256_VERIFY = 0x1016;
		public const ushort OEM_CMD_ENUM_ENROLL_COUNT = 0x1017;
		public const ushort OEM_CMD_ENUM_SEARCH_POS = 0x1018;
		public const ushort OEM_CMD_ENUM_CHECK_POS = 0x1019;
		public const ushort OEM_CMD_ENUM_SEARCH_ID = 0x101A;
		public const ushort OEM_CMD_ENUM_CHECK_ID = 0x101B;
		public const ushort OEM_CMD_LOG_GET_COUNT = 0x101C;
		public const ushort OEM_CMD_LOG_GET = 0x101D;
		public const ushort OEM_CMD_LOG_GET_ALL = 0x101E;
		public const ushort OEM_CMD_LOG_DELETE_ALL = 0x101F;
		public const ushort OEM_CMD_POLLING_MODE = 0x1020;
		public const ushort OEM_CMD_HEATER_SET = 0x1021;
		public const ushort OEM_CMD_LED_OUT = 0x1022;
		public const ushort OEM_CMD_BEEP_OUT = 0x1023;
		public const ushort OEM_CMD_TRIGGER = 0x1024;
		public const ushort OEM_CMD_LAST_SPOOF = 0x1025;

		/// <summary>
		/// A second group runs from 0x2001 to 0x200B, 11 commands; a new code in either group must
		/// not reuse a value that is already taken.
		/// </summary>
		public const ushort OEM_CMD_RESTART = 0x2001;
		public const ushort OEM_CMD_FW_UPGRADE = 0x2002;
		public const ushort OEM_CMD_SETTINGS_GET = 0x2003;
		public const ushort OEM_CMD_SETTINGS_SET = 0x2004;
		public const ushort OEM_CMD_MAC_SET = 0x2005;
		public const ushort OEM_CMD_DEVICE_TIME_GET = 0x2006;
		public const ushort OEM_CMD_DEVICE_TIME_SET = 0x2007;
		public const ushort OEM_CMD_ALL_LOAD_ENROLL = 0x2008;
		public const ushort OEM_CMD_ALL_SAVE_ENROLL = 0x2009;
		public const ushort OEM_CMD_ALL_LOAD_LOG = 0x200A;
		public const ushort OEM_CMD_ALL_SAVE_LOG = 0x200B;

	}

	//Key Card-Reader event info.
	public struct EventInfo
	{
		/// <summary>
		/// In a default EventInfo the strings are null, EventDateTime is DateTime.MinValue and
		/// UserGuid is Guid.Empty.
		/// </summary>
		public string MA_Device;
		public string MA_UserId;
		public DateTime EventDateTime;
		public string EventType;
		public Guid UserGuid;
	}

	//MORPHO ENUMERATE structure.
	public struct FP_ENUMERATE
	{
		/// <summary>
		/// The fields are declared in this order on purpose: an int followed by four bytes, with no
		/// padding, adds up to FP_ENUMERATE_SIZE.
		/// </summary>
		public int ID;
		public byte Valid;
		public byte Manager;
		public byte FingerNum;
		public byte Reserved;
	}

	/// <summary>
	/// Marked serializable so the whole capture can be serialized as one value.
	/// </summary>
	[Serializable()]
	public struct FingerPrintImages
	{
		public byte ImageQuality1;
		/// <summary>
		/// Each buffer is an array reference, so copying this struct shares the same three byte
		/// arrays instead of duplicating them.
		/// </summary>
		public byte[] ImageBuffer1;
		public byte ImageQuality2;
		public byte[] ImageBuffer2;
		public byte ImageQuality3;
		public byte[] ImageBuffer3;
	}

	/// <summary>
	/// Identifies the different fingers belonging to the user.
	/// Values should start from 1 and be increament by one till 10, as these
	/// values are used directly in saving finger indices to different fields in
	/// the database.
	/// </summary>
	public enum FingerTypes
	{
		/// <summary>
		/// Only the first member is set; each one after it is one higher, up to Left_little_finger
		/// = 10, so putting a new member in the middle would shift every value after it.
		/// </summary>
		Right_thumb = 1,
		Right_index_finger,
		Right_middle_finger,
		Right_ring_finger,
		Right_little_finger,
		Left_thumb,
		Left_index_finger,
		Left_middle_finger,
		Left_ring_finger,
		Left_little_finger
	}

	/// <summary>
	/// Specifies access restrictions for the concerned user
	/// </summary>
	/// <remarks>
	///     Don't change the values of the enumeration elements.
	/// </remarks>
	public enum UserAccessLevel
	{
		No_Access = 0,
		/// <summary>
		/// All_Hours is the only member that has a Description attribute; the other two have no
		/// description text.
		/// </summary>
		[System.ComponentModel.Description("All Hours (24/7)")]
		All_Hours = 1,
		Location_Hours = 2
	}

}
