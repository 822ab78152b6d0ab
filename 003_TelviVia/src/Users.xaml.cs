/*
 * Lists users matching the name filter in a grid, showing their induction and job-safety flags at
 * the site of the first PC of the first device. Window_Loaded opens the shared entity context that
 * the grid query and the row colouring read from. PopulateGrid rebuilds the grid on load, on each
 * filter keystroke and after any button action. The Disable, Edit and Enrolled handlers use a
 * fresh context and find the user by the grid's SelectedValue. Export pushes all users to the
 * fingerprint readers through FPreaders.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Data;
using System.Data.SqlClient;
using TelviVia.Utils;
using System.Data.Objects;

namespace TelviVia
{
    /// <summary>
    /// Interaction logic for Users.xaml
    /// </summary>
    public partial class Users : Window
    {
        /// <summary>
        /// Declared but not read anywhere in this class.
        /// </summary>
        const int CUSTOM_FIELD_COUNT = 14; 
        SoldarixEntities m_soldarixEntities;
        tblDevice m_device;

        public Users()
        {
            InitializeComponent();
        }

			  private void btnClose_Click( object sender , RoutedEventArgs e)
			  {
			  		Close();
			  }

			  private void Window_Loaded( object sender , RoutedEventArgs e)
			  {
			  		// This context stays open for the window's lifetime; PopulateGrid and
			  		// grdMuster_LoadingRow both query through it.
			  		m_soldarixEntities = new SoldarixEntities();
			  		m_device = m_soldarixEntities.tblDevices.Select( d => d).First();
			  		PopulateGrid();
              
                        // enable data synchronization button
              btnExport.Visibility = Visibility.Visible;
			  }

        private void PopulateGrid()
        {
						// The site is taken from the first PC of the first device, so the
						// job-safety and induction columns show only that location's row for each
						// user.
						int location_id = m_soldarixEntities.tblDevices.First().tblPCs.First().location_id;

						try
						{
			          var users = m_soldarixEntities.tblUsers
			          				.Include("tblSupplier")
			          				.Include("tblUserType")
			          				.Include("tblUserLocations")
			          				.Where( d => d.last_name.Contains(txtUser.Text) || d.first_name.Contains(txtUser.Text))
			          				.OrderBy( d => d.last_name)
			          				.Select( d => new{ d , location = d.tblUserLocations.FirstOrDefault( x => x.location_id == location_id) });
                // Kept so the same row position is selected again after the grid is rebuilt.
                int selectedIndex = grdMuster.SelectedIndex;

                #region NO GHOSTS
                // Remove the datagrid from memory as we have a problem with gohsts that
                // haunt us
                grdMuster.ItemsSource = null;
                // The button columns are added by hand on every rebuild, so without this clear
                // each filter change would add another Disable, Edit and Enrolled set.
                grdMuster.Columns.Clear();
                #endregion?

                grdMuster.AutoGenerateColumns = true;
								// SelectedValue then returns the row's user_guid, which each
								// button handler casts to Guid to find the user.
								grdMuster.SelectedValuePath = "ID";
                grdMuster.ItemsSource = users.Select( c => new{	ID = c.d.user_guid ,
																							   LastName = c.d.last_name ,
																							   FirstName = c.d.first_name ,
																							   MobileNo = c.d.mobile ,
																							   Supplier = c.d.tblSupplier.supplier_name ,
																							   UserType = c.d.tblUserType.user_type_name, 
                                                 JobSafety = ((bool)c.location.is_jobsafety ? "Yes" : "No") ,
																							   Inducted = ((bool)c.location.is_inducted ? "Yes" : "No")}).ToList();
          			// The button columns are only built when at least one user matches the filter.
          			if( grdMuster.Items.Count > 0)
          			{          				
                    // Hides the ID column, which exists only to feed SelectedValuePath and the row
                    // lookup.
                    grdMuster.Columns[0].Visibility = Visibility.Hidden;

                    #region Connect the Disable button to its event handler
                    // The template holds a factory rather than a button, so each row gets its own
                    // Button whose DataContext is that row's anonymous item.
                    DataGridTemplateColumn dc = new DataGridTemplateColumn();
                    dc.Header = "";
                    FrameworkElementFactory fbutton = new FrameworkElementFactory(typeof(Button));
                    fbutton.SetValue(Button.ContentProperty, "Disable");
                    // All three handlers first select the button's own row, then act on the grid's
                    // selected row.
                    fbutton.AddHandler(Button.ClickEvent, new RoutedEventHandler(chkStatus_Clicked));
                    DataTemplate d1 = new DataTemplate();
                    d1.VisualTree = fbutton;
                    dc.CellTemplate = d1;
                    grdMuster.Columns.Add(dc);
                    #endregion

                    #region Connect the Edit button to its event handler
                    DataGridTemplateColumn dc1 = new DataGridTemplateColumn();
                    dc1.Header = "";
                    FrameworkElementFactory fbutton1 = new FrameworkElementFactory(typeof(Button));
                    fbutton1.SetValue(Button.ContentProperty, "Edit");
                    fbutton1.AddHandler(Button.ClickEvent, new RoutedEventHandler(chkEdit_Clicked));
                    DataTemplate d2 = new DataTemplate();
                    d2.VisualTree = fbutton1;
                    dc1.CellTemplate = d2;
                    grdMuster.Columns.Add(dc1);
                    #endregion


                    #region Connect the Enrolled button to its event handler
                    DataGridTemplateColumn dc2 = new DataGridTemplateColumn();
                    dc2.Header = "";
                    FrameworkElementFactory fbutton2 = new FrameworkElementFactory(typeof(Button));
                    fbutton2.SetValue(Button.ContentProperty, "Enrolled");
                    fbutton2.AddHandler(Button.ClickEvent, new RoutedEventHandler(chkEnrolled_Clicked));
                    DataTemplate d3 = new DataTemplate();
                    d3.VisualTree = fbutton2;
                    dc2.CellTemplate = d3;
                    grdMuster.Columns.Add(dc2);
                    #endregion

                }
                grdMuster.SelectedIndex = selectedIndex;
            }
            catch (Exception e)
            {
                // Any failure in the query or grid setup is shown with the method name as caption
                // instead of being thrown.
                MessageBox.Show(e.Message, "PopulateGrid");
            }
        }

        void chkEnrolled_Clicked(object sender, RoutedEventArgs e)
        {
            int enrolled, total;
            string result;

						grdMuster.SelectedItem = ((FrameworkElement)sender).DataContext;
						// A separate context from m_soldarixEntities, used only for this lookup.
						SoldarixEntities se = new SoldarixEntities();
						var u = se.tblUsers.First( d => d.user_guid == (Guid)grdMuster.SelectedValue);
						
            // The reader counts and the per-reader text are filled by FPreaders through the out
            // parameters.
            FPreaders.UserEnrolled(u.user_guid, out enrolled, out total, out result);
            MessageBox.Show("User " + u.first_name + " " + u.last_name + " is enrolled on " + enrolled + " out of " + total + " fingerprint readers as follows:-\r\n\r\n" + result, "User Enrollment");
        }

        // Change the status of the selected user from enabled to disabled
        void chkStatus_Clicked(object sender, RoutedEventArgs e)
        {
						grdMuster.SelectedItem = ((FrameworkElement)sender).DataContext;
						SoldarixEntities se = new SoldarixEntities();
						// Same site rule as PopulateGrid: first device, first PC.
						int location_id = se.tblDevices.First().tblPCs.First().location_id;
						
						var tU = se.tblUsers.First( d => d.user_guid == (Guid)grdMuster.SelectedValue);
						var tUL = tU.tblUserLocations.FirstOrDefault( d => d.location_id == location_id);
						// Disabling clears the card flag and this site's induction and job-safety
						// flags, where the user has a card record and a row for this site. Flags at
						// other locations are left as they are.
						var csc = tU.tblCSC.FirstOrDefault();
						if( csc != null)
							csc.enabled = false;
						if( tUL != null)
						{
							tUL.is_inducted = false;
							tUL.is_jobsafety = false;
						}

            // Changes are saved before the user is removed from the readers.
            se.SaveChanges();
            FPreaders.DeleteUserFromReaders(tU.user_guid);

            // Rebuilding the grid reloads the rows, which runs grdMuster_LoadingRow again.
            PopulateGrid();
        }
        void chkEdit_Clicked(object sender, RoutedEventArgs e)
        {            
            grdMuster.SelectedItem = ((FrameworkElement)sender).DataContext;
            AddUser au = new AddUser();
            // The user id must be set before ShowDialog, which blocks until the edit window
            // closes; the grid is then rebuilt to show any edits.
            au.User_GUID = (Guid)grdMuster.SelectedValue;
            au.ShowDialog();
            PopulateGrid();
        }

        // Save changes
				private void Window_Closing( object sender , System.ComponentModel.CancelEventArgs e)
				{
				  // Saves application settings, then shows the owning window again if there is
				  // one.
				  Properties.Settings.Default.Save();
				  if( Owner != null)
						Owner.Show();
				}
				
				private void grdMuster_LoadingRow( object sender , DataGridRowEventArgs e)
				{
				  // The rows are anonymous objects: the user is found by the row's ID.
				  Guid id = (Guid)e.Row.Item.GetType().GetProperty("ID").GetValue(e.Row.Item, null);
				  // One database query per loaded row, through the window's shared context.
				  tblUser u = m_soldarixEntities.tblUsers.FirstOrDefault( d => d.user_guid == id);
				  // Only the first card record is checked; users with no card record keep the
				  // default background.
				  if( u != null && u.tblCSC.Count > 0 && !u.tblCSC.First().enabled)
				  {
						e.Row.Background = new SolidColorBrush( Colors.Plum);
				  }
				}
        

        private void txtUser_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every keystroke re-runs the query; an empty box matches every user, since any name
            // contains the empty string.
            PopulateGrid();
        }


        #region methods used to import and export users
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {            
        }
       
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            int total, readers;            

            TextBlock1.Text = "Please wait syncing fingerprint readers...";
            // Readers and total come back through out parameters and are only reported, not
            // checked.
            FPreaders.SyncAllReadersUsingAddMethod(out readers, out total, true);
            MessageBox.Show("Successfully exported users to " + readers + " out of " + total + " fingerprint reader(s)");
            TextBlock1.Text = "Ready";
        }

        #endregion
    }
}
