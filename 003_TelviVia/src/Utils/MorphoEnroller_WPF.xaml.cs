/*
 * A WPF dialog that runs a three-capture consolidated fingerprint acquisition on a chosen scanner
 * and turns the captures into one template. The constructor hooks the device callbacks, fills the
 * finger list from the FingerTypes enum and lists the attached scanners. The scan handler runs
 * once on its own when the window is first rendered, and again on each Scan click. It resets the
 * display, calls AcquireConsolidated, encodes the three images with a Coder and grades the
 * template quality against the thresholds in the settings. While a scan runs, the device callbacks
 * update the guidance text, the per-capture images and the quality scores, using the capture index
 * from the enrolment event to pick the slot. GetFingerInfo packages the stored acquisition and
 * template results, and Save reports success through DialogResult.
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
using System.Windows.Shapes;
using TelviVia.Properties;
using System.Xml.Serialization;
using Sagem.MorphoKit;
using System.Windows.Threading;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Drawing;
using TelviVia.Utils;

namespace TelviVia.Utils
{
    /// <summary>
    /// Interaction logic for MorphoEnroller_WPF.xaml
    /// </summary>
    public partial class MorphoEnroller_WPF : System.Windows.Window
    {
        /// <summary>
        /// Sentinel for a status code that AcquisitionError does not define. The scan handler
        /// substitutes it when Enum.IsDefined fails, and GetAcquisitionErrDesc has its own case for
        /// it.
        /// </summary>
        private const AcquisitionError UnknownAcquisitionStatus = (AcquisitionError)(-65535);

        FingerTypes _fingerToEnroll = FingerTypes.Right_index_finger;
        AcquisitionDevice _device;
        IConsolidatedAcquisitionResult _consoAcquisRes;
        /// <summary>
        /// Which capture (1 to 3) is in progress, as set by device_EnrolmentEvent. The image and
        /// quality handlers use it to choose a slot, and device_QualityEvent indexes _imageQuality
        /// with it minus one, so it must stay within 1..3.
        /// </summary>
        int _captureImageIndex = 1;
        IConsolidationResult _enrollConsoResult;
        /// <summary>
        /// Set by Cancel and cleared at the start of each scan. Only device_ImageEvent checks it,
        /// so a cancel takes effect at the next image the device delivers.
        /// </summary>
        private bool _AbortEnrolment;
        /// <summary>
        /// The key is the display text (the enum name with underscores turned into spaces) and the
        /// value is the enum member. comboBox_Fingers binds straight to this dictionary.
        /// </summary>
        Dictionary<string, FingerTypes> fingerSelectionMap = new Dictionary<string, FingerTypes>();
        /// <summary>
        /// The last live quality reported for each of the three captures. GetFingerInfo copies
        /// these into FingerPrintImages.
        /// </summary>
        private byte[] _imageQuality = new byte[3];

        public MorphoEnroller_WPF()
        {
            InitializeComponent();

            // One device instance serves the window for its whole life. Its handlers are attached
            // here, before any acquisition can raise events.
            _device = new AcquisitionDevice();
            _device.FingerEvent += new FingerEventHandler(device_FingerEvent);
            _device.EnrolmentEvent += new EnrolmentEventHandler(device_EnrolmentEvent);
            _device.QualityEvent += new QualityEventHandler(device_QualityEvent);
            _device.ImageEvent += new ImageEventHandler(device_ImageEvent);
            // Starting value only; each scan overwrites it with FP_LiveQualityThreshold from the
            // settings.
            _device.LiveQualityThreshold = 10;

            foreach (FingerTypes ft in Enum.GetValues(typeof(FingerTypes)))
                fingerSelectionMap.Add(GetFingerDesc(ft), ft);

            // With Key as the display path and Value as the value path, SelectedValue is the
            // FingerTypes member itself, which is what the FingerToEnroll setter assigns.
            comboBox_Fingers.ItemsSource = fingerSelectionMap;
            comboBox_Fingers.DisplayMemberPath = "Key";
            comboBox_Fingers.SelectedValuePath = "Value";

            //Setting the selected item
            comboBox_Fingers.Text = GetFingerDesc(this.FingerToEnroll);

            // Save stays disabled until a scan yields a template at or above the minimum quality.
            button_Save.IsEnabled = false;

            // Fills the scanner list and enables or disables Scan to match; the returned count is
            // not needed here.
            GetNumberOfScanDevices();
        }

        /// <summary>
        /// Used to return a list of the connected enrollment devices.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetEnrollerList()
        {
            // A separate device instance lets this static method run without a window. It returns
            // an empty list when no device is attached.
            List<string> enumerateLst = new List<string>();
            AcquisitionDevice dev = new AcquisitionDevice();

            if (dev.GetNumberOfDevices() != 0)
            {
                // Get connected devices
                IAcquisitionDeviceInfo[] infos = dev.EnumerateDevices();
                foreach (IAcquisitionDeviceInfo info in infos)
                {
                    // Same "Properties [SerialNumber]" format as the scanner combo, so the serial
                    // number can later be cut out from between the brackets.
                    enumerateLst.Add(info.Properties + " [" + info.SerialNumber + "]");
                }
            }

            return enumerateLst;
        }

        /// <summary>
        /// Set the finger to enroll.
        /// </summary>
        public FingerTypes FingerToEnroll
        {
            get { return _fingerToEnroll; }
            // The highlighted hand image is updated first. Assigning SelectedValue raises
            // comboBox_Fingers_SelectionChanged, which sets this property again with the same
            // value; the selection is then unchanged, so the round trip stops there.
            set 
            {
                ShowEnrolmentFingerImage(value);
                _fingerToEnroll = value;
                comboBox_Fingers.SelectedValue = value;
            }
        }

        /// <summary>
        /// Property to get the captured finger print
        /// </summary>
        public FingerInfo GetFingerInfo
        {
            // Reads _consoAcquisRes and _enrollConsoResult, which are only assigned by a scan.
            // Call it only after a scan that produced both results; otherwise a
            // NullReferenceException is thrown.
            get
            {
                /// Set the captured finger data
                FingerInfo fim = new FingerInfo();
                fim.FingerIndex = FingerToEnroll;
                fim.Height = _consoAcquisRes.Height; 
                fim.Width = _consoAcquisRes.Width;
                fim.TemplateQuality = _enrollConsoResult.Quality;
                fim.TemplateBuffer = _enrollConsoResult.Template;

                FingerPrintImages fpi = new FingerPrintImages();
                // Indexes 0, 1 and 2 hold the last live quality of captures 1, 2 and 3, matching
                // ImageBuffer1 to ImageBuffer3.
                fpi.ImageQuality1 = _imageQuality[0];
                fpi.ImageBuffer1 = _consoAcquisRes.ImageBuffer1;
                fpi.ImageQuality2 = _imageQuality[1];
                fpi.ImageBuffer2 = _consoAcquisRes.ImageBuffer2;
                fpi.ImageQuality3 = _imageQuality[2];
                fpi.ImageBuffer3 = _consoAcquisRes.ImageBuffer3;
                fim.FPImages = fpi;
                return fim;
            }
        }

        /// <summary>
        /// Template image event handler
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="resolution"></param>
        void device_ImageEvent(byte[] buffer, int width, int height, int resolution)
        {
            // The raw 8-bit buffer becomes a greyscale GDI bitmap and then a WPF BitmapSource. The
            // GDI bitmap is disposed when the using block ends, and only bmSource is kept.
            System.Windows.Media.Imaging.BitmapSource bmSource;
            using (System.Drawing.Bitmap bitmap = CreateBitmap(buffer, width, height, true))
                bmSource = HelperMethods.GetBitmapSource(bitmap);
            
            // The slot follows the last enrolment event. Any index outside 1..3 simply leaves
            // every image unchanged.
            switch (_captureImageIndex)
            {
                case 1:
                    image_FP1.Source = bmSource;
                    break;
                case 2:
                    image_FP2.Source = bmSource;
                    break;
                case 3:
                    image_FP3.Source = bmSource;
                    break;
            }
            
            if (_AbortEnrolment)
            {
                _device.CancelAcquisition();
            }
        }

        /// <summary>
        /// The device reports which of the three captures it is working on. The image and quality
        /// handlers route their updates by this value.
        /// </summary>
        void device_EnrolmentEvent(int captureIndex)
        {
            _captureImageIndex = captureIndex;
        }

        /// <summary>
        /// Turns the raw status into operator guidance in Label_FingerZone. Codes with no case show
        /// the number itself, for example "No finger (status: 99)".
        /// </summary>
        void device_FingerEvent(int status)
        {
            string s;
            switch ((FingerEventStatus)status)
            {
                case FingerEventStatus.NoFingerDetected:
                    s = "No finger detected - place finger on scanner";
                    break;
                case FingerEventStatus.MoveUp:
                    s = "Move finger up";
                    break;
                case FingerEventStatus.MoveDown:
                    s = "Move finger down";
                    break;
                case FingerEventStatus.MoveLeft:
                    s = "Move finger left";
                    break;
                case FingerEventStatus.MoveRight:
                    s = "Move finger right";
                    break;
                case FingerEventStatus.PressHarder:
                    s = "Press finger harder";
                    break;
                case FingerEventStatus.Latent:
                    s = "Latent";
                    break;
                case FingerEventStatus.RemovalWaiting:
                    s = "Remove your finger (if message presists clean scanner glass)";
                    break;
                case FingerEventStatus.FingerAccepted:
                    s = "Finger accepted";
                    break;
                case FingerEventStatus.FingerDetected:
                    s = "Finger was detected";
                    break;
                case FingerEventStatus.FingerMisplaced:
                    s = "Finger is misplaced";
                    break;
                case FingerEventStatus.RemovalWaitingWipe:
                    s = "Don't remove your finger";
                    break;
                default:
                    s = "No finger (status: " + status.ToString() + ")"; 
                    break;
            }
            Label_FingerZone.Content = s;
        }

        void device_QualityEvent(byte quality)
        {
            System.Windows.Media.SolidColorBrush sb;
            // Three colour bands: below 50 is red, 50 to 84 is orange, 85 and above is green. A
            // quality of 72, for instance, gives an orange border on the current capture.
            if (quality < 50)
                sb = System.Windows.Media.Brushes.Red;
            else if (quality < 85)
                sb = System.Windows.Media.Brushes.Orange;
            else
                sb = System.Windows.Media.Brushes.Green;

            switch (_captureImageIndex)
            {
                case 1:
                    textBox_FP1Quality.Text = quality.ToString();
                    border_FP1.BorderBrush = sb;
                    break;
                case 2:
                    textBox_FP2Quality.Text = quality.ToString();
                    border_FP2.BorderBrush = sb;
                    break;
                case 3:
                    textBox_FP3Quality.Text = quality.ToString();
                    border_FP3.BorderBrush = sb;
                    break;
            }

            // Stores the value for GetFingerInfo, then caps the progress bar at its Maximum. With
            // a Maximum of 100, a quality of 120 shows as 100.
            _imageQuality[_captureImageIndex - 1] = quality;
            progressBar_ScanQuality.Value = quality < progressBar_ScanQuality.Maximum ? quality: progressBar_ScanQuality.Maximum;
        }

        private string GetFingerDesc(FingerTypes fingertype)
        {
            // Converts, for example, Right_index_finger into "Right index finger". GetFingerValue
            // reverses this step.
            return fingertype.ToString().Replace("_", " ");
        }

        private List<string> GetFingerNames()
        {
            List<string> lst = new List<string>();
            foreach (FingerTypes ft in Enum.GetValues(typeof(FingerTypes)))
            {
                lst.Add(GetFingerDesc(ft));
            }

            return lst;
        }

        private FingerTypes GetFingerValue(string enumDesc)
        {
            FingerTypes fingerId;
            // The TryParse result is ignored, so text that does not parse returns
            // default(FingerTypes) without any error.
            Enum.TryParse<FingerTypes>(enumDesc.Replace(" ", "_"), out fingerId);
            return fingerId;
        }
        /// <summary>
        /// Maps an acquisition status to the message shown in Label_FingerZone. The scan handler
        /// passes the sentinel here for any status that the enum does not define.
        /// </summary>
        private string GetAcquisitionErrDesc(AcquisitionError err)
        {
            string desc;
            switch (err)
            {
                case AcquisitionError.MSOSERVICEPROVIDERUSBSERVER_IS_NOT_RUNNING:
                    desc = "The SAGEM MorphoSmart Service Provider Usb Server is stopped or not installed";
                    break;
                case AcquisitionError.TOO_MOIST:
                    desc = "The finger is too moist or the scanner is wet";
                    break;
                case AcquisitionError.FINGER_FAKE:
                    desc = "Fake Finger Detected!! Authorities notified !!";
                    break;
                case AcquisitionError.USBENROLLER_NOT_CONNECTED:
                    desc = "The specified Usb enroller device is not plugged";
                    break;
                case AcquisitionError.HANDLALREADYDESTROYED:
                    desc = "The class has been destroyed, re-start PC and try again";
                    break;
                case AcquisitionError.INVALIDCOMPRESSIONALGORITHM:
                    desc = "The Compression is not valid, hmmm please retry again";
                    break;
                case AcquisitionError.COMMUNICATION_CALLBACK_ERROR:
                    desc = "The communication callback functions returns error between -10000 and -10499";
                    break;
                case AcquisitionError.SERIALPORTNOTOPEN:
                    desc = "Serial COM port has not been opened";
                    break;
                case AcquisitionError.INVALIDFILEFORMAT:
                    desc = "Invalid PK format";
                    break;
                case AcquisitionError.COMMANDABORTED:
                    desc = "Command has been aborted, I can't take it anymore";
                    break;
                case AcquisitionError.INCOMPATIBLEFORMAT:
                    desc = "Templates with differents formats are mixed";
                    break;
                case AcquisitionError.ASSERTIONFAILED:
                    desc = "Class has been corrupted, hmmm what does that mean?";
                    break;
                case AcquisitionError.ENROLLER_TIMEOUT:
                    desc = "Enroller timeout, no response obtained within defined time. Please try again.";
                    break;
                case AcquisitionError.NOT_IMPLEMENTED:
                    desc = "Command not yet implemented in this release. Why not?";
                    break;
                case AcquisitionError.BADTEMPLATE:
                    desc = "The template is not valid";
                    break;
                case AcquisitionError.UNKNOWNERROR:
                    desc = "MSO device returned an unknown status error";
                    break;
                case AcquisitionError.FINGERS_DONT_MATCH:
                    desc = "Three fingers do not match on consolidated acquisition, please try again";
                    break;
                case AcquisitionError.NOTENOUGHMEMORY:
                    desc = "Not enough memory (in the MSO device)";
                    break;
                case AcquisitionError.NOTENOUGHMEMORYHOST:
                    desc = "Not enough memory (in the PC), wow how much memory have you got";
                    break;
                case AcquisitionError.INVALIDPARAMETER:
                    desc = "Invalid parameter detected";
                    break;
                case AcquisitionError.COMMUNICATIONCLOSE:
                    desc = "Error while closing communication port";
                    break;
                case AcquisitionError.COMMUNICATIONFAILURE:
                    desc = "Can not connect to the biometrics device";
                    break;
                case AcquisitionError.COMMUNICATIONPROTOCOL:
                    desc = "Communication protocole error, oh dear";
                    break;
                case AcquisitionError.WINDOWSERROR:
                    desc = "Biometrics device performed an internal error, restart PC and try again";
                    break;
                case AcquisitionError.RESULTOK:
                    desc = "Acquisition Successful";
                    break;
                case AcquisitionError.ACCEPTED_QUALITY:
                    desc = "Acquisition with insufficient quality has been accepted by the operator";
                    break;
                case AcquisitionError.INSUFFICIENT_QUALITY:
                    desc = "Enrollment failed because quality was insufficient (and operator could not accept)";
                    break;
                case UnknownAcquisitionStatus:
                    desc = "Unknow acquisition status";
                    break;
                default:
                    // The enum is concatenated through ToString, so a value without a case shows
                    // its member name, or its number if it has no name.
                    desc = "Unknow error [" + err + "] - no description";
                    break;
            }
            return desc;
        }

        /// <summary>
        /// This method change the highlighting on the fingers image. This shows which finger is selected.
        /// </summary>
        /// <param name="ft"></param>
        private void ShowEnrolmentFingerImage(FingerTypes ft)
        {
            // Stays null for a finger value with no case below. Any exception thrown while
            // converting the image is shown in a message box instead of being propagated.
            Bitmap fingerHandImg = null;

            switch (ft)
            {
                case FingerTypes.Right_thumb:
                    fingerHandImg = TelviVia.Properties.Resources.Right_Hand_Image___01_Thumb_Hightlighted;
                    break;
                case FingerTypes.Right_index_finger:
                    fingerHandImg = TelviVia.Properties.Resources.Right_Hand_Image___02_Index_Hightlighted;
                    break;
                case FingerTypes.Right_middle_finger:
                    fingerHandImg = TelviVia.Properties.Resources.Right_Hand_Image___03_Middle_Hightlighted;
                    break;
                case FingerTypes.Right_ring_finger:
                    fingerHandImg = TelviVia.Properties.Resources.Right_Hand_Image___04_Ring_Finger_Hightlighted;
                    break;
                case FingerTypes.Right_little_finger:
                    fingerHandImg = TelviVia.Properties.Resources.Right_Hand_Image___05_Little_Finger_Hightlighted;
                    break;
                case FingerTypes.Left_thumb:
                    fingerHandImg = TelviVia.Properties.Resources.Left_Hand_Image___06_Thumb_Highlighted;
                    break;
                case FingerTypes.Left_index_finger:
                    fingerHandImg = TelviVia.Properties.Resources.Left_Hand_Image___07_Index_Finger_Highlighted;
                    break;
                case FingerTypes.Left_middle_finger:
                    fingerHandImg = TelviVia.Properties.Resources.Left_Hand_Image___08_Middle_Finger_Highlighted;
                    break;
                case FingerTypes.Left_ring_finger:
                    fingerHandImg = TelviVia.Properties.Resources.Left_Hand_Image___09_Ring_Finger_Highlighted;
                    break;
                case FingerTypes.Left_little_finger:
                    fingerHandImg = TelviVia.Properties.Resources.Left_Hand_Image___10_Little_Finger_Highlighted;
                    break;
                default:
                    break;
            }        

            try
            {       //Add highlighted finger to image
                image_SelectedFinger.Source = HelperMethods.GetBitmapSource(fingerHandImg);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception - " + ex.Message);
            }
        }

        private int GetNumberOfScanDevices()
        {
            // Rebuilds the scanner list from scratch on every call, so Refresh drops scanners that
            // have been unplugged.
            int numOfDeviceAttached = _device.GetNumberOfDevices();

            comboBox_FPScanners.Items.Clear();
            comboBox_FPScanners.Text = "";

            if (numOfDeviceAttached == 0)
            {
                button_Scan.IsEnabled = false;
                MessageBox.Show("No fingerprint enrollment devices were found", "Enumeration result", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else 
            {
                IAcquisitionDeviceInfo[] infos = _device.EnumerateDevices();
                foreach(IAcquisitionDeviceInfo info in infos)
                {
                    comboBox_FPScanners.Items.Add(info.Properties + " [" + info.SerialNumber + "]");
                }

                // Selecting the first scanner ensures that Scan, now enabled, has a device string
                // to use.
                comboBox_FPScanners.SelectedIndex = 0;              
                button_Scan.IsEnabled = true;
            }
            return numOfDeviceAttached;
        }

        /// <summary>
        /// Builds an 8bpp indexed image from the pixel bytes. buffer must hold at least
        /// width*height bytes. The bytes go into Scan0 as one block, so rows line up only when the
        /// locked stride equals width, which means width must be a multiple of 4 because GDI+ pads
        /// each row to 4 bytes. For example, width 256 and height 400 copy 102400 bytes.
        /// </summary>
        private System.Drawing.Bitmap CreateBitmap(byte[] buffer, int width, int height, bool IsGreyScale=false)
        {
            Bitmap image = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            BitmapData bitmapData = image.LockBits(new System.Drawing.Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            Marshal.Copy(buffer, 0, bitmapData.Scan0, width * height);
            image.UnlockBits(bitmapData);

            // The default palette of an 8bpp indexed bitmap is not a grey ramp. Entry i is set to
            // (i,i,i), so pixel byte 0 shows black and 255 shows white.
            if (IsGreyScale)
            {
                ColorPalette colorPalette = image.Palette;
                for (int i = 0; i < 256; ++i)
                {
                    colorPalette.Entries[i] = System.Drawing.Color.FromArgb(i, i, i);
                }
                image.Palette = colorPalette;
            }
            return image;
        }

        private void button_Scan_Click(object sender, RoutedEventArgs e)
        {
            // Null when no scanner is selected, as after an enumeration that found none. In that
            // case the handler does nothing at all.
            string deviceToUse = comboBox_FPScanners.SelectedItem as string;
            int FP_CompositeQualityThreshold = Properties.Settings.Default.FP_CompositeQualityThreshold;
            int FP_AverageCompositeQualityThreshold = Properties.Settings.Default.FP_AverageCompositeQualityThreshold;

            if (deviceToUse != null)
            {
                try
                {
                    // Splitting on both brackets turns "Dev [A1]" into {"Dev ", "A1", ""}, so
                    // element 1 is the serial number that AcquireConsolidated is given.
                    deviceToUse = deviceToUse.Split(new char[] {'[',']' })[1];
                    button_Save.IsEnabled = false;
                    button_Scan.IsEnabled = false;
                    // Cleared so that a Cancel from an earlier run does not abort this
                    // acquisition.
                    _AbortEnrolment = false;
                    ShowEnrolmentFingerImage(this.FingerToEnroll);

                    // Every capture border returns to black, and the consolidated border returns
                    // to thin, so results from the previous scan are not mistaken for the new one.
                    Thickness t = new Thickness(5);
                    border_FP1.BorderBrush = System.Windows.Media.Brushes.Black;
                    border_FP1.BorderThickness = t;
                    border_FP2.BorderBrush = System.Windows.Media.Brushes.Black;
                    border_FP2.BorderThickness = t;
                    border_FP3.BorderBrush = System.Windows.Media.Brushes.Black;
                    border_FP3.BorderThickness = t;
                    border_Consolidated.BorderBrush = System.Windows.Media.Brushes.Black;
                    border_Consolidated.BorderThickness = new Thickness(1);

                    //Clear existing images
                    BitmapSource bmp = HelperMethods.GetBitmapSource(Properties.Resources.logo);
                    image_FP1.Source = bmp;
                    image_FP2.Source = bmp;
                    image_FP3.Source = bmp;
                    
                    _device.TimeOut = 20;
                    // The threshold from the settings replaces the constructor's value of 10 on
                    // every scan.
                    _device.LiveQualityThreshold = Properties.Settings.Default.FP_LiveQualityThreshold; 
                    _consoAcquisRes = _device.AcquireConsolidated(deviceToUse);

                    // Casting an undefined status would give a value that matches no case, so the
                    // sentinel is used instead and receives its own description.
                    AcquisitionError err = UnknownAcquisitionStatus;
                    if (Enum.IsDefined(typeof(AcquisitionError), _consoAcquisRes.Status))
                        err = (AcquisitionError)_consoAcquisRes.Status;

                    Label_FingerZone.Content = GetAcquisitionErrDesc(err);
            
                    if (err == AcquisitionError.RESULTOK)
                    {
                        // On success, the selected-finger slot is replaced by the first captured
                        // image.
                        image_SelectedFinger.Source = HelperMethods.GetBitmapSource(CreateBitmap(_consoAcquisRes.ImageBuffer1, _consoAcquisRes.Width, _consoAcquisRes.Height, true));                                               

                        /// Create template from images
                        Sagem.MorphoKit.Coder coder = new Coder();
                        coder.CoderAlgorithm = CoderAlgorithm.MorphoFastCoder;
                        coder.TemplateFormat = TemplateFormat.MorphoMinex2;

                        // Encodes the three captures into a single template. The finger is passed
                        // as the byte value of the enum.
                        _enrollConsoResult = coder.EnrollConsolidated(_consoAcquisRes.ImageBuffer1, _consoAcquisRes.ImageBuffer2, _consoAcquisRes.ImageBuffer3, _consoAcquisRes.Width, _consoAcquisRes.Height, (byte)_fingerToEnroll);
                        
                        if (_enrollConsoResult.Success)
                        {
                            // Shown as "Quality:Index" from the consolidation result.
                            textBox_TemplateQuality.Text = _enrollConsoResult.Quality.ToString() + ":" + _enrollConsoResult.Index.ToString();

                            System.Windows.Media.SolidColorBrush sb;

                            // Three outcomes. Below the composite threshold, Save stays disabled.
                            // Between the two thresholds, a warning is appended to the existing
                            // status text and Save is enabled. At or above the average threshold,
                            // Save is enabled with a green border. With settings of 40 and 60, a
                            // quality of 50 takes the middle path.
                            if (_enrollConsoResult.Quality < FP_CompositeQualityThreshold)
                            {
                                sb = System.Windows.Media.Brushes.Red;
                                Label_FingerZone.Foreground = sb;
                                Label_FingerZone.Content = "Fingerprint quality below minimum acceptance level (" + FP_CompositeQualityThreshold + "), please rescan";
                            }
                            else if (_enrollConsoResult.Quality < FP_AverageCompositeQualityThreshold)
                            {
                                Label_FingerZone.Content += ", but quality below average (" + FP_AverageCompositeQualityThreshold + ") - recommend rescan";
                                sb = System.Windows.Media.Brushes.Orange;
                                // In the middle band the border is orange while the label text
                                // turns red.
                                Label_FingerZone.Foreground = System.Windows.Media.Brushes.Red;
                                button_Save.IsEnabled = true;
                            }
                            else
                            {
                                sb = System.Windows.Media.Brushes.Green;
                                button_Save.IsEnabled = true;
                            }

                            border_Consolidated.BorderBrush = sb;
                            border_Consolidated.BorderThickness = new Thickness(5);
                        }
                        else 
                        {
                            MessageBox.Show("Fingerprint consolidation failed, please scan again.");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the device or the coder are reported here rather than
                    // leaving the window. The finally block re-enables Scan in every case, but
                    // Save keeps whatever state the scan gave it.
                    MessageBox.Show("button_Scan_Click Error: " + ex.Message, "Error");
                }
                finally
                {
                    button_Scan.IsEnabled = true;
                }
            }
        }

        private void button_Save_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult = true tells the ShowDialog caller that a template was accepted, and
            // the caller then reads GetFingerInfo. Setting DialogResult is only allowed on a
            // window opened with ShowDialog.
            DialogResult = true;
            this.Close();
        }

        private void button_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Sets the flag that device_ImageEvent checks, then reports failure through
            // DialogResult, which closes a window opened with ShowDialog.
            _AbortEnrolment = true;
            DialogResult = false;
        }

        private void button_Refresh_Click(object sender, RoutedEventArgs e)
        {
            GetNumberOfScanDevices();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void comboBox_Fingers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is unboxed as a KeyValuePair because the ItemsSource is the dictionary.
            // Its Value becomes the finger to enroll.
            this.FingerToEnroll = ((KeyValuePair<string, FingerTypes>)comboBox_Fingers.SelectedItem).Value;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Raises Click in code, so a scan starts as soon as the window first renders. If no
            // scanner is listed, the handler returns without scanning.
            button_Scan.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}
