/*
 * Holds the unmanaged memory used with the Win32 trust check. UnmanagedPointer frees its block
 * once on Dispose, with the free call that matches how the block was allocated. The WINTRUST_DATA
 * constructor copies a WINTRUST_FILE_INFO into newly allocated HGlobal memory and points pFile at
 * it. That block suits an UnmanagedPointer created with AllocMethod.HGlobal.
 */
using System;
using System.Runtime.InteropServices;

namespace OBMETRO.SigningHelpers
{
    /// <summary>
    /// Owns a block of unmanaged memory and frees it, per its AllocMethod, when disposed.
    /// </summary>
    internal sealed class UnmanagedPointer : IDisposable
    {
        private IntPtr _pointer;
        private readonly AllocMethod _method;

        public UnmanagedPointer(IntPtr pointer, AllocMethod method)
        {
            _pointer = pointer;
            _method = method;
        }

        /// <summary>
        /// The cast hands out the raw pointer without passing on ownership. After Dispose it yields
        /// IntPtr.Zero.
        /// </summary>
        public static explicit operator IntPtr(UnmanagedPointer unmanagedPointer)
        {
            return unmanagedPointer._pointer;
        }

        public void Dispose()
        {
            // Together with the reset below, this check makes a second Dispose do nothing.
            if (_pointer == IntPtr.Zero)
                return;

            // Any method other than HGlobal is freed as CoTaskMem.
            if (_method == AllocMethod.HGlobal)
                Marshal.FreeHGlobal(_pointer);
            else
                Marshal.FreeCoTaskMem(_pointer);
            _pointer = IntPtr.Zero;
        }
    }

    /// <summary>
    /// The Win32 WINTRUST_DATA structure: verify one file, no UI, no revocation check.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WINTRUST_DATA
    {
        /// <summary>
        /// Sequential layout means the field order must match the native structure exactly.
        /// </summary>
        public UInt32 cbStruct;
        public IntPtr pPolicyCallbackData;
        public IntPtr pSIPClientData;
        public UiChoice dwUIChoice;
        public RevocationCheckFlags fdwRevocationChecks;
        public UnionChoice dwUnionChoice;
        public IntPtr pFile;                // WINTRUST_FILE_INFO*
        public StateAction dwStateAction;
        public IntPtr hWVTStateData;
        public IntPtr pwszURLReference;
        public TrustProviderFlags dwProvFlags;
        public UIContext dwUIContext;
        public IntPtr pSignatureSettings;

        public WINTRUST_DATA(WINTRUST_FILE_INFO fileInfo)
        {
            // The size is measured at run time, so it is right for both 32-bit and 64-bit pointer
            // sizes.
            cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA));
            pPolicyCallbackData = IntPtr.Zero;
            pSIPClientData = IntPtr.Zero;
            dwUIChoice = UiChoice.NoUI;
            fdwRevocationChecks = RevocationCheckFlags.None;
            dwUnionChoice = UnionChoice.File;
            pFile = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
            // Passing false skips freeing old contents, as the block was just allocated. The
            // struct never frees this memory itself; its owner must call FreeHGlobal.
            Marshal.StructureToPtr(fileInfo, pFile, false);
            // With no state action, no state handle is kept, so hWVTStateData stays zero and no
            // closing call is needed.
            dwStateAction = StateAction.Ignore;
            hWVTStateData = IntPtr.Zero;
            pwszURLReference = IntPtr.Zero;
            dwProvFlags = TrustProviderFlags.Safer;
            dwUIContext = UIContext.Execute;
            pSignatureSettings = IntPtr.Zero;
        }
    }
}
