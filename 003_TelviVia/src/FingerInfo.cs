using TelviVia.Utils;

namespace TelviVia
{
    /// <summary>
    /// A finger captured by the enrolment dialog: the stored template and the three scans it was
    /// made from.
    /// </summary>
    public class FingerInfo : BasicFP
    {
        public FingerPrintImages FPImages { get; set; }
    }
}
