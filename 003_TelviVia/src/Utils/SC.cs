namespace TelviVia.Utils
{
    /// <summary>
    /// Decoding of the hidden server connection string (the SoldarixServerDB setting). No decoding
    /// is done here: d hands its input back unchanged.
    /// </summary>
    internal static class SC
    {
        public static string d(string value, string key)
        {
            return value;
        }
    }
}
