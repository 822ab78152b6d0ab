/*
 * Modal prompt for a registration code. Loaded clears PCCode. OK with an empty box shows a warning
 * and keeps the window open; otherwise it copies the text into PCCode and closes with DialogResult
 * true. Cancel closes with false and leaves PCCode empty.
 */
using System.Windows;
using System.Windows.Controls;

namespace TelviVia
{
    /// <summary>
    /// Interaction logic for PCId.xaml
    /// </summary>
    public partial class PCId : Window
    {
        public PCId()
        {
            InitializeComponent();
        }
        public string PCCode
        {
            get;
            set;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            PCCode = "";
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Only a zero-length box is refused, so spaces count as input.
            if (txtRegCode.Text.Length == 0)
            {
                MessageBox.Show("Please enter a registration code.", "Registration Code", MessageBoxButton.OK, MessageBoxImage.Exclamation);

                return;
            }

            this.PCCode = txtRegCode.Text;

            this.DialogResult = true;

        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
