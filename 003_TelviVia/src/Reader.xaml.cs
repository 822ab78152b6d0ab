/*
 * Fills, checks and saves one fingerprint reader row. The caller sets reader_GUID and location_id,
 * then shows the window. Window_Loaded copies an existing row into the boxes through the window's
 * own entity context. btnSave_Click checks the boxes, turns the optional numbers into nullable
 * ints through TryReadNumber, and then either inserts a new row or changes the loaded one before
 * it saves. Whether m_reader is null is what tells the two cases apart.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TelviVia.Utils;

namespace TelviVia
{
    /// <summary>
    /// Adds a fingerprint reader at location_id, or, when reader_GUID is set before the window
    /// loads, edits that reader. ShowDialog returns true once the row is saved.
    /// </summary>
    public partial class Reader : Window
    {
        /// <summary>
        /// The window keeps one context for its whole life, so the row loaded in Window_Loaded is
        /// still tracked by the same context when btnSave_Click calls SaveChanges.
        /// </summary>
        SoldarixEntities m_soldarixEntities = new SoldarixEntities();
        /// <summary>
        /// Stays null in add mode until btnSave_Click creates and adds a row; after that, a second
        /// save changes that same object instead of adding another.
        /// </summary>
        tblReader m_reader;

        public Guid reader_GUID { get; set; }
        public int location_id { get; set; }

        public Reader()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // An empty GUID means a new reader, so the boxes are left blank and m_reader stays
            // null.
            if (reader_GUID == Guid.Empty)
            {
                return;
            }

            m_reader = m_soldarixEntities.tblReaders.First(d => d.id == reader_GUID);
            txtName.Text = m_reader.name;
            txtIPAddress.Text = m_reader.IPAddress;
            // A null number goes through Convert.ToString(object) and comes out as an empty box,
            // which TryReadNumber reads back as null when the window saves.
            txtPort.Text = Convert.ToString(m_reader.Port);
            txtMachineID.Text = Convert.ToString(m_reader.MachineID);
            txtFingerPosition.Text = Convert.ToString(m_reader.FingerPosition);
            txtPassword.Text = Convert.ToString(m_reader.Password);
            chkIsEnroller.IsChecked = m_reader.IsEnroller;
            chkIsEntry.IsChecked = m_reader.IsEntry;
            chkIsExit.IsChecked = m_reader.IsExit;
        }

        /// <summary>
        /// An empty box gives null; text that is not a whole number is refused.
        /// </summary>
        private static bool TryReadNumber(TextBox box, out int? value)
        {
            int number;
            value = null;
            // A box holding only spaces counts as empty, so it gives null and is accepted.
            if (box.Text.Trim().Length == 0)
            {
                return true;
            }
            // Decimals and values beyond the int range fail here: "12.5" or "3000000000" gives
            // false, and the save is refused.
            if (int.TryParse(box.Text.Trim(), out number))
            {
                value = number;
                return true;
            }
            return false;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // If any check fails, the block below returns, so all four are assigned by the time
            // they are used.
            int? port, machineID, fingerPosition, password;
            // The terminals are reached by address and port, so both are needed.
            if (txtName.Text.Trim().Length == 0 || txtIPAddress.Text.Trim().Length == 0 || txtPort.Text.Trim().Length == 0
                || !TryReadNumber(txtPort, out port) || !TryReadNumber(txtMachineID, out machineID)
                || !TryReadNumber(txtFingerPosition, out fingerPosition) || !TryReadNumber(txtPassword, out password))
            {
                // One message covers every failure, because the chain of checks does not record
                // which box was wrong.
                MessageBox.Show("Please enter a name, an IP address and a port; the port, machine ID, finger position and password are whole numbers.",
                    "Fingerprint Reader", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            try
            {
                if (m_reader == null)
                {
                    // The three flags passed here are only starting values; the checkbox states
                    // written a few lines below replace them.
                    m_reader = tblReader.CreatetblReader(Guid.NewGuid(), location_id, false, false, false);
                    m_soldarixEntities.tblReaders.AddObject(m_reader);
                }
                // This also runs for an edited reader, so the caller's location_id replaces the
                // one stored on the row.
                m_reader.location_id = location_id;
                m_reader.name = txtName.Text.Trim();
                m_reader.IPAddress = txtIPAddress.Text.Trim();
                m_reader.Port = port;
                m_reader.MachineID = machineID;
                m_reader.FingerPosition = fingerPosition;
                m_reader.Password = password;
                // A checkbox in the indeterminate (null) state is saved as false.
                m_reader.IsEnroller = chkIsEnroller.IsChecked == true;
                m_reader.IsEntry = chkIsEntry.IsChecked == true;
                m_reader.IsExit = chkIsExit.IsChecked == true;
                m_soldarixEntities.SaveChanges();
            }
            catch (Exception ex)
            {
                // Building the exception shows the message and writes the log; it is not thrown.
                // If a new row fails to save, it stays added in the context, and the next Save
                // tries to write it again.
                new SoldarixException("Reader: the reader could not be saved - " + ex.Message, ex, true, true);
                return;
            }

            // Setting DialogResult closes the window, so ShowDialog returns true only after
            // SaveChanges has succeeded.
            this.DialogResult = true;
        }
    }
}
