/*
 * Every PC/SC call used by the library goes through this class, so the rest of the code calls one
 * set of methods on both platforms. The public wrappers take and return uint, widen values to
 * UIntPtr for the private imports and narrow the results back. The list calls run twice: once to
 * learn the buffer size, then again to fill the buffer, which is split into names. SendAPDU picks
 * the header layout from a platform flag read once at startup. Results come back in small structs
 * that carry the data with the PC/SC return code, and ErrorString turns a return code into text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace OBMETRO.BRARIVEL.API.Readers
{
    /// <summary>
    /// The library's wrapper of the PC/SC API (winscard.dll on Windows; under Mono OBMETRO.dll.config
    /// maps it to pcsc-lite's libpcsclite.so.1). Windows declares DWORD and LONG as 32 bits, while
    /// pcsc-lite on 64-bit Linux uses unsigned long and long (64 bits). The imports therefore pass
    /// DWORDs as pointer-sized UIntPtr (a 32-bit callee reads the low half, and writes through a
    /// pointer land in the low half, left zeroed) and read the LONG result as its low 32 bits,
    /// which hold every PC/SC return code. Handles are pointer-sized on both.
    /// </summary>
    internal static class PCSCImports
    {
        private const string WINSCARD = "winscard.dll";

        /// <summary>
        /// Protocol values are bit flags: T0 | T1 (3) asks SCardConnect for either protocol, and
        /// the active protocol it reports is one of them.
        /// </summary>
        public const uint SCARD_S_SUCCESS = 0;
        public const uint SCARD_SHARE_SHARED = 2;
        public const uint T0 = 1;
        public const uint T1 = 2;

        /// <summary>
        /// Fixed buffers for GetCardStatus: a reader name or ATR that does not fit makes
        /// SCardStatus fail, and GetCardStatus then returns an empty name and ATR.
        /// </summary>
        private const int MAX_READER_NAME = 256;
        private const int MAX_ATR_SIZE = 36;

        /// <summary>
        /// The Windows layout of a protocol control information header.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SCARD_IO_REQUEST
        {
            /// <summary>
            /// Two 32-bit fields, so Marshal.SizeOf gives 8, which SendAPDU puts in cbPciLength on
            /// Windows.
            /// </summary>
            public uint dwProtocol;
            public uint cbPciLength;
        }

        /// <summary>
        /// pcsc-lite's layout of the same header: two unsigned longs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PCSCLITE_IO_REQUEST
        {
            /// <summary>
            /// Pointer-sized fields: 16 bytes in a 64-bit process and 8 in a 32-bit one, matching
            /// pcsc-lite's unsigned long in both.
            /// </summary>
            public UIntPtr dwProtocol;
            public UIntPtr cbPciLength;
        }

        /// <summary>
        /// After a failed size query, data stays null and returnValue holds the PC/SC code.
        /// </summary>
        public struct OBMETROStringA
        {
            public string[] data;
            public uint returnValue;
        }

        /// <summary>
        /// Unlike OBMETROStringA, SendAPDU sets data to an empty array rather than leaving it null
        /// when the transmit fails.
        /// </summary>
        public struct OBMETROByteA
        {
            public byte[] data;
            public uint returnValue;
        }

        /// <summary>
        /// When SCardStatus fails, protocol and state stay 0 and readerName and atr are empty.
        /// </summary>
        public struct CardStatus
        {
            public string readerName;
            public uint protocol;
            public byte[] atr;
            public uint state;
        }

        /// <summary>
        /// Private, so callers only reach the imports through the wrappers below, which handle the
        /// uint to UIntPtr widening.
        /// </summary>
        private static class Native
        {
            [DllImport(WINSCARD)]
            public static extern uint SCardEstablishContext(UIntPtr dwScope, IntPtr pvReserved1, IntPtr pvReserved2, ref IntPtr phContext);

            [DllImport(WINSCARD)]
            public static extern uint SCardReleaseContext(IntPtr hContext);

            [DllImport(WINSCARD, CharSet = CharSet.Ansi)]
            public static extern uint SCardListReaderGroups(IntPtr hContext, byte[] mszGroups, ref UIntPtr pcchGroups);

            [DllImport(WINSCARD, CharSet = CharSet.Ansi)]
            public static extern uint SCardListReaders(IntPtr hContext, string mszGroups, byte[] mszReaders, ref UIntPtr pcchReaders);

            [DllImport(WINSCARD, CharSet = CharSet.Ansi)]
            public static extern uint SCardConnect(IntPtr hContext, string szReader, UIntPtr dwShareMode, UIntPtr dwPreferredProtocols, ref IntPtr phCard, ref UIntPtr pdwActiveProtocol);

            [DllImport(WINSCARD)]
            public static extern uint SCardDisconnect(IntPtr hCard, UIntPtr dwDisposition);

            [DllImport(WINSCARD, CharSet = CharSet.Ansi)]
            public static extern uint SCardStatus(IntPtr hCard, byte[] szReaderName, ref UIntPtr pcchReaderLen, ref UIntPtr pdwState, ref UIntPtr pdwProtocol, byte[] pbAtr, ref UIntPtr pcbAtrLen);

            [DllImport(WINSCARD)]
            public static extern uint SCardTransmit(IntPtr hCard, ref SCARD_IO_REQUEST pioSendPci, byte[] pbSendBuffer, UIntPtr cbSendLength, IntPtr pioRecvPci, byte[] pbRecvBuffer, ref UIntPtr pcbRecvLength);

            /// <summary>
            /// Same export as the overload above; the runtime picks the overload from the type of
            /// the header passed by ref.
            /// </summary>
            [DllImport(WINSCARD)]
            public static extern uint SCardTransmit(IntPtr hCard, ref PCSCLITE_IO_REQUEST pioSendPci, byte[] pbSendBuffer, UIntPtr cbSendLength, IntPtr pioRecvPci, byte[] pbRecvBuffer, ref UIntPtr pcbRecvLength);
        }

        /// <summary>
        /// Any platform other than Win32NT, including Unix under Mono, takes the pcsc-lite layout
        /// in SendAPDU.
        /// </summary>
        private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// Keys are the 32-bit return codes; a code missing from this table gets a hex text from
        /// ErrorString.
        /// </summary>
        private static readonly Dictionary<uint, string> _errors = new Dictionary<uint, string>
        {
            { 0x00000000, "Success" },
            { 0x80100001, "Internal error" },
            { 0x80100002, "Command cancelled" },
            { 0x80100003, "Invalid handle" },
            { 0x80100004, "Invalid parameter" },
            { 0x80100006, "Not enough memory" },
            { 0x80100008, "Insufficient buffer" },
            { 0x80100009, "Unknown reader" },
            { 0x8010000A, "Command timeout" },
            { 0x8010000B, "Sharing violation" },
            { 0x8010000C, "No smart card inserted" },
            { 0x8010000D, "Unknown card" },
            { 0x8010000F, "Card protocol mismatch" },
            { 0x80100010, "Reader or card not ready" },
            { 0x80100011, "Invalid value" },
            { 0x80100013, "Communication error" },
            { 0x80100016, "Transaction failed" },
            { 0x80100017, "Reader unavailable" },
            { 0x8010001D, "PC/SC service not available" },
            { 0x8010001E, "PC/SC service stopped" },
            { 0x8010002E, "No readers available" },
            { 0x80100066, "Card is unresponsive" },
            { 0x80100067, "Card is unpowered" },
            { 0x80100068, "Card was reset" },
            { 0x80100069, "Card was removed" },
        };

        public static uint SCardEstablishContext(uint scope, uint reserved1, uint reserved2, ref IntPtr context)
        {
            return Native.SCardEstablishContext((UIntPtr)scope, new IntPtr(reserved1), new IntPtr(reserved2), ref context);
        }

        public static uint SCardReleaseContext(IntPtr context)
        {
            return Native.SCardReleaseContext(context);
        }

        /// <summary>
        /// The context arrives as long; in a 32-bit process, new IntPtr throws OverflowException
        /// for a value outside the Int32 range.
        /// </summary>
        public static OBMETROStringA GetReaderGroups(long context)
        {
            OBMETROStringA result = new OBMETROStringA();
            UIntPtr length = UIntPtr.Zero;
            // A null buffer asks only for the needed size, which comes back in length as a count
            // of characters.
            result.returnValue = Native.SCardListReaderGroups(new IntPtr(context), null, ref length);
            // If the size query fails, for example with 0x8010002E when no readers exist, data
            // stays null.
            if (result.returnValue == SCARD_S_SUCCESS)
            {
                byte[] buffer = new byte[(int)length];
                result.returnValue = Native.SCardListReaderGroups(new IntPtr(context), buffer, ref length);
                // The fill call's code replaces the size query's code, but the buffer is split
                // either way.
                result.data = SplitMultiString(buffer, (int)length);
            }
            return result;
        }

        public static OBMETROStringA GetReaderNames(long context, string group)
        {
            OBMETROStringA result = new OBMETROStringA();
            UIntPtr length = UIntPtr.Zero;
            // A null group asks PC/SC for readers in every group.
            result.returnValue = Native.SCardListReaders(new IntPtr(context), group, null, ref length);
            if (result.returnValue == SCARD_S_SUCCESS)
            {
                byte[] buffer = new byte[(int)length];
                result.returnValue = Native.SCardListReaders(new IntPtr(context), group, buffer, ref length);
                result.data = SplitMultiString(buffer, (int)length);
            }
            return result;
        }

        /// <summary>
        /// A PC/SC multi-string is a list of NUL-terminated names ended by an extra NUL.
        /// </summary>
        private static string[] SplitMultiString(byte[] buffer, int length)
        {
            // Math.Min stops a reported length larger than the buffer from reading past its end.
            // Example: "A\0B\0\0" with length 5 splits into ["A", "B"], and the empty entries from
            // the final NULs are dropped.
            string all = Encoding.ASCII.GetString(buffer, 0, Math.Min(length, buffer.Length));
            return all.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static uint SCardConnect(IntPtr context, string reader, uint shareMode, uint protocols, ref IntPtr card, ref uint activeProtocol)
        {
            // The active protocol arrives pointer-sized and is narrowed to 32 bits; on 64-bit
            // Linux its upper half is zero.
            UIntPtr active = UIntPtr.Zero;
            uint rv = Native.SCardConnect(context, reader, (UIntPtr)shareMode, (UIntPtr)protocols, ref card, ref active);
            activeProtocol = (uint)active;
            return rv;
        }

        public static uint SCardDisconnect(IntPtr card, uint disposition)
        {
            return Native.SCardDisconnect(card, (UIntPtr)disposition);
        }

        /// <summary>
        /// SCardStatus only reports values, so the two inputs (which the callers pass in different
        /// orders) are not sent. A failed call gives an empty reader name and ATR.
        /// </summary>
        public static CardStatus GetCardStatus(IntPtr card, uint reserved1, uint reserved2)
        {
            CardStatus status = new CardStatus();
            byte[] name = new byte[MAX_READER_NAME];
            byte[] atr = new byte[MAX_ATR_SIZE];
            // Both lengths start as the buffer capacities, and SCardStatus overwrites them with
            // the counts it wrote.
            UIntPtr nameLength = (UIntPtr)(uint)name.Length;
            UIntPtr atrLength = (UIntPtr)(uint)atr.Length;
            UIntPtr state = UIntPtr.Zero;
            UIntPtr protocol = UIntPtr.Zero;

            uint rv = Native.SCardStatus(card, name, ref nameLength, ref state, ref protocol, atr, ref atrLength);
            if (rv != SCARD_S_SUCCESS)
            {
                status.readerName = String.Empty;
                status.atr = new byte[0];
                return status;
            }
            // Windows can report the name as a multi-string of the reader's names while pcsc-lite
            // returns a single string; splitting and taking the first entry covers both.
            string[] names = SplitMultiString(name, (int)nameLength);
            status.readerName = names.Length > 0 ? names[0] : String.Empty;
            // The ATR is cut to its reported length: an atrLength of 19 gives a 19-byte array
            // taken from the 36-byte buffer.
            status.atr = new byte[(int)atrLength];
            Array.Copy(atr, status.atr, status.atr.Length);
            status.protocol = (uint)protocol;
            status.state = (uint)state;
            return status;
        }

        /// <summary>
        /// Sends txLen bytes of tx with the T=0 or T=1 protocol header and receives at most rxLen
        /// bytes; data holds what came back, the status word SW1 SW2 last.
        /// </summary>
        public static OBMETROByteA SendAPDU(IntPtr card, byte[] tx, uint protocol, int txLen, int rxLen)
        {
            OBMETROByteA result = new OBMETROByteA();
            byte[] rx = new byte[rxLen];
            // Starts as the receive capacity; SCardTransmit replaces it with the number of bytes
            // the card actually returned.
            UIntPtr received = (UIntPtr)(uint)rxLen;

            if (IsWindows)
            {
                SCARD_IO_REQUEST pci = new SCARD_IO_REQUEST();
                pci.dwProtocol = protocol;
                pci.cbPciLength = (uint)Marshal.SizeOf(typeof(SCARD_IO_REQUEST));
                result.returnValue = Native.SCardTransmit(card, ref pci, tx, (UIntPtr)(uint)txLen, IntPtr.Zero, rx, ref received);
            }
            else
            {
                PCSCLITE_IO_REQUEST pci = new PCSCLITE_IO_REQUEST();
                pci.dwProtocol = (UIntPtr)protocol;
                // In a 64-bit process this is 16, the size pcsc-lite's two unsigned longs take.
                pci.cbPciLength = (UIntPtr)(uint)Marshal.SizeOf(typeof(PCSCLITE_IO_REQUEST));
                result.returnValue = Native.SCardTransmit(card, ref pci, tx, (UIntPtr)(uint)txLen, IntPtr.Zero, rx, ref received);
            }

            // On success, data is cut to the received count, so a plain 90 00 answer gives two
            // bytes. On failure, data is an empty array.
            result.data = new byte[result.returnValue == SCARD_S_SUCCESS ? (int)received : 0];
            Array.Copy(rx, result.data, result.data.Length);
            return result;
        }

        public static string ErrorString(uint returnValue)
        {
            string text;
            if (_errors.TryGetValue(returnValue, out text))
                return text;
            // A code missing from the table, such as 0x8010001F, gives "PC/SC error 0x8010001F".
            return String.Format("PC/SC error 0x{0:X8}", returnValue);
        }
    }
}
