/*
 * Enumerations whose names and numbers follow the option constants of the Windows WinTrust
 * signature verification data, so their values must stay as they are.
 */
namespace OBMETRO.SigningHelpers
{
    /// <summary>
    /// Names the two unmanaged allocation routes: global heap or COM task memory.
    /// </summary>
    internal enum AllocMethod
    {
        HGlobal,
        CoTaskMem
    };

    internal enum RevocationCheckFlags
    {
        None = 0,
        WholeChain
    };

    internal enum StateAction
    {
        Ignore = 0,
        Verify,
        Close,
        AutoCache,
        AutoCacheFlush
    };

    /// <summary>
    /// Each value is a power of two, so several flags can be combined with '|'.
    /// </summary>
    internal enum TrustProviderFlags
    {
        UseIE4Trust = 1,
        NoIE4Chain = 2,
        NoPolicyUsage = 4,
        RevocationCheckNone = 16,
        RevocationCheckEndCert = 32,
        RevocationCheckChain = 64,
        RecovationCheckChainExcludeRoot = 128,
        Safer = 256,
        HashOnly = 512,
        UseDefaultOSVerCheck = 1024,
        LifetimeSigning = 2048
    };

    internal enum UIContext
    {
        Execute = 0,
        Install = 1
    };

    internal enum UiChoice
    {
        All = 1,
        NoUI,
        NoBad,
        NoGood
    };

    internal enum UnionChoice
    {
        File = 1,
        Catalog,
        Blob,
        Signer,
        Cert
    };

}
