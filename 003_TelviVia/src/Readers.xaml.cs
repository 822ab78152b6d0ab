/*
 * Shows the readers stored in the database in a grid with Delete, Edit and Ping buttons on each
 * row, and opens the Reader dialog to add or edit one. Window_Loaded must read the first device
 * record into m_device before the Add and Edit handlers run, because they take the location from
 * that device's first PC. Each row button first selects its own row so that SelectedValue gives
 * that reader's Guid. Every change rebuilds the grid, and closing the window refreshes the reader
 * list and shows the owner again.
 */
using TelviVia.Utils;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TelviVia
{
    /// <summary>
    /// Interaction logic for Readers.xaml
    /// </summary>
    public partial class Readers : Window
    {
        /// <summary>
        /// Set once in Window_Loaded and read by btnAdd_Click and chkEdit_Clicked for the location
        /// of the device's first PC.
        /// </summary>
        tblDevice m_device;


        public Readers()
        {
            InitializeComponent();
        }
        #region " Forms Functions"

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Handles what happens when the form is Loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SoldarixEntities db = new SoldarixEntities();
            // First throws if the device table has no rows, so the window needs at least one
            // device record.
            m_device = (from d in db.tblDevices
                        select d).First();
            PopulateGrid();
        }
            /// <summary>
        /// Sets up and populates the data grid with stored readers from the DB
        /// </summary>
        private void PopulateGrid()
        {
            SoldarixEntities db = new SoldarixEntities();
            var query = (from d in db.tblReaders
                         orderby d.name
                         select new
                         {
                             ID = d.id,
                             Name = d.name,
                             IP = d.IPAddress,
                             MachineID = d.MachineID,
                             Port = d.Port,
                             Enroller = d.IsEnroller,
                             Entry = d.IsEntry,
                             Exit = d.IsExit
                         });

            // Only the index is kept, so the rebuilt grid reselects the same position rather than
            // the same reader.
            int idx = grdReaders.SelectedIndex;
            // Columns are cleared before rebinding because the button columns are added by hand
            // and would otherwise build up on every refresh.
            grdReaders.ItemsSource = null;
            grdReaders.Columns.Clear();
            grdReaders.AutoGenerateColumns = true;
            // With this path SelectedValue returns the row's ID Guid, which the button handlers
            // cast and query by.
            grdReaders.SelectedValuePath = "ID";

            grdReaders.ItemsSource = query.ToList();

            if (grdReaders.Columns.Count > 0)
            {
                // Hides the ID column, which is first because ID leads the projection.
                grdReaders.Columns[0].Visibility = Visibility.Hidden;
            }

            // Each button column is built in code from a factory, and every generated button gets
            // the handler and takes its row item as DataContext.
            DataGridTemplateColumn deletecolumn = new DataGridTemplateColumn();
            deletecolumn.Header = "";
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(Button));
            factory.SetValue(ContentControl.ContentProperty, "Delete");
            factory.AddHandler(Button.ClickEvent, new RoutedEventHandler(chkDelete_Clicked));
            DataTemplate cellTemplatedel = new DataTemplate();
            cellTemplatedel.VisualTree = factory;
            deletecolumn.CellTemplate = cellTemplatedel;
            grdReaders.Columns.Add(deletecolumn);

            DataGridTemplateColumn editcolumn = new DataGridTemplateColumn();
            editcolumn.Header = "";
            FrameworkElementFactory factory1 = new FrameworkElementFactory(typeof(Button));
            factory1.SetValue(ContentControl.ContentProperty, "Edit");
            factory1.AddHandler(Button.ClickEvent, new RoutedEventHandler(chkEdit_Clicked));
            DataTemplate cellTemplateedit = new DataTemplate();
            cellTemplateedit.VisualTree = factory1;
            editcolumn.CellTemplate = cellTemplateedit;
            grdReaders.Columns.Add(editcolumn);

            DataGridTemplateColumn pingcolumn = new DataGridTemplateColumn();
            pingcolumn.Header = "";
            FrameworkElementFactory factory2 = new FrameworkElementFactory(typeof(Button));
            factory2.SetValue(ContentControl.ContentProperty, "Ping");
            factory2.AddHandler(Button.ClickEvent, new RoutedEventHandler(chkPing_Clicked));
            DataTemplate cellTemplateping = new DataTemplate();
            cellTemplateping.VisualTree = factory2;
            pingcolumn.CellTemplate = cellTemplateping;
            grdReaders.Columns.Add(pingcolumn);
            grdReaders.SelectedIndex = idx;
        }

        /// <summary>
        /// Selects the row the button sits in, then acts on it.
        /// </summary>
        private void chkDelete_Clicked(object sender, RoutedEventArgs e)
        {
            // Clicking a button in a cell does not select its row, so the button's DataContext is
            // made the selected item before SelectedValue is read.
            grdReaders.SelectedItem = ((FrameworkElement)sender).DataContext;
            SoldarixEntities db = new SoldarixEntities();
            // The reader is loaded in this same context so that DeleteObject and SaveChanges act
            // on an object it tracks.
            tblReader sr = (from d in db.tblReaders
                            where d.id == (Guid)grdReaders.SelectedValue
                            select d).First();
            db.tblReaders.DeleteObject(sr);
            db.SaveChanges();
            PopulateGrid();
        }

        private void chkEdit_Clicked(object sender, RoutedEventArgs e)
        {
            grdReaders.SelectedItem = ((FrameworkElement)sender).DataContext;
            Reader rdr = new Reader();
            rdr.reader_GUID = (Guid)grdReaders.SelectedValue;
            // Uses the location of the first PC of the device loaded at startup, and First throws
            // if that device has no PCs.
            rdr.location_id = (from l in m_device.tblPCs 
                               select l.location_id).First();
            // ShowDialog blocks until the dialog closes, so the grid refresh below shows whatever
            // it saved.
            rdr.ShowDialog();
            rdr.Close();
            PopulateGrid();
        }

        private void chkPing_Clicked(object sender, RoutedEventArgs e)
        {
            grdReaders.SelectedItem = ((FrameworkElement)sender).DataContext;
            SoldarixEntities db = new SoldarixEntities();
            // Single throws unless exactly one reader has this ID.
            tblReader sr = (from d in db.tblReaders
                            where d.id == (Guid)grdReaders.SelectedValue
                            select d).Single();
            MorphoMACI m = FPreaders.InitFP_Reader(sr);
            // StateInitialised on the returned object picks the message, and EventLog is shown as
            // the success text.
            if (m.StateInitialised)
            {
                MessageBox.Show(m.EventLog, "Success",
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                MessageBox.Show("Unable to sucessfully ping reader, check error log", "Warning",
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            Reader rdr = new Reader();
            rdr.location_id = (from l in m_device.tblPCs
                               select l.location_id).First();
            rdr.ShowDialog();
            rdr.Close();
            PopulateGrid();
        }

        private void grdReaders_LoadingRow(object sender, DataGridRowEventArgs e)
        {

        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Runs on every close, whether or not any reader was changed.
            FPreaders.UpdateReaderList();
            // Owner is null when the window was opened without one, and then nothing is shown.
            if (Owner != null)
            {
                Owner.Show();
            }
            

        }
        #endregion "Forms Functions"



    }
}
