/*
 * Shows the users who are still signed in and lets the user print that list. When the window
 * loads, it reads every time record with no logoff date, newest login first, and turns each into a
 * grid row with a formatted sign-in time. The grid builds its own columns, which are then renamed
 * by position. Closing the window shows its owner again, if it has one. Printing passes the same
 * grid to a paginator sized to the chosen printer's printable area.
 */
namespace TelviVia
{
    using System;
    using System.Windows;
    using TelviVia.Utils;
    using System.Data;
    using System.Windows.Controls;
    using System.Linq;
    
    
    /// <summary>
    /// Interaction logic for ZoneStatus.xaml
    /// </summary>
    public partial class ZoneStatus : Window
    {
        public ZoneStatus()
        {
            this.InitializeComponent();
        }
        
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Owner is null when the window was opened without one, so the check avoids a null
            // reference.
            if (this.Owner != null)
            {
                this.Owner.Show();
            }
        }
        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadGrid();
        }
        
        private void LoadGrid()
        {
            SoldarixEntities se = new SoldarixEntities();
            // A null logoff_date marks a session that has not ended. The Include paths load the
            // user, supplier and user type with each time record.
            var query = (from d in se.tblTimes.Include("tblUser.tblSupplier").Include("tblUser.tblUserType").Include("tblUser")
                        where d.logoff_date == null
                        orderby d.login_date descending
                        select new
                        {
                            d.time_guid,
                            d.login_date,
                            d.tblUser.last_name,
                            d.tblUser.first_name,
                            d.tblUser.mobile,
                            d.tblUser.tblSupplier.supplier_name,
                            d.tblUser.tblUserType.user_type_name
                        });
            // This projection runs over the list already read into memory, so FormatDateTime is
            // called as ordinary C# rather than inside the database query.
            var results = from d in query.ToList()
                          select new
                          {
                              ID = d.time_guid,
                              login_date = HelperMethods.FormatDateTime(d.login_date),
                              LastName = d.last_name,
                              FirstName = d.first_name,
                              MobileNo = d.mobile,
                              Supplier = d.supplier_name,
                              UserType = d.user_type_name
                          };
            this.Title = this.Title + " - Total Users Signed In " + results.Count();
            // Clearing the data and the columns first means that switching auto-generation on
            // produces only the columns of the new row type.
            this.grdStatus.ItemsSource = null;
            this.grdStatus.Columns.Clear();
            this.grdStatus.AutoGenerateColumns = true;
            this.grdStatus.SelectedValuePath = "ID";
            this.grdStatus.ItemsSource = results.ToList();
            // Column positions follow the property order of the anonymous type. Column 0 is ID,
            // which is hidden but still serves as the selected value.
            this.grdStatus.Columns[0].Visibility = System.Windows.Visibility.Hidden;
            this.grdStatus.Columns[1].Header = "Sign In";
            this.grdStatus.Columns[2].Header = "Last Name";
            this.grdStatus.Columns[3].Header = "First Name";
            this.grdStatus.Columns[4].Header = "Mobile No.";
            this.grdStatus.Columns[5].Header = "Supplier";
            this.grdStatus.Columns[6].Header = "User Type";
        }
        
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
            // ShowDialog returns a nullable bool, so only an explicit false stops printing. A null
            // result goes on to print.
            if (printDialog.ShowDialog() == false)
            {
                return;
            }
            string headerText = "Zone Status";
            
            Size size = new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
            // The margins are 30 units on the left and right and 20 on the top and bottom.
            Thickness pageMargins = new Thickness(30, 20, 30, 20);
            TelviVia.Utils.CustomDataGridDocumentPaginator paginator = new TelviVia.Utils.CustomDataGridDocumentPaginator(this.grdStatus, headerText, size, pageMargins);
            printDialog.PrintDocument(paginator, "Grid");
        }
    }
}
