/*
 * Lists the attached card readers, reads a card from the chosen one and shows its name, number,
 * expiry, colour and type. Setting IsReadMode before the window loads only relabels it for plain
 * reading. A successful read reveals Import, which closes the dialog with DialogResult true and
 * IsImport set, so the caller can then take CardData. Cancel closes with DialogResult false.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using BRARIVEL.API;

using System.Data.SqlClient;

namespace TelviVia.Utils
{
    /// <summary>
    /// Interaction logic for CardEnroller.xaml
    /// </summary>
    public partial class CardEnroller : Window
    {
        public bool IsReadMode;
        public bool IsImport = false;

        /// <summary>
        /// Replaced on every read, failed ones included, so CardData holds the latest attempt.
        /// </summary>
        private BRARIVELOpenData _cardData;
        public BRARIVELOpenData CardData { get { return _cardData; } }
        public int CardReaders;
        CSCSreader _cardReader = new CSCSreader();

        
        public CardEnroller()
        {
            InitializeComponent();
			// Runs in the constructor, so the no-reader warning can appear before the window is
			// shown.
			CardReaders = GetNumberOfCardReaders();
        }


        private void button_Refresh_Click(object sender, RoutedEventArgs e)
        {
			CardReaders = GetNumberOfCardReaders();
        }

        /// <summary>
        /// Refills the combo and returns the reader count; with none found it warns, leaves the
        /// combo empty and returns 0.
        /// </summary>
        private int GetNumberOfCardReaders()
        {
            string[] readerNames = _cardReader.GetReaderNames();
            comboBox_CardReaders.Items.Clear();
            comboBox_CardReaders.Text = "";

            if (readerNames == null || readerNames.Length == 0)
            {
                MessageBox.Show("Sorry no card enrollment/reader device found, please make sure device is plugged in the USB port",
                        "Card Reader Not Found", MessageBoxButton.OK, MessageBoxImage.Warning);
                return 0;
            }

            foreach (string readerName in readerNames)
            {
                comboBox_CardReaders.Items.Add(readerName);
            }

            comboBox_CardReaders.SelectedIndex = 0;

            return readerNames.Length;
        }

        private void btnEnrol_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens when no reader is listed or selected.
            if (comboBox_CardReaders.SelectedIndex < 0) return;
            // The displayed combo text is passed as the reader name.
            string readerName = comboBox_CardReaders.SelectionBoxItem.ToString();

            _cardData = _cardReader.ReadBRARIVELCard(readerName);

            if (!_cardData.ReadSuccess)
            {
                // Import is hidden again, so a failed read can't be imported after a good one.
                btnImport.Visibility = System.Windows.Visibility.Hidden;
                MessageBox.Show("Unable to read card, please place the card on the reader and try again.", "Read Error");
                return;
            }

            btnImport.Visibility = System.Windows.Visibility.Visible;

            string strTerminated = "";
            string strExpired = "";
            if (_cardData.CardTerminated)
            {
                strTerminated = "*** This Card Has Been Terminated ***" + System.Environment.NewLine;
            }

            if (_cardData.IsExpired)
            {
                strExpired = "*** This Card Has Expired ***" + System.Environment.NewLine;
            }

            // Adds a blank line after the warnings; e.g. an expired card that is not terminated
            // gives the expiry warning, a blank line, then Name.
            if( strTerminated != "" || strExpired != "")
            {
                strExpired += "\r\n";
            }
            string outputData = strTerminated + strExpired + "Name\t\t: " + _cardData.Name + System.Environment.NewLine
                + "Reg. No\t\t: " + _cardData.BRARIVELNumber + System.Environment.NewLine
                + "Expiry\t\t: " + _cardData.Expiry + System.Environment.NewLine
                + "Card Colour\t: " + _cardData.CardColour + System.Environment.NewLine
                + "Card Type\t:" + _cardData.CardType + System.Environment.NewLine;
            textBox.Text = outputData;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Tells the caller the card was not imported.
            DialogResult = false;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
						// Outside read mode the window keeps the title, button text and box text
						// it was created with.
						if( IsReadMode)
						{
						    Title = "Read Card";
						    btnEnrol.Content = "Read";
						    textBox.Text = "Please place card on the card reader and click the Read button. Some cards like the BRARIVEL smartcards can take up to 30-45 seconds to read.";
						}
        }

        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            IsImport = true;
            // Setting DialogResult to true reports the import to the code that called ShowDialog.
            DialogResult = true;
            Close();
        }
    }
}
