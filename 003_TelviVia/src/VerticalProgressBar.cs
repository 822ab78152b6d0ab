/*
 * Progress bar that adds one native window style bit before its handle is created.
 */
using System.Windows.Forms;


public class VerticalProgressBar : ProgressBar
{
    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams cp = base.CreateParams;
            cp.Style |= 0x04;
            return cp;
        }
    }
}
