using System.Windows.Forms;

namespace OBMETRO.BRARIVEL.API.UI
{
    /// <summary>
    /// Asks for the proxy credentials to reach the online service at tbUrl. OK and Cancel give the
    /// dialog result; cbPersist asks for the credentials to be stored.
    /// </summary>
    internal partial class ProxyForm : Form
    {
        public ProxyForm()
        {
            InitializeComponent();
        }
    }
}
