/*
 * Checks that a supplier name was entered, inserts a supplier row with the three checkbox flags
 * through a fresh entity context, and hands its new key back in Supplier_Guid.
 */
using System;
using System.Linq;
using System.Windows;
using TelviVia.Utils;

namespace TelviVia
{
    /// <summary>
    /// Adds a supplier for this device's client. ShowDialog returns true once the row is saved,
    /// and Supplier_Guid then holds its key.
    /// </summary>
    public partial class Supplier : Window
    {
        public Supplier()
        {
            InitializeComponent();
        }

        public Guid Supplier_Guid
        {
            get;
            // Only this window sets the key. It stays Guid.Empty unless the save succeeds.
            private set;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (txtSupplierName.Text.Trim().Length == 0)
            {
                MessageBox.Show("Please enter the supplier's name.", "Add Supplier", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            try
            {
                // Each save uses a new context, so nothing is tracked between attempts.
                SoldarixEntities se = new SoldarixEntities();
                // The client comes from the first tblDevices row. First throws when that table is
                // empty, and the catch below reports that failure.
                tblSupplier supplier = tblSupplier.CreatetblSupplier(Guid.NewGuid(), se.tblDevices.First().client_id, txtSupplierName.Text.Trim(),
                    chkMethodStatement.IsChecked == true, chkRiskAssessment.IsChecked == true, chkManagerReviewed.IsChecked == true);
                se.tblSuppliers.AddObject(supplier);
                se.SaveChanges();
                Supplier_Guid = supplier.supplier_guid;
            }
            catch (Exception ex)
            {
                // On failure the dialog stays open and Supplier_Guid stays empty.
                new SoldarixException("Supplier: the supplier could not be saved - " + ex.Message, ex, true, true);
                return;
            }

            this.DialogResult = true;
        }
    }
}
