/*
 * Checks a file's Authenticode signature by calling the Windows WinVerifyTrust API through
 * P/Invoke. The string overload builds a WINTRUST_FILE_INFO for the path and wraps it in
 * WINTRUST_DATA. It copies the action GUID and that data into HGlobal blocks held by
 * UnmanagedPointer objects that are disposed when the call ends. IsTrusted then turns the returned
 * status code into a bool.
 */
using System;
using System.Runtime.InteropServices;
namespace OBMETRO.SigningHelpers
{
    internal static class AuthenticodeTools
    {
        [DllImport("Wintrust.dll", PreserveSig = true, SetLastError = false)]
        private static extern uint WinVerifyTrust(IntPtr hWnd, IntPtr pgActionID, IntPtr pWinTrustData);


        private static uint WinVerifyTrust(String fileName)
        {
            // The action ID, named for the generic verify action, is copied into unmanaged memory
            // because the API takes it by pointer.
            Guid wintrust_action_generic_verify_v2 = new Guid("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");
            uint result = 0;

            using (WINTRUST_FILE_INFO fileInfo = new WINTRUST_FILE_INFO(fileName, Guid.Empty))
            using (UnmanagedPointer guidPtr = new UnmanagedPointer(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid))), AllocMethod.HGlobal))
            using (UnmanagedPointer wvtDataPtr = new UnmanagedPointer(Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_DATA))), AllocMethod.HGlobal))
            {
                WINTRUST_DATA wvtData = new WINTRUST_DATA(fileInfo);
                IntPtr pGuid = (IntPtr)guidPtr;
                IntPtr pWVTData = (IntPtr)wvtDataPtr;
                Marshal.StructureToPtr(wintrust_action_generic_verify_v2, pGuid, true);
                Marshal.StructureToPtr(wvtData, pWVTData, true);

                // WinVerifyTrust verifies signatures as specified by the GUID and Wintrust_Data.
                result = WinVerifyTrust(IntPtr.Zero, pGuid, pWVTData);
            }

            return result;
        }//WinVerifyTrust
        public static bool IsTrusted(string fileName)
        {
            uint errorcode = WinVerifyTrust(fileName);
            // Only a status of zero counts as trusted; any other code gives false.
            return (errorcode == 0x0);
        }//IsTrusted
    }//AuthenticodeTools
    internal struct WINTRUST_FILE_INFO : IDisposable
    {
        public UInt32 cbStruct;
        [MarshalAs(UnmanagedType.LPTStr)]
        public string pcwszFilePath;        // required, file name to be verified
        public IntPtr hFile;                // optional, open handle to FilePath
        public IntPtr pgKnownSubject;        // optional, subject type if it is known
        public WINTRUST_FILE_INFO(string fileName, Guid subject)
        {
            // The API expects cbStruct to hold the structure's marshalled size.
            cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));
            pcwszFilePath = fileName;

            // Unmanaged memory for the subject GUID is allocated only when the subject is not
            // Guid.Empty; WinVerifyTrust above passes Guid.Empty, so there the pointer stays zero.
            if (subject != Guid.Empty)
            {
                pgKnownSubject = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
                Marshal.StructureToPtr(subject, pgKnownSubject, true);
            }
            else { pgKnownSubject = IntPtr.Zero; }
            hFile = IntPtr.Zero;
        }//ctor
        public void Dispose() { Dispose(true); }
        private void Dispose(bool disposing)
        {
            // Memory is freed only when a subject block was allocated, so disposing a struct built
            // with Guid.Empty does nothing.
            if (pgKnownSubject != IntPtr.Zero)
            {
                Marshal.DestroyStructure(this.pgKnownSubject, typeof(Guid));
                Marshal.FreeHGlobal(this.pgKnownSubject);
            }
        }//Dispose
    }//WINTRUST_FILE_INFO
}
