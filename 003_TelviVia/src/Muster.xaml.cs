/*
 * Shows a muster report: a grid of time records with user, supplier and sign-in/out times. The
 * grid is filtered by date range, a signed-in-only option and search text, then sorted by sign-in
 * time or by supplier and name. Window_Loaded sets the dates and builds the grid before setting
 * m_isFormLoaded, so control handlers don't rebuild during setup. Every rebuild goes through
 * LoadGrid, which re-queries the shared context and re-adds a per-row Sign Out button column.
 * Other buttons open or close all doors and print; closing disposes the context.
 */
using System;
using System.Collections.Generic;
using System.Data.Objects;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TelviVia.Utils;


namespace TelviVia
{
	public partial class Muster
	{
		/// <summary>
		/// One context lives from load until the window closes; queries, sign-out updates and
		/// SaveChanges all use it.
		/// </summary>
		private SoldarixEntities	m_soldarixEntities;
		/// <summary>
		/// Stays false until the first LoadGrid finishes, so date changes made during load don't
		/// trigger rebuilds.
		/// </summary>
		private bool		m_isFormLoaded;


		public Muster()
		{
			InitializeComponent();
		}


		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			m_soldarixEntities		= new SoldarixEntities();
			
			try
			{
				// The start defaults to the day of the earliest login with no logoff. If that
				// query fails, for example with no such record, the catch uses today at midnight.
				datePicker_Start.SelectedDate	= m_soldarixEntities.tblTimes.Where(d => d.logoff_date == null).Min(d => d.login_date).Date;
			}
			catch (Exception)
			{
				datePicker_Start.SelectedDate	= DateTime.Now.Date.AddHours(00).AddMinutes(00).AddSeconds(00);
			}
			
			// End is today at 23:59:59; LoadGrid uses only its date part.
			datePicker_End.SelectedDate			= DateTime.Now.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
			
			// Populate the Grid with data
			LoadGrid();
			
			m_isFormLoaded						= true;
		}
		
		private void LoadGrid()
		{
			try
			{
				// Clearing the source and the columns drops the previous button column, so
				// repeated loads don't stack columns.
				grdMuster.ItemsSource			= null;
				grdMuster.Columns.Clear();

				// Bind the grid
				grdMuster.AutoGenerateColumns	= true;
				grdMuster.SelectedValuePath		= "ID";
				
				// The property order of this projection fixes the column indexes used below and in
				// printing: ID is 0, Sign_out is 7, and the button column is appended as 8.
				// The whole end day is included: the bound is midnight after the picked end date,
				// worked out here because the query can't turn DateTime methods into SQL.
				DateTime endBound				= datePicker_End.SelectedDate.Value.Date.AddDays(1);
				// The query stays deferred through the filters and sorts below and runs when the
				// grid binds. Example: start 3rd and end 5th keeps logins from the 3rd at 00:00 up
				// to, but not including, the 6th at 00:00.
				var filteredList = m_soldarixEntities.tblTimes.Include("tblUser.tblSupplier").Include("tblUser").Include("tblUser.tblUserType").
				                                    Where(d => d.login_date >= datePicker_Start.SelectedDate && d.login_date < endBound).
				                                    Select(d =>
				                                           new
					                                           {
						                                           ID = d.time_guid, First_Name = d.tblUser.first_name, Last_Name = d.tblUser.last_name, Mobile_No = d.tblUser.mobile, User_Type = d.tblUser.tblUserType.user_type_name,
						                                           Supplier = d.tblUser.tblSupplier.supplier_name, Sign_in = d.login_date, Sign_out = d.logoff_date
					                                           });

				
				// ///////////////////////////////////////////////////
				// Include checked in at locations options
				if (rb_SignInOnly.IsChecked.Value)
					filteredList								= filteredList.Where(d => d.Sign_out == null);
				
				
				// ///////////////////////////////////////////////////
				// Search button
				if (textBox_Search.Text.Length > 2)
					filteredList								= filteredList.Where(d => (d.First_Name+d.Last_Name+d.Supplier).Contains(textBox_Search.Text));
				

				// ///////////////////////////////////////////////////
				// Sort options
				if (rb_SortLogin.IsChecked.Value)
				{
					// Newest sign-ins first.
					filteredList								= filteredList.OrderByDescending(d => d.Sign_in);
				}
				else
				{
					filteredList								= filteredList.OrderBy(d => d.Supplier).ThenBy(d => d.First_Name).ThenBy(d => d.Last_Name);
				}
				
				grdMuster.ItemsSource							= filteredList;
				
				// Items.Count runs the query, so the title counts the rows left after every active
				// filter.
				Title											= "Muster Report - Total Users Signed In " + grdMuster.Items.Count;


				// The column setup below indexes columns 0 to 7, so it is skipped when there are
				// no rows.
				if (grdMuster.Items.Count > 0)
				{
					grdMuster.SelectedValuePath						= "ID";
					// The GUID column is hidden but stays the selected value path that sign-out
					// reads.
					grdMuster.Columns[0].Visibility					= Visibility.Hidden;
				
					// Button Column
					var chkSignOutTC								= new DataGridTemplateColumn();
					chkSignOutTC.Header								= "";
					var factoryButton								= new FrameworkElementFactory(typeof(Button));
			
					factoryButton.SetValue(ContentProperty, "Sign Out");
					// Every row's button shares this handler, which selects the button's own row
					// and acts on it.
					factoryButton.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(chkSignOut_Clicked));
		
					var dataTemplate								= new DataTemplate();
					dataTemplate.VisualTree							= factoryButton;
					chkSignOutTC.CellTemplate						= dataTemplate;
					
					// Added after the eight generated columns, at index 8, which btnPrint_Click
					// hides while printing.
					grdMuster.Columns.Add(chkSignOutTC);
					chkSignOutTC.Header								= "";
		
					grdMuster.Columns[1].Header						= "First Name";
					grdMuster.Columns[2].Header						= "Last Name";
					grdMuster.Columns[3].Header						= "Mobile No.";
					grdMuster.Columns[4].Header						= "User Type";
					grdMuster.Columns[5].Header						= "Supplier";
					grdMuster.Columns[6].Header						= "Sign In";
					grdMuster.Columns[7].Header						= "Sign Out";
				}
			}
			catch (Exception ex)
			{
				// The grid may stay empty here because the source and columns were cleared above.
				new SoldarixException("Muster LoadGrid: Exception - "+ex.Message, ex);
			}
		}


		/// <summary>
		/// Sets the record's logoff to now, saves it, then rebuilds the grid; a record already
		/// signed out only gets a message.
		/// </summary>
		private void chkSignOut_Clicked(object sender, RoutedEventArgs e)
		{
			// The button's own row is selected; its ID must match exactly one time record.
			grdMuster.SelectedItem							= ((FrameworkElement)sender).DataContext;
			// Single throws if no record, or more than one, matches.
			var time										= m_soldarixEntities.tblTimes.Single(d => d.time_guid == (Guid)grdMuster.SelectedValue);

			if ( !time.logoff_date.HasValue )
			{
				time.logoff_date							= DateTime.Now;
				// Saved before LoadGrid, so the reload sees the logoff; with signed-in-only on,
				// the row drops out.
				m_soldarixEntities.SaveChanges();
				
				LoadGrid();
			}
			else
				MessageBox.Show("This user is already signed out", "Information");

		}
		
		private void chkEvacuate_Clicked(object sender, RoutedEventArgs e)
		{
			MessageBox.Show("Will be marked as Evacuated");
		}

		private void btnOpenAllDoors_Click(object sender, RoutedEventArgs e)
		{
			DoorControl(true);
		}

		private void btnCloseAllDoors_Click(object sender, RoutedEventArgs e)
		{
			DoorControl(false);
		}

		// Opens or closes the door of every active terminal, then names the terminals that did not answer.
		private void DoorControl(bool grantAccess)
		{
			var notAnswered									= new List<string>();
			// A reader counts as not answered when it didn't initialise or MA_DoorControl returned
			// anything but 0. || short-circuits, so an uninitialised reader gets no door command.
			foreach (tblReader reader in FPreaders.UpdateReaderList())
			{
				var ma										= FPreaders.InitFP_Reader(reader);
				if (!ma.StateInitialised || ma.MA_DoorControl(grantAccess) != 0)
					notAnswered.Add(reader.name.Trim() + " [" + reader.IPAddress.Trim() + "]");
			}

			// Example: two silent terminals give a message listing each as name [IP] on its own
			// line.
			MessageBox.Show(notAnswered.Count == 0 ? "Every door is " + (grantAccess ? "open." : "closed.") : "These terminals did not answer:\n" + string.Join("\n", notAnswered), "Doors");
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}


		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			m_soldarixEntities.Dispose();
			// Closing this window brings the owner window back into view.
			if (Owner != null)
				Owner.Show();
		}
		
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			var printDialog									= new PrintDialog();
			if (printDialog.ShowDialog() == false)
				return;

			var title										= "Muster Report";
			// The printable area becomes the page size, with margins of 30 left and right and 20
			// top and bottom.
			var pageSize									= new System.Windows.Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
			var margin										= new Thickness(30, 20, 30, 20);

			var dataGridDocumentPaginator					= new CustomDataGridDocumentPaginator(grdMuster, title, pageSize, margin);

			// So the print doesn't show the extra non-data columns
			var hasButtonColumn								= grdMuster.Columns.Count > 8;
			if (hasButtonColumn)
				grdMuster.Columns[8].Visibility				= Visibility.Hidden;
			
			printDialog.PrintDocument(dataGridDocumentPaginator, "Grid");

			// Add back in the missing column
			if (hasButtonColumn)
				grdMuster.Columns[8].Visibility				= Visibility.Visible;
		}


		// /////////////////////////////////////////////////
		// Events when icons get pressed

		private void rb_Sort_Checked(object sender, RoutedEventArgs e)
		{
			// Checked can fire before Window_Loaded has created the context; the flag skips those
			// calls.
			if (m_isFormLoaded)
				LoadGrid();
		}
	
		private void rb_Include_Checked(object sender, RoutedEventArgs e)
		{
			if (m_isFormLoaded)
				LoadGrid();
		}

		private void datePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
		{
			if (m_isFormLoaded)
				LoadGrid();
		}

		private void textBox_Search_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Text of two characters or fewer doesn't reload, so shortening the search leaves the
			// last results in place.
			if ((m_isFormLoaded) && (textBox_Search.Text.Length > 2))
				LoadGrid();
		}
		
		private void OnAutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
		{
			// Nullable and plain DateTime columns both show day/month/year with 24-hour hours and
			// minutes.
			if ( (e.PropertyType == typeof(DateTime?)) || (e.PropertyType == typeof(DateTime)) )
				((System.Windows.Controls.DataGridTextColumn)e.Column).Binding.StringFormat = "dd/MM/yyyy HH:mm";
		}

		private void button_ClearSearch_Click(object sender, RoutedEventArgs e)
		{
			textBox_Search.Text								= "";
			// Setting empty text fires TextChanged, but that handler ignores short text, so the
			// reload is called here.
			LoadGrid();
		}
	}
}
