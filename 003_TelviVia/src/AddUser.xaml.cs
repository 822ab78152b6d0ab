/*
 * A WPF window adds a user or edits an existing one, binding lookup lists from one
 * SoldarixEntities context and writing the user, location, BRARIVEL, BREEAM, PPE, qualification
 * and fingerprint rows back through it. To edit, a caller sets User_GUID before the window loads.
 * Window_Loaded then fills the lists and, when m_user is set, SetUpUser copies the stored values
 * into the controls; otherwise a blank qualification grid is built. Clicking OK runs ValidateForm,
 * creates any missing rows for a new user, copies the controls into the entities, saves, pushes
 * the user to the fingerprint terminals and saves again. All entities come from the same context,
 * so its SaveChanges calls commit every change made here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TelviVia.Utils;
using System.IO;
using System.Data;
using System.Data.SqlTypes;
using System.Windows.Threading;
using TelviVia.Validation;

namespace TelviVia
{
    /// <summary>
    /// Interaction logic for AddUser.xaml
    /// </summary>
    public partial class AddUser : Window
    {
        const int CUSTOM_FIELD_COUNT = 14;
        /// <summary>
        /// Compared with the user_type_id held in cmbUserTypes.SelectedValue; either of these two
        /// ids disables the BRARIVEL controls in UpdateUserTypeControls.
        /// </summary>
        const int CB_USERTYPE_VISITOR_SELECTION = 4;
        const int CB_USERTYPE_COLLECTION_SELECTION = 5;
        /// <summary>
        /// Compared with the tblJourneyTypes id in cmbJourneyType.SelectedValue; only these three
        /// ids keep fuel type and postcode enabled.
        /// </summary>
        const int CB_JOURNEY_CAR_SELECTION = 2;
        const int CB_JOURNEY_VAN_SELECTION = 3;
        const int CB_JOURNEY_MOTORBIKE_SELECTION = 7;

        #region private variables

        /// <summary>
        /// One context for the window's lifetime: the combo box items, m_user and every row added
        /// here belong to it, so SaveChanges in btnOk_Click writes them together.
        /// </summary>
        private SoldarixEntities m_soldarixEntities = new SoldarixEntities();
        /// <summary>
        /// m_tul, m_brarivel and m_breeamtemplate are the rows for the current location that
        /// btnOk_Click writes into. SetUpUser fills them for an existing user, and btnOk_Click
        /// creates them for a new one.
        /// </summary>
        private tblUserLocation m_tul;
        private tblBRARIVEL m_brarivel;
        private tblDevice m_device;
        /// <summary>
        /// Null means a new user. It is set only through User_GUID before loading, or by
        /// btnOk_Click when a new user is created.
        /// </summary>
        private tblUser m_user;
        private TelviVia.Validation.User _user = new User();
        private tblBREEAMTemplate m_breeamtemplate;
        
        /// <summary>
        /// Grid source for qualifications, one row per qualification type. GetQualifications fills
        /// it and SaveQualifications reads it back, with a Qualification_Id of Guid.Empty meaning
        /// no stored row.
        /// </summary>
        private DataTable m_dtQualifications = new DataTable();
        /// <summary>
        /// Collected by CheckObject and CheckForDuplicateUser during ValidateForm, which resets
        /// both first.
        /// </summary>
        String _ErrorMessage;
        Boolean _IsError;

        /// <summary>
        /// Both stay null until btnFP_Click completes both enrollments; SaveFingerprintTemplates
        /// writes only when both are set.
        /// </summary>
        private FingerInfo m_fingerprint1;
        private FingerInfo m_fingerprint2;
        /// <summary>
        /// Taken from the device's first PC in Window_Loaded and passed to the terminal update
        /// after saving.
        /// </summary>
        private bool m_check_brarivel_expiry;
        private bool m_use_breeam;

        /// <summary>
        /// Location of the device's first PC; every per-location row read or written here uses it.
        /// </summary>
        private int m_location_id;
        

        #endregion
        #region public properties

        /// <summary>
        /// Setting loads the user with that guid from the context, and First throws when no user
        /// matches. The setter has to run before Window_Loaded for the window to open in edit mode,
        /// and the getter needs m_user to be set.
        /// </summary>
        public System.Guid User_GUID
        {
            get { return m_user.user_guid; }
            set
            {
                m_user = m_soldarixEntities.tblUsers.Where(d => d.user_guid == value).First();
            }
        }

        #endregion

        public AddUser()
        {
            InitializeComponent();
        }

        

        /// <summary>
        /// Fills every lookup list from the context, then either loads the user or prepares a blank
        /// qualification grid. The lists are bound before SetUpUser, so its SelectedValue
        /// assignments have items to match.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // We need to determine which is our first location and work with it
            m_device = m_soldarixEntities.tblDevices.First();
            // First throws when the device has no PC. Location, BREEAM use and the BRARIVEL expiry
            // check all come from the same first PC.
            m_location_id = m_device.tblPCs.First().location_id;
            m_use_breeam = m_device.tblPCs.First().tblLocation.use_BREEAM;
            m_check_brarivel_expiry = m_device.tblPCs.First().mandatory_csc;

            var userTypes = from d in m_soldarixEntities.tblUserTypes
                            select d;
            // Each combo box shows a name column and uses the key column as SelectedValue, so
            // SetUpUser and btnOk_Click exchange ids and guids through SelectedValue rather than
            // entity objects.
            cmbUserTypes.ItemsSource = userTypes;
            cmbUserTypes.DisplayMemberPath = "user_type_name";
            cmbUserTypes.SelectedValuePath = "user_type_id";

            // Get the suppliers
            var suppliers = (from d in m_soldarixEntities.tblSuppliers
                            orderby d.supplier_name
                            select d);
            cmbSupplier.DisplayMemberPath = "supplier_name";
            cmbSupplier.SelectedValuePath = "supplier_guid";
            cmbSupplier.ItemsSource = suppliers;

            var purposes = from d in m_soldarixEntities.tblVisitTypes
                        orderby d.visit_name
                        select d;
            cmbPurpose.DisplayMemberPath = "visit_name";
            cmbPurpose.SelectedValuePath = "visit_type_id";
            cmbPurpose.ItemsSource = purposes;

            var PPE = from d in m_soldarixEntities.tblPPEs
                         orderby d.ppe_item
                         select d;

            lstPPE.DisplayMemberPath = "ppe_item";
            lstPPE.SelectedValuePath = "ppe_id";
            lstPPE.ItemsSource = PPE;

            // Clears the date picker so a new user starts with no BRARIVEL expiry; btnOk_Click
            // writes valid_until only when a date is selected.
            dteBRARIVELEnd.Text = null;

            var cardTypes = from d in m_soldarixEntities.tblBRARIVELCardTypes
                          orderby d.name
                          select d;
            cmbCardType.DisplayMemberPath = "name";
            cmbCardType.SelectedValuePath = "id";
            cmbCardType.ItemsSource = cardTypes;

            var occupations = from d in m_soldarixEntities.tblOccupations
                            orderby d.name
                            select d;
            cmbOccupation.DisplayMemberPath = "name";
            cmbOccupation.SelectedValuePath = "id";
            cmbOccupation.ItemsSource = occupations;

            var journeyTypes = from d in m_soldarixEntities.tblJourneyTypes
                               orderby d.sort
                               select d;
            cmbJourneyType.DisplayMemberPath = "name";
            cmbJourneyType.SelectedValuePath = "id";
            cmbJourneyType.ItemsSource = journeyTypes;

            var fuelTypes = from d in m_soldarixEntities.tblFuelTypes
                               orderby d.sort
                               select d;
            cmbFuelType.DisplayMemberPath = "name";
            cmbFuelType.SelectedValuePath = "id";
            cmbFuelType.ItemsSource = fuelTypes;

            // If we build without breeam then disable the controls
            // for setting jouney type
            if (!m_use_breeam)
            {
                // In this branch m_use_breeam is false, so the three controls are disabled.
                // CheckObject skips disabled controls, which makes journey, fuel and postcode
                // optional.
                cmbJourneyType.IsEnabled = m_use_breeam;
                cmbFuelType.IsEnabled = m_use_breeam;
                txtPostcode.IsEnabled = m_use_breeam;
            }

            //Set up access level combo box
            cmbAccess.ItemsSource = HelperMethods.GetAllEnumValuesAndDescriptions<UserAccessLevel>();
            // Key is the enum value and Value its description. The stored access_level_id is this
            // list's SelectedIndex, not the Key, so each enum value's position in the list is what
            // gets saved.
            cmbAccess.SelectedValuePath = "Key";
            cmbAccess.DisplayMemberPath = "Value";
            cmbAccess.IsEnabled = true;
            cmbAccess.SelectedIndex = 0;
            

            // Check if we are editing an existing user
            if (m_user != null)
                SetUpUser();
            else
            {
                // A new user has no guid yet, so Guid.Empty is passed; the grid still gets one row
                // per qualification type.
                GetQualifications(Guid.Empty);
            }

            
        }

        /// <summary>
        /// Fills the form from m_user and creates any missing location, BRARIVEL or BREEAM row, so
        /// btnOk_Click can write straight through them. New rows are attached to m_user and saved
        /// with it.
        /// </summary>
        private void SetUpUser()
        {
            try
            {
                // The location row for this device's location is reused. Without one, a new row is
                // attached so the checkboxes and access level below have a target.
                this.m_tul = m_user.tblUserLocations.Where(d => d.location_id == m_location_id).FirstOrDefault();
                if (m_tul == null)
                {
                    m_tul = new tblUserLocation();
                    m_tul.user_location_guid = Guid.NewGuid();
                    m_tul.location_id = m_location_id;
                    m_user.tblUserLocations.Add(m_tul);
                }

                // A new BRARIVEL row gets an empty number, so the Trim below always has a string.
                if (m_user.tblCSC.Count == 0)
                {
                    m_brarivel = new tblBRARIVEL();
                    m_brarivel.id = Guid.NewGuid();
                    m_brarivel.no = "";
                    m_user.tblCSC.Add(m_brarivel);
                }
                else
                {
                    // Only the first BRARIVEL row is shown and edited; any further rows are left
                    // unchanged.
                    m_brarivel = m_user.tblCSC.First();
                }

                if (m_use_breeam)
                {
                    // A newly created template has no journey or fuel yet, so the journey controls
                    // are filled only from an existing one.
                    if (m_user.tblBREEAMTemplates.Count() == 0)
                    {
                        m_breeamtemplate = new tblBREEAMTemplate();
                        m_breeamtemplate.id = Guid.NewGuid();
                        m_breeamtemplate.user_guid = m_user.user_guid;
                        m_breeamtemplate.location_id = m_location_id;
                        m_user.tblBREEAMTemplates.Add(m_breeamtemplate);
                    }
                    else
                    {
                        m_breeamtemplate = m_user.tblBREEAMTemplates.First();
                        cmbJourneyType.SelectedValue = m_breeamtemplate.journey_type_id;
                        cmbFuelType.SelectedValue = m_breeamtemplate.fuel_type_id;
                        txtPostcode.Text = m_breeamtemplate.postcode;
                    }
                }
                
                cmbSupplier.SelectedValue = m_user.supplier_guid;
                this.txtLastName.Text = m_user.last_name;
                this.txtFirstname.Text = m_user.first_name;
                this.txtMobile.Text = m_user.mobile;
                this.cmbUserTypes.SelectedValue = m_user.user_type_id;
                this.chkPPE.IsChecked = m_tul.is_inducted;
                this.chkHnS.IsChecked = m_tul.is_jobsafety;
                // access_level_id is used as an index into the enum list built in Window_Loaded,
                // matching how btnOk_Click stores it.
                this.cmbAccess.SelectedIndex = m_tul.access_level_id;
                
                if (m_brarivel.no != null)
                {
                    this.txtBRARIVEL.Text = m_brarivel.no.Trim();
                }
                if (m_brarivel.cardtype_id.HasValue)
                {
                    this.cmbCardType.SelectedValue = m_brarivel.cardtype_id; 
                }

                this.cmbOccupation.SelectedValue = m_brarivel.occupation_id;
                this.cmbPurpose.SelectedValue = m_brarivel.visit_type_id;
                this.chkPassBack.IsChecked = m_brarivel.allow_passback;
                // DateTime.MinValue is treated like null and leaves the picker empty.
                if (m_brarivel.valid_until != null && m_brarivel.valid_until != DateTime.MinValue)
                {
                    this.dteBRARIVELEnd.SelectedDate = m_brarivel.valid_until;
                }
                // Selects each PPE stored for this location by comparing ppe_id with the list's
                // entities; the break stops after the first match.
                foreach (var ppe in m_user.tblUserPPEs.Where(d => d.location_id == m_location_id))
                {
                    foreach (var item in lstPPE.Items)
                    {
                        tblPPE o = (tblPPE)item;
                        if (o.ppe_id == ppe.ppe_id)
                        {
                            lstPPE.SelectedItems.Add(item);
                            break;
                        }
                    }
                }
                
                GetQualifications(m_user.user_guid);
                // These two calls set the enabled state from the loaded user type and journey
                // type.
                UpdateUserTypeControls();
                UpdateJourneyTypeControls();

                //Set fingerprint image
                SetFingerprintImage(m_user.tblFingerPrints.Count(d => d.finger_position > Constants.FP_INDEX_MORPHO_OFFSET 
                    && d.finger_position <= Constants.FP_INDEX_MORPHO_OFFSET_MAX) > 0);
            }
            catch (Exception ex)
            {
                new SoldarixException("SetUpUser: Failed to load user [" + m_user.first_name + " "  + m_user.last_name  + "] details for editing. See exception details", ex, true, true);
            }
        }

        /// <summary>
        /// Builds the qualification grid: one row per qualification type, ordered by sort, with the
        /// user's expiry, verified flag and qualification id when a qualification of that type
        /// exists for user_guid. The nullable casts let a type with no such qualification yield
        /// null in the query. Columns are added on every call, and adding an existing column name
        /// throws, so this runs once per window.
        /// </summary>
        private void GetQualifications(Guid user_guid)
        {
            var q = from d in m_soldarixEntities.tblQualificationTypes.Include("tblQualifications")
                    orderby d.sort
                    select new {
                        qualification_desc = d.short_desc,
                        expiry = (DateTime?)d.tblQualifications.FirstOrDefault(x=>x.user_guid == user_guid).expiry,
                        verified = (bool?)d.tblQualifications.FirstOrDefault(x=>x.user_guid == user_guid).verified,
                        qualification_id = (Guid?)d.tblQualifications.FirstOrDefault(x=>x.user_guid == user_guid).id,
                        qualification_type_id = d.qualification_type_id
                    };
            
            m_dtQualifications.Columns.Add("Qualification", typeof(string));
            m_dtQualifications.Columns.Add("Expiry", typeof(DateTime));
            m_dtQualifications.Columns.Add("Verified", typeof(Boolean));
            m_dtQualifications.Columns.Add("Qualification_Id", typeof(Guid));
            m_dtQualifications.Columns.Add("Qualification_Type_Id", typeof(int));

            foreach (var item in q)
            {
                // A missing verified flag becomes false and a missing id becomes Guid.Empty, which
                // SaveQualifications reads as no stored qualification. A missing expiry stays null
                // and shows as an empty cell.
                m_dtQualifications.Rows.Add(new object[] 
                {
                    item.qualification_desc,
                    item.expiry,
                    item.verified.HasValue ? (Boolean)item.verified : false,
                    item.qualification_id.HasValue ? (Guid)item.qualification_id : Guid.Empty,
                    item.qualification_type_id
                });
            }
            dg_qualifications.ItemsSource = m_dtQualifications.DefaultView;
        }

        /// <summary>
        /// Encodes the image as a single-frame JPEG and returns the bytes. ToArray copies the whole
        /// stream regardless of its position.
        /// </summary>
        public byte[] getJPGFromImageControl(BitmapImage imageC)
        {
            MemoryStream memStream = new MemoryStream();
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(imageC));
            encoder.Save(memStream);
            return memStream.ToArray();
        }

        /// <summary>
        /// Sets the fingerprint border's background to the captured or not-captured picture from
        /// the application resources.
        /// </summary>
        private void SetFingerprintImage(bool HasFingerprints)
        {
            Uri u;
            //Set fingerprint image
            if (HasFingerprints)
            {
                u = new Uri(@"pack://application:,,,/TelviVia;component/resources/fingerprint_image.jpg");
            }
            else
            {
                u = new Uri(@"pack://application:,,,/TelviVia;component/resources/fingerprint_image_not_captured.png");
            }
            Border_FP.Background = new ImageBrush(new BitmapImage(u));
        }

        

        /// <summary>
        /// Asks for confirmation only when a first or last name has been typed; answering No keeps
        /// the window open.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtFirstname.Text.Length > 0 || this.txtLastName.Text.Length > 0)
            {
                if (MessageBox.Show("Are you sure you want to cancel?", "Cancel adding a user",
                    MessageBoxButton.YesNo) == MessageBoxResult.No)
                        return;
            }

            // Restore the previous window
            if (Owner != null)
                this.Owner.Show();

            // Setting DialogResult closes the window but throws InvalidOperationException when it
            // was opened with Show rather than ShowDialog; in that case the catch closes it
            // directly.
            try
            {
                this.DialogResult = false;
            }
            catch
            {
                Close();
            }
        }

        /// <summary>
        /// Opens the supplier dialog. On OK the supplier list is queried again so the new supplier
        /// appears, and it is selected by its guid.
        /// </summary>
        private void btnAddSupplier_Click(object sender, RoutedEventArgs e)
        {
            Supplier supplier = new Supplier();
            if (supplier.ShowDialog().Value)
            {
                
                var suppliers = (from d in m_soldarixEntities.tblSuppliers
                                 orderby d.supplier_name
                                 select d);    
                cmbSupplier.ItemsSource = suppliers;
                cmbSupplier.SelectedValue = supplier.Supplier_Guid;
                supplier.Close();
            }

        }

        private void btnCaptureStart_Click(object sender, RoutedEventArgs e)
        {
            throw new Exception("Option not yet implemented");
        }

        private void btnCaptureEnd_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnCaptureSnapshot_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Activated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on every close, including after OK, so the owner window is shown again however this
        /// window ends.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Restore the previous window
            if (Owner != null)
                this.Owner.Show();
        }

        /// <summary>
        /// Recursively walks the visual tree and resets the border of every TextBox, ComboBox,
        /// CheckBox and ListBox to light gray, clearing red marks left by an earlier ValidateForm.
        /// The type test is exact, so subclasses of these controls are not reset.
        /// </summary>
        public void EnumVisual(Visual myVisual)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(myVisual); i++)
            {
                Visual childVisual = (Visual)VisualTreeHelper.GetChild(myVisual, i);
                if (childVisual.GetType() == typeof(TextBox))
                    ((TextBox)childVisual).BorderBrush = Brushes.LightGray;
                if (childVisual.GetType() == typeof(ComboBox))
                    ((ComboBox)childVisual).BorderBrush = Brushes.LightGray;
                if (childVisual.GetType() == typeof(CheckBox))
                    ((CheckBox)childVisual).BorderBrush = Brushes.LightGray;
                if (childVisual.GetType() == typeof(ListBox))
                    ((ListBox)childVisual).BorderBrush = Brushes.LightGray;
                EnumVisual(childVisual);
            }
        }

        /// <summary>
        /// Adds msg to the error text and marks obj red when it is empty: blank text for a TextBox
        /// or ComboBox, unchecked for a CheckBox, no selection for a ListBox. Hidden or disabled
        /// controls pass, so only an enabled, visible control is required. For a ComboBox the
        /// displayed text is tested, so an item whose name is blank counts as unselected.
        /// </summary>
        public void CheckObject(Control obj, String msg)
        {
            if (obj.Visibility != Visibility.Visible || !obj.IsEnabled) return;
            if (obj.GetType() == typeof(TextBox))
            {
                if(String.IsNullOrWhiteSpace(((TextBox)obj).Text))
                {
                    this._ErrorMessage = this._ErrorMessage + msg + Environment.NewLine;
                    ((TextBox)obj).BorderBrush = Brushes.Red;
                    this._IsError = true;
                }
            }
            if (obj.GetType() == typeof(ComboBox))
            {
                if (String.IsNullOrWhiteSpace(((ComboBox)obj).Text))
                {
                    this._ErrorMessage = this._ErrorMessage + msg + Environment.NewLine;
                    ((ComboBox)obj).BorderBrush = Brushes.Red;
                    this._IsError = true;
                }
            }
            if (obj.GetType() == typeof(CheckBox))
            {
                if (!((CheckBox)obj).IsChecked.Value)
                {
                    this._ErrorMessage = this._ErrorMessage + msg + Environment.NewLine;
                    ((CheckBox)obj).BorderBrush = Brushes.Red;
                    this._IsError = true;
                }
            }
            if (obj.GetType() == typeof(ListBox))
            {
                if (((ListBox)obj).SelectedItems.Count <= 0)
                {
                    this._ErrorMessage = this._ErrorMessage + msg + Environment.NewLine;
                    ((ListBox)obj).BorderBrush = Brushes.Red;
                    this._IsError = true;
                }
            }
        }

        /// <summary>
        /// Returns true when every enabled, visible required control is filled and, for a new user,
        /// no existing user has the same name. EnumVisual runs first to clear old red borders, and
        /// all checks run before the single message box, so every problem is reported at once.
        /// </summary>
        public Boolean ValidateForm()
        {
            _ErrorMessage = null;
            _IsError = false;

            this.EnumVisual(this);

            this.CheckObject(txtFirstname, "Please enter your first name");
            this.CheckObject(txtLastName, "Please enter your last name");
            this.CheckObject(txtMobile, "Please enter your mobile number");
            this.CheckObject(cmbUserTypes, "Please select your user type");
            this.CheckObject(cmbSupplier, "Please select your company");
            this.CheckObject(cmbPurpose, "Please select your purpose of visit");
            this.CheckObject(cmbOccupation, "Please select your occupation");
            this.CheckObject(lstPPE, "Please select your PPE");
            
            this.CheckObject(cmbJourneyType, "Please select your journey method");
            this.CheckObject(cmbFuelType, "Please select your fuel type");
            this.CheckObject(txtPostcode, "Please enter your postcode");
            this.CheckObject(cmbAccess, "Please select your access level");
            this.CheckObject(chkPPE, "Please confirm that you have all the safety equipement present to carry out the job safely");
            this.CheckObject(chkHnS, "Please confirm that you have been given an induction for the site");

            // Do dupllicate check if adding a new record
            if (m_user == null && txtFirstname.Text != "" && txtLastName.Text != "")
                CheckForDuplicateUser(txtFirstname.Text, txtLastName.Text);

            if (_IsError)
            {
                MessageBox.Show(this._ErrorMessage,"Error Message",MessageBoxButton.OK,MessageBoxImage.Hand);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares names case-insensitively by lowering both the input and the stored names in the
        /// query. Each match is listed in the error text with its mobile and supplier name, and the
        /// error flag is set so ValidateForm fails.
        /// </summary>
        private void CheckForDuplicateUser(string first_name, string last_name)
        {
            first_name = first_name.ToLower();
            last_name = last_name.ToLower();
            
            var result = from f in m_soldarixEntities.tblUsers
                         where f.first_name.ToLower() == first_name && f.last_name.ToLower() == last_name
                         select f;

            if (result.Count() > 0)
            {
                _ErrorMessage += Environment.NewLine + "Duplicate Record Match Found :-" + Environment.NewLine + Environment.NewLine;

                foreach (var item in result)
                {
                    _ErrorMessage += "    " + item.first_name + " " + item.last_name + " - Mobile: " + item.mobile + ", Subcontractor: " + item.tblSupplier.supplier_name + Environment.NewLine;
                }
                
                _ErrorMessage += Environment.NewLine + "Please cancel addition and edit existing record instead. The persons name has to be unique." + Environment.NewLine;
                _IsError = true;
            }

        }

        /// <summary>
        /// Validates first. For a new user it then creates the user with its location row, BREEAM
        /// template when used and BRARIVEL row, and adds the user to the context. For new and
        /// existing users alike, the controls are copied into these rows and PPE, qualifications
        /// and fingerprints are updated. Everything is saved before the terminals are updated. Any
        /// exception is shown in a message box and the window stays open.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ValidateForm())
                {
                    if (m_user == null)
                    {
                        // client_id comes from the same first device used in Window_Loaded.
                        m_user = new tblUser();
                        m_user.user_guid = Guid.NewGuid();
                        m_user.client_id = m_device.client_id;

                        m_tul = new tblUserLocation();
                        m_tul.user_location_guid = Guid.NewGuid();
                        m_tul.location_id = m_location_id;
                        m_user.tblUserLocations.Add(m_tul);

                        if (m_use_breeam)
                        {
                            m_breeamtemplate = new tblBREEAMTemplate();
                            m_breeamtemplate.id = Guid.NewGuid();
                            m_breeamtemplate.user_guid = m_user.user_guid;
                            m_breeamtemplate.location_id = m_location_id;
                            m_user.tblBREEAMTemplates.Add(m_breeamtemplate);
                        }

                        m_brarivel = new tblBRARIVEL();
                        m_brarivel.id = Guid.NewGuid();
                        m_user.tblCSC.Add(m_brarivel);
                        m_soldarixEntities.tblUsers.AddObject(m_user);
                    }

                    
                    //Save main user details
                    m_user.supplier_guid = (Guid)cmbSupplier.SelectedValue;
                    m_user.last_name = this.txtLastName.Text.Trim();
                    m_user.first_name = this.txtFirstname.Text.Trim();
                    m_user.mobile = this.txtMobile.Text.Trim();
                    // These casts rely on ValidateForm having required a supplier and a user type.
                    // An unselected combo box gives a null SelectedValue, and the cast then throws
                    // into the catch below.
                    m_user.user_type_id = (int)this.cmbUserTypes.SelectedValue;
                    m_tul.is_inducted = chkPPE.IsChecked.Value;
                    m_tul.is_jobsafety = chkHnS.IsChecked.Value;
                    // SelectedIndex is stored as the access level, narrowed to a byte.
                    m_tul.access_level_id = (byte)cmbAccess.SelectedIndex;
                    
                    //Save occupation stuff
                    m_brarivel.no = this.txtBRARIVEL.Text.Trim();

                    // Disabled controls can be empty after validation, so these values are written
                    // only when selected and otherwise keep their stored value.
                    if (cmbOccupation.SelectedValue != null)
                        m_brarivel.occupation_id = (int)this.cmbOccupation.SelectedValue;
                    if (cmbCardType.SelectedValue != null)
                        m_brarivel.cardtype_id = (int)this.cmbCardType.SelectedValue;
                    // accreditation_id is set to 0 on every save, and the row is enabled on every
                    // save.
                    m_brarivel.accreditation_id = 0;
                    
                    if (cmbPurpose.SelectedValue != null)
                        m_brarivel.visit_type_id = (int)this.cmbPurpose.SelectedValue;

                    m_brarivel.enabled = true;
                    m_brarivel.allow_passback = chkPassBack.IsChecked.Value;
                    if (dteBRARIVELEnd.SelectedDate != null)
                        m_brarivel.valid_until = dteBRARIVELEnd.SelectedDate.Value;
                    
                    SavePPE(m_location_id);

                    if (m_use_breeam)
                    {
                        // Journey type is enabled whenever BREEAM is used, so validation has
                        // required it. Postcode is saved only when a fuel type is selected.
                        m_breeamtemplate.journey_type_id = (int)cmbJourneyType.SelectedValue;
                        m_breeamtemplate.location_id = m_location_id;
                        if (cmbFuelType.SelectedValue != null) {
                            m_breeamtemplate.fuel_type_id = (int)cmbFuelType.SelectedValue;
                            m_breeamtemplate.postcode = txtPostcode.Text;
                        }
                    }

                    // Qualifications and fingerprints are staged in the context, so the next
                    // SaveChanges commits them together with the user.
                    SaveQualifications(m_user, m_dtQualifications);
                    SaveFingerprintTemplates(m_user, m_fingerprint1, m_fingerprint2);
                    m_soldarixEntities.SaveChanges();

                    // The user is saved before this terminal update, so it stays stored even if
                    // the update throws. The second SaveChanges then commits any further changes
                    // made in the context.
                    FPreaders.AddUpdateUserOnAllTerminals(m_user, m_location_id, m_check_brarivel_expiry, m_fingerprint1, m_fingerprint2);
                    m_soldarixEntities.SaveChanges();

                    // Close runs Window_Closing, which shows the owner again.
                    Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("AddUser: Exception:-" + Environment.NewLine + ex.Message 
                    + Environment.NewLine + "Inner exception:-" + Environment.NewLine + ex.InnerException
                    + Environment.NewLine + "Stack:-" + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// Syncs the user's PPE rows for location_id with the list selection. Rows whose PPE is
        /// still selected stay, rows no longer selected are removed from the user and deleted, and
        /// each remaining selected item gets a new row. For example, with 1 and 2 stored and 2 and
        /// 3 selected, 1 is deleted, 2 is kept and 3 is added. Rows at other locations are
        /// untouched.
        /// </summary>
        private void SavePPE(int location_id)
        {
            // ToList takes a snapshot, so removing rows from m_user.tblUserPPEs in the loop below
            // does not change the list being walked.
            var ul = (from d in m_user.tblUserPPEs
                     where d.location_id == location_id
                     select d).ToList();
            //  Create a list of the selected items
            List<tblPPE> items = new List<tblPPE>();
            foreach (tblPPE item in lstPPE.SelectedItems)
            {
                items.Add(item);
            }

            for (int i = 0; i < ul.Count(); i++)
            {
                tblUserPPE tul = ul.ElementAt(i);
                bool alreadyExists = false;

                foreach (var x in items)
                {
                    if (x.ppe_id == tul.ppe_id)
                    {
                        // Remove the item from the list because already in Db
                        items.Remove(x);
                        alreadyExists = true;                          
                        // The break is needed because items was just changed, and continuing the
                        // foreach over it would throw.
                        break;
                    }
                }
                // Check if the item was not found in our new selection
                if (!alreadyExists)
                {
                    m_user.tblUserPPEs.Remove(tul);
                    m_soldarixEntities.tblUserPPEs.DeleteObject(tul);
                }                
            }

            foreach (var item in items)
            {
                tblUserPPE tul = new tblUserPPE();
                tul.user_ppe_guid = Guid.NewGuid();
                tul.location_id = location_id;
                tul.ppe_id = item.ppe_id;
                m_user.tblUserPPEs.Add(tul);       
            }
        }

        /// <summary>
        /// Applies each grid row. An empty Expiry deletes the stored qualification if there is one.
        /// Otherwise a stored qualification is updated, or a new one is added to the user.
        /// verified_date becomes today when verified turns true and null when it turns false, and
        /// is touched only when verified changes. Each row's Qualification_Id is written back, so a
        /// second save updates rather than inserting or deleting twice.
        /// </summary>
        private void SaveQualifications(tblUser user, DataTable qualifications)
        {
            // Loop through rows and update tables as appropriate
            
            foreach (DataRow r in qualifications.Rows)
            {
                // An empty cell holds DBNull, whose string form is empty.
                if (r["Expiry"].ToString() == "")
                {
                    //  Check if we need to remove a rows
                    if ((Guid)r["Qualification_Id"] != Guid.Empty)
                    {
                        Guid qId = (Guid)r["Qualification_Id"];
                        // First throws when the id is no longer in the context's table.
                        var q = m_soldarixEntities.tblQualifications.Where(d => d.id == qId).First();
                        m_soldarixEntities.tblQualifications.DeleteObject(q);
                        r["Qualification_Id"] = Guid.Empty;
                    }
                }
                else
                {
                    DateTime expiry = (DateTime)r["Expiry"];
                    Boolean verified = (Boolean)r["Verified"];
                    if ((Guid)r["Qualification_Id"] != Guid.Empty)
                    {
                        Guid qId = (Guid)r["Qualification_Id"];
                        var q = m_soldarixEntities.tblQualifications.Where(d => d.id == qId).First();
                        if (q.expiry != expiry)
                        {
                            q.expiry = expiry;
                        }
                        if (q.verified != verified)
                        {
                            q.verified = verified;
                            q.verified_date = q.verified ? DateTime.Today : (DateTime?)null;
                        }
                    }
                    else
                    {
                        tblQualification q = new tblQualification();
                        q.id = Guid.NewGuid();
                        q.qualification_type_id = (int)r["Qualification_Type_Id"];
                        q.expiry = expiry;
                        q.verified = verified;
                        q.verified_date = q.verified ? DateTime.Today : (DateTime?)null;
                        user.tblQualifications.Add(q);
                        r["Qualification_Id"] = q.id;
                    }
                }
            }
        }

        /// <summary>
        /// Writes both fingers into the user's rows whose position lies above
        /// FP_INDEX_MORPHO_OFFSET and up to FP_INDEX_MORPHO_OFFSET_MAX. Existing rows are reused in
        /// position order: the first two are overwritten, any further ones are deleted, and new
        /// rows are added until there are two. Each position is the finger index plus the offset.
        /// With no finger or only one enrolled, nothing changes and false is returned.
        /// </summary>
        private Boolean SaveFingerprintTemplates(tblUser user, FingerInfo fp1, FingerInfo fp2)
        {
            if (fp1 != null && fp2 != null)
            {
                var u = from b in user.tblFingerPrints
                        where b.finger_position > Constants.FP_INDEX_MORPHO_OFFSET 
                            && b.finger_position <= Constants.FP_INDEX_MORPHO_OFFSET_MAX
                        orderby b.finger_position
                        select b;
                int i = 0;
                if (u.Count() > 0)
                {
                    foreach (tblFingerPrint fp in u)
                    {
                        // i counts the rows seen, so after the loop it holds the number of
                        // existing rows, which the loop below starts from.
                        switch (++i)
                        {
                            case 1:
                                fp.fingerprint_template = HelperMethods.SerializeToBinary<BasicFP>(GetBasicFPInfo(fp1));
                                fp.finger_position = (int)(fp1.FingerIndex) + Constants.FP_INDEX_MORPHO_OFFSET;
                                break;
                            case 2:
                                fp.fingerprint_template = HelperMethods.SerializeToBinary<BasicFP>(GetBasicFPInfo(fp2));
                                fp.finger_position = (int)(fp2.FingerIndex) + Constants.FP_INDEX_MORPHO_OFFSET;
                                break;
                            default:
                                user.tblFingerPrints.Remove(fp);
                                m_soldarixEntities.tblFingerPrints.DeleteObject(fp);
                                break;
                        }
                    }
                }
                
                // At this point we want to add enough rows so that we have 2 if needed
                for (int j = i+1; j < 3; j++)
                {
                    tblFingerPrint fingerprint = new tblFingerPrint();
                    fingerprint.fingerprint_guid = Guid.NewGuid();
                    
                    switch (j)
                    {
                        case 1:
                            fingerprint.fingerprint_template = HelperMethods.SerializeToBinary<BasicFP>(GetBasicFPInfo(fp1));
                            fingerprint.finger_position = (int)(fp1.FingerIndex) + Constants.FP_INDEX_MORPHO_OFFSET;
                            break;
                        case 2:
                            fingerprint.fingerprint_template = HelperMethods.SerializeToBinary<BasicFP>(GetBasicFPInfo(fp2));
                            fingerprint.finger_position = (int)(fp2.FingerIndex) + Constants.FP_INDEX_MORPHO_OFFSET;
                            break;
                    }
                    user.tblFingerPrints.Add(fingerprint);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the enrolled finger's index, admin flag, size, quality and template buffer into a
        /// BasicFP, the type serialized into fingerprint_template.
        /// </summary>
        private BasicFP GetBasicFPInfo(FingerInfo fp)
        {
            return new BasicFP { FingerIndex = fp.FingerIndex, IsAdmin = fp.IsAdmin, Width = fp.Width, Height = fp.Height, TemplateQuality = fp.TemplateQuality, TemplateBuffer = fp.TemplateBuffer };
        }

        private void cmbUserTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateUserTypeControls();
        }

        /// <summary>
        /// With no user type selected, nothing changes and the BRARIVEL controls keep their current
        /// state.
        /// </summary>
        private void UpdateUserTypeControls()
        {
            if (cmbUserTypes.SelectedValue != null)
            {
                // The visitor and collection user types disable the BRARIVEL number, expiry, card type
                // and occupation. This also makes those fields optional in ValidateForm.
                bool enable = !((int)cmbUserTypes.SelectedValue == CB_USERTYPE_VISITOR_SELECTION || (int)cmbUserTypes.SelectedValue == CB_USERTYPE_COLLECTION_SELECTION);

                txtBRARIVEL.IsEnabled = enable;
                dteBRARIVELEnd.IsEnabled = enable;
                cmbCardType.IsEnabled = enable;
                cmbOccupation.IsEnabled = enable;
            }
        }

        private void cmbJourneyType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateJourneyTypeControls();
        }

        /// <summary>
        /// The three CB_JOURNEY ids enable fuel type, postcode and their labels, and any other
        /// journey disables them, so CheckObject then skips fuel and postcode. With no selection
        /// the state is left as is.
        /// </summary>
        private void UpdateJourneyTypeControls()
        {
            if (cmbJourneyType.SelectedValue != null)
            {
                int jVal = (int)cmbJourneyType.SelectedValue;
                Boolean enable = jVal == CB_JOURNEY_CAR_SELECTION || jVal == CB_JOURNEY_VAN_SELECTION || jVal == CB_JOURNEY_MOTORBIKE_SELECTION;
                cmbFuelType.IsEnabled = enable;
                lblFuelType.IsEnabled = enable;
                txtPostcode.IsEnabled = enable;
                lblMileage.IsEnabled = enable;
            }
        }

        /// <summary>
        /// Runs two enrollments in a row, starting with Right_index_finger. The captured fingers
        /// are kept only when both dialogs return true, so cancelling the second discards the first
        /// as well. They reach the database only when OK is clicked.
        /// </summary>
        private void btnFP_Click(object sender, RoutedEventArgs e)
        {
            MorphoEnroller_WPF enroller1 = new MorphoEnroller_WPF();
            enroller1.Title = "Fingerprint Enrollment - First Finger";
            enroller1.FingerToEnroll = TelviVia.Utils.FingerTypes.Right_index_finger;
            if (enroller1.ShowDialog().Value)
            {
                MorphoEnroller_WPF enroller2 = new MorphoEnroller_WPF();
                enroller2.Title = "Fingerprint Enrollment - Second Finger";
                // The second finger is the first enum value plus 5, wrapped within 1 to 10, so 3
                // gives 8, 5 gives 10 and 7 gives 2. The two fingers therefore always differ.
                enroller2.FingerToEnroll = (TelviVia.Utils.FingerTypes)(((int)(enroller1.FingerToEnroll) + 4) % 10 + 1);
                if (enroller2.ShowDialog().Value)
                {
                    m_fingerprint1 = enroller1.GetFingerInfo;
                    m_fingerprint2 = enroller2.GetFingerInfo;
                    SetFingerprintImage(true);
                }
            }
        }

        /// <summary>
        /// Shows card maintenance modally; the finally closes it even when ShowDialog throws.
        /// </summary>
        private void btnCards_Click(object sender, RoutedEventArgs e)
        {
            CardMaintenance cardMaintenance = new CardMaintenance();
            try
            {
                cardMaintenance.ShowDialog();
            }
            finally
            {
                cardMaintenance.Close();
            }
        }

        /// <summary>
        /// Opens the reader dialog only when CardReaders is non-zero. A true or null dialog result
        /// copies the read BRARIVEL number into the text box, while false leaves it unchanged. The
        /// finally closes the dialog on every path.
        /// </summary>
        private void btnReadBRARIVELCard_Click(object sender, RoutedEventArgs e)
        {
            CardEnroller cardEnroller = new CardEnroller();
            try
            {
                if (cardEnroller.CardReaders != 0)
                {
                    cardEnroller.IsReadMode = true;
                    if (cardEnroller.ShowDialog() ?? true)
                    {
                        txtBRARIVEL.Text = cardEnroller.CardData.BRARIVELNumber;
                    }
                }
            }
            finally
            {
                cardEnroller.Close();
            }
                
        }

        
    }

}
