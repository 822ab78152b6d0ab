using System;
using TelviVia.Utils;

namespace TelviVia
{
    /// <summary>
    /// One enrolled finger as stored, serialized, in tblFingerPrint.fingerprint_template and sent
    /// to the fingerprint terminals.
    /// </summary>
    [Serializable]
    public class BasicFP
    {
        public FingerTypes FingerIndex { get; set; }
        public bool IsAdmin { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int TemplateQuality { get; set; }
        public byte[] TemplateBuffer { get; set; }
    }
}
