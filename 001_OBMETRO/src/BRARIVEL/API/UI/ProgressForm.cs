using System;
using System.Windows.Forms;

namespace OBMETRO.BRARIVEL.API.UI
{
    /// <summary>
    /// Modeless window that shows what the API is doing while it reads cards.
    /// </summary>
    internal partial class ProgressForm : Form
    {
        private const int CLOSE_DELAY_MS = 1500;

        public ProgressForm()
        {
            InitializeComponent();
        }

        public string Progress
        {
            get { return lblProgress.Text; }
            set
            {
                lblProgress.Text = value;
                lblProgress.Refresh();
            }
        }

        /// <summary>
        /// Leaves the last progress text up for a moment, then closes the form.
        /// </summary>
        public void DelayedClose()
        {
            closeTimer.Interval = CLOSE_DELAY_MS;
            closeTimer.Start();
        }

        private void closeTimer_Tick(object sender, EventArgs e)
        {
            closeTimer.Stop();
            Close();
        }
    }
}
