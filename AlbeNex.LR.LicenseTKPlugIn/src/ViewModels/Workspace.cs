/*
 * Shows the licensing state of the connected LR and of the hardware key, and uploads gauging
 * engine key files to the LR, all through one shared view model reached via Instance. Setting
 * Context hooks the toolkit's context-change events, and those handlers hook the connection's
 * connect and disconnect events, so each connection change re-reads the license IDs embedded on
 * the LR on the UI thread. ReadLicense fills the key status strings and feature flags,
 * ReadUniqueIds fills LRUniqueIDs from the LR's license file, and SendLicenseToLR uploads a chosen
 * file and then calls ReadUniqueIds. LRIDSummary is a text report rebuilt on each read from live
 * session values and the stored status strings, and ReadLicense and ReadUniqueIds raise its change
 * notification when they finish.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Licensing;
using AlbeNex.LR.GaugingEngine.Licensing;
using AlbeNex.LR.ToolkitUI;
using AlbeNex.LR.Controller6;
using System.Linq;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace AlbeNex.LR.LicenseTKPlugIn.ViewModels
{
    internal class Workspace : ViewModelBase
    {
        /// <summary>
        /// Backing field for the lazily created single instance. Instance creates it on first
        /// access and returns the same object afterwards, so every caller shares one set of status
        /// strings and collections.
        /// </summary>
        static private Workspace s_instance;
        public static Workspace Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new Workspace();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// One dialog instance serves every upload in SendLicenseToLR. Its filter shows only files
        /// with the .gekf extension.
        /// </summary>
        private OpenFileDialog _ofd = new OpenFileDialog() { Title = "Select Gauging Engine Key File", Filter = "Gauging Engine Key File|*.gekf" };

        /// <summary>
        /// One entry per licensed feature. The constructor fills it once, and LRIDSummary prints
        /// the entries in that same order under the hardware key section.
        /// </summary>
        private ObservableCollection<LicenseCheckViewModel> _features;
        public ObservableCollection<LicenseCheckViewModel> Features
        {
            get { return _features; }
        }

        /// <summary>
        /// Rebuilt by ReadUniqueIds, once per serial number in the license file read from the LR,
        /// and emptied again by ReadLicense.
        /// </summary>
        private ObservableCollection<LRUniqueIDViewModel> _lrs = new ObservableCollection<LRUniqueIDViewModel>();
        public ObservableCollection<LRUniqueIDViewModel> LRUniqueIDs
        {
            get { return _lrs; }
        }

        private Workspace()
        {
            // Five features are checked. ReadLicense resets each of them and then lets each update
            // its own status once the key check passes.
            _features = new ObservableCollection<LicenseCheckViewModel>();
            _features.Add(new LicenseCheckViewModel(LicFeatureId.EngScannerLR, "Scanning Engine"));
            _features.Add(new LicenseCheckViewModel(LicFeatureId.EngGaugingLR, "Gauging Engine Scan"));
            _features.Add(new LicenseCheckViewModel(LicFeatureId.EngGaugingFeaturesLR, "Gauging Engine Feature Extract"));
            _features.Add(new LicenseCheckViewModel(LicFeatureId.LRAutomationStudio, "LR Automation Studio"));
            _features.Add(new LicenseCheckViewModel(LicFeatureId.LaserRadarLR, "LR Full License"));
        }

        private IToolkitContext _context;
        public IToolkitContext Context
        {
            get { return _context; }
            // Handlers are attached through WeakEventManager by event name, so the context keeps
            // only weak references to this view model. Handlers are removed from the old context
            // before the field changes, which keeps a replaced context from still calling in.
            set
            {
                // unsubscribe event on the old context
                if (_context != null)
                {
                    WeakEventManager<IToolkitContext, EventArgs>.RemoveHandler(_context, "OnContextChanging", OnToolkitContextChanging);
                    WeakEventManager<IToolkitContext, EventArgs>.RemoveHandler(_context, "OnContextChanged", OnToolkitContextChanged);
                }

                _context = value;

                // subscribe event on the new context
                if (_context != null)
                {
                    WeakEventManager<IToolkitContext, EventArgs>.AddHandler(_context, "OnContextChanging", OnToolkitContextChanging);
                    WeakEventManager<IToolkitContext, EventArgs>.AddHandler(_context, "OnContextChanged", OnToolkitContextChanged);

                    // Raised only when a non-null context is assigned, so the summary is rebuilt
                    // against the new context's controller.
                    RaisePropertyChanged("LRIDSummary");
                }
            }
        }

        /// <summary>
        /// Runs before the context swaps its controller. The handlers must come off the old
        /// connection now, while Context.Controller still refers to it. Otherwise the old
        /// connection would keep calling in after the switch.
        /// </summary>
        private void OnToolkitContextChanging(object sender, EventArgs e)
        {
            // Unregister session events
            if (Context.Controller != null)
            {
                WeakEventManager<AlbeNex.LR.Comm.IConnection, EventArgs>.RemoveHandler(Context.Controller.Session.Connection, "OnConnect", Connection_OnConnectionStateChanged);
                WeakEventManager<AlbeNex.LR.Comm.IConnection, EventArgs>.RemoveHandler(Context.Controller.Session.Connection, "OnDisconnect", Connection_OnConnectionStateChanged);
            }
        }

        /// <summary>
        /// Attaches the same handler to the new controller's connection. It then calls the handler
        /// once directly with null arguments, so the embedded IDs are refreshed at once and not
        /// only after the next connect or disconnect.
        /// </summary>
        private void OnToolkitContextChanged(object sender, EventArgs e)
        {
            // Register session events
            if (Context.Controller != null)
            {
                WeakEventManager<AlbeNex.LR.Comm.IConnection, EventArgs>.AddHandler(Context.Controller.Session.Connection, "OnConnect", Connection_OnConnectionStateChanged);
                WeakEventManager<AlbeNex.LR.Comm.IConnection, EventArgs>.AddHandler(Context.Controller.Session.Connection, "OnDisconnect", Connection_OnConnectionStateChanged);
            }
            // Update out LRUniqueID now
            Connection_OnConnectionStateChanged(null, null);
        }

        /// <summary>
        /// Marshals ReadUniqueIds onto a UI thread because it changes LRUniqueIDs and raises
        /// property changes. When a WPF Application exists, its dispatcher is used. Otherwise the
        /// first open WinForms form is used. With neither, nothing is read. Both paths use
        /// BeginInvoke, so the read runs later and this handler returns at once.
        /// </summary>
        private void Connection_OnConnectionStateChanged(object sender, EventArgs e)
        {
            if(WpfApplicationRunning())
            {
                BeginInvokeOnWpfApplication(new System.Action(() => { ReadUniqueIds(); }));
            }
            else if(System.Windows.Forms.Application.OpenForms.Count > 0 && System.Windows.Forms.Application.OpenForms[0] != null)
            {
                System.Windows.Forms.Application.OpenForms[0].BeginInvoke((System.Action)(() => { ReadUniqueIds(); }));
            }
        }

        // Application.Current is read only in the two methods below: where WPF is missing (Mono)
        // just they fail to compile, and the WinForms form serves instead.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool WpfApplicationRunning()
        {
            // NoInlining keeps the Application.Current reference in CurrentWpfApplication. Because
            // of that, a FileNotFoundException from loading the WPF assembly is raised at this
            // call, inside the try, where it is turned into false.
            try
            {
                return CurrentWpfApplication() != null;
            }
            catch (FileNotFoundException)
            {
                return false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static object CurrentWpfApplication()
        {
            return Application.Current;
        }

        private static void BeginInvokeOnWpfApplication(System.Action action)
        {
            // Called only after WpfApplicationRunning returned true, so Application.Current is
            // non-null here.
            Application.Current.Dispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// MvvmLight's Set assigns the field and raises PropertyChanged only when the value
        /// differs, which is the pattern for every settable status property below.
        /// </summary>
        private string _maintenanceEndString = "Unknown";
        public string MaintenanceEndString
        {
            get { return _maintenanceEndString; }
            set
            {
                Set(ref _maintenanceEndString, value);
            }
        }

        /// <summary>
        /// Holds the outcome text of the last hardware key operation. ReadLicense treats an empty
        /// value as success. SendLicenseToLR also writes file-level errors here.
        /// </summary>
        private string _lastErrorKeyRead = "Key not read.";
        public string LastErrorKeyRead
        {
            get { return _lastErrorKeyRead; }
            set
            {
                Set(ref _lastErrorKeyRead, value);
            }
        }

        private bool _lastKeyOperationSuccess = false;
        public bool LastKeyOperationSuccess
        {
            get { return _lastKeyOperationSuccess; }
            set { Set(ref _lastKeyOperationSuccess, value); }
        }

        
        /// <summary>
        /// Holds the outcome text of the last read of the license embedded on the LR. ReadUniqueIds
        /// and SendLicenseToLR write it.
        /// </summary>
        private string _lastErrorEmbeddedRead = "Embedded license not read.";
        public string LastErrorEmbeddedRead
        {
            get { return _lastErrorEmbeddedRead; }
            set
            {
                Set(ref _lastErrorEmbeddedRead, value);
            }
        }

        private bool _lastEmbeddedOperationSuccess = false;
        public bool LastEmbeddedOperationSuccess
        {
            get { return _lastEmbeddedOperationSuccess; }
            set { Set(ref _lastEmbeddedOperationSuccess, value); }
        }

        /// <summary>
        /// Computed on every read from the live session. It gives "&lt;Not Connected&gt;" without a
        /// controller, session or open connection, and "&lt;Unknown&gt;" when the serial number is
        /// null or empty.
        /// </summary>
        public string LRUniqueId
        {
            get
            {
                string s = "<Not Connected>";

                if (Context.Controller != null && Context.Controller.Session != null && Context.Controller.Session.Connection.Connected)
                {
                    s = ((Session)Context.Controller.Session).LRSerialNumber;
                    if (s == null || s.Length == 0)
                        s = "<Unknown>";
                }

                return s;
            }
        }

        /// <summary>
        /// Same rules as LRUniqueId, applied to the session's host name.
        /// </summary>
        public string LRNodeName
        {
            get
            {
                string s = "<Not Connected>";

                if (Context.Controller != null && Context.Controller.Session != null && Context.Controller.Session.Connection.Connected)
                {
                    s = Context.Controller.Session.HostName;
                    if (s == null || s.Length == 0)
                        s = "<Unknown>";
                }

                return s;
            }
        }

        /// <summary>
        /// No "&lt;Unknown&gt;" fallback here. When connected, the result is whatever
        /// FirmwareVersion.ToString() returns.
        /// </summary>
        public string FirmwareVersion
        {
            get
            {
                if (Context.Controller != null && Context.Controller.Session != null && Context.Controller.Session.Connection.Connected)
                    return Context.Controller.Session.FirmwareVersion.ToString();

                return "<Not Connected>";
            }
        }

        private static DateTime s_dateOfFirstFWBuildDateInSecureTxn = new DateTime(2018, 10, 26);
        public string FirmwareBuildDate
        {
            get
            {
                if (Context.Controller != null && Context.Controller.Session != null && Context.Controller.Session.Connection.Connected)
                {
                    DateTime d = ((Session)Context.Controller.Session).FirmwareBuildDate;
                    // Build dates on or before s_dateOfFirstFWBuildDateInSecureTxn get a "<= "
                    // prefix. A date after it is shown as the plain short date.
                    return (d <= s_dateOfFirstFWBuildDateInSecureTxn ? "<= " : "") + d.ToShortDateString();
                }

                return "<Not Connected>";
            }
        }

        public string GELicenseStatus
        {
            get
            {
                if (Context.Controller != null && Context.Controller.Session != null && Context.Controller.Session.Connection.Connected)
                {
                    // A new GELicenseChecker runs a full check on every read of this property,
                    // including each rebuild of LRIDSummary.
                    return new GELicenseChecker(Context.Controller as ClrController).Check().ErrorMessage();
                }

                return "<Not Connected>";
            }
        }

        /// <summary>
        /// Rebuilt on every get. Views refresh it when LRIDSummary change notifications are raised
        /// by the Context setter, ReadLicense and ReadUniqueIds. The {0,-32} style items left-align
        /// and pad each column, so "Name" is followed by 28 spaces to fill 32 characters.
        /// </summary>
        public string LRIDSummary
        {
            get
            {
                // Create summary

                StringBuilder sb = new StringBuilder();

                // LR Info
                sb.AppendLine("Connected LR Info:");
                sb.AppendLine(" Node Name:     " + LRNodeName);
                sb.AppendLine(" Unique ID:     " + LRUniqueId);
                sb.AppendLine(" FW Version:    " + FirmwareVersion);
                sb.AppendLine(" FW Build Date: " + FirmwareBuildDate);
                sb.AppendLine(" GE License:    " + GELicenseStatus);
                sb.AppendLine();

                // License contents
                sb.AppendLine("Embedded License Contents:");
                sb.AppendLine("Read status: " +LastErrorEmbeddedRead);
                sb.AppendLine(string.Format("  {0,-32} {1,-20} {2,-20}", "Name", "Unique ID", "Maint. Exp. Date"));
                sb.AppendLine(string.Format("  {0,-32} {1,-20} {2,-20}", "----", "----------", "----------"));
                // A placeholder line is printed when no embedded IDs were read, so the section
                // never appears empty.
                if(LRUniqueIDs.Count == 0)
                    sb.AppendLine("  <None found>");
                foreach (LRUniqueIDViewModel id in LRUniqueIDs)
                {            
                    sb.AppendLine(string.Format("  {0,-32} {1,-20} {2,-20}", id.Name, id.ID, id.MaintenanceContractEndDate.ToShortDateString()));
                }
                sb.AppendLine();

                // Key contents
                sb.AppendLine("Hardware Key Info:");
                sb.AppendLine("Read status: " + LastErrorKeyRead);
                sb.AppendLine(string.Format("  {0,-32} {1}", "Feature", "Licensed"));
                sb.AppendLine(string.Format("  {0,-32} {1}", "-------", "--------"));
                foreach (LicenseCheckViewModel feature in Features)
                {
                    // Prints "True" only when IsLicensed is exactly true. Any other value prints
                    // "False".
                    sb.AppendLine(string.Format("  {0,-32} {1}", feature.Name, feature.IsLicensed == true ? "True" : "False"));
                }
                sb.AppendLine();

                return sb.ToString();
            }
        }


        private ICommand _sendLicToLRCommand;
        public ICommand SendLicToLR
        {
            get
            {
                if (_sendLicToLRCommand == null)
                {
                    // Created on first access and cached afterwards. The can-execute check needs a
                    // controller, an open connection and firmware major version 9 or higher, the
                    // same version gate ReadUniqueIds uses before reading the license file.
                    _sendLicToLRCommand = new RelayCommand(() =>
                    {
                        SendLicenseToLR();
                    },
                    () =>
                    {
                        if (Context.Controller == null)
                            return false;

                        if (!Context.Controller.Session.Connection.Connected)
                            return false;

                        if (((Session)Context.Controller.Session).FirmwareVersion.Major < 9)
                            return false;

                        return true;
                    },
                    false);
                }
                return _sendLicToLRCommand;
            }
        }

        /// <summary>
        /// Re-reads everything from the hardware key in order. First it resets the status fields,
        /// then it sets the maintenance text from the contract status, checks the licensing
        /// checksum, and runs one LicenseTarget check for the LaserRadar feature. LastErrorKeyRead
        /// is set to empty first, and any branch that writes a message marks the read as failed at
        /// the end.
        /// </summary>
        public void ReadLicense()
        {
            try
            {
                // read maintenance contract status
                MaintenanceEndString = "Unknown.";
                LastErrorKeyRead = "";
                foreach (LicenseCheckViewModel feature in Features)
                    feature.Reset();
                // This also empties the embedded LR IDs, so the summary shows "<None found>" until
                // ReadUniqueIds runs again.
                LRUniqueIDs.Clear();

                LRLicensing.MaintenanceContractStatus status = LRLicensing.CheckMaintenanceContract();

                switch (status)
                {
                    case LRLicensing.MaintenanceContractStatus.NoLicense:
                        // nothing embedded on this key
                        MaintenanceEndString = "No license found";
                        break;
                    case LRLicensing.MaintenanceContractStatus.LicenseOK:
                        // maintenance contract found and not close to expiring
                        int days = LRLicensing.GetDaysUntilMaintenanceExpires();

                        try
                        {
                            // Converts the remaining day count into a calendar date. With 30 days
                            // left, the end date is 30 days from now, shown as a long date. A day
                            // count too large for TimeSpan.FromDays throws OverflowException,
                            // which is shown as no expiration date.
                            DateTime end_date = DateTime.Now + TimeSpan.FromDays(days);
                            MaintenanceEndString = end_date.ToLongDateString();
                        }
                        catch (OverflowException)
                        {
                            MaintenanceEndString = "No expiration date";
                        }

                        break;
                    case LRLicensing.MaintenanceContractStatus.LicenseAboutToExpire:
                        // maintenance contract about to expire
                        int until_expire = LRLicensing.GetDaysUntilMaintenanceExpires();
                        DateTime expire = DateTime.Now + TimeSpan.FromDays(until_expire);
                        MaintenanceEndString = expire.ToLongDateString() + " (About to expire!)";
                        break;
                    case LRLicensing.MaintenanceContractStatus.LicenseExpired:
                        MaintenanceEndString = "Expired. Contact AlbeNex to renew.";
                        break;
                    case LRLicensing.MaintenanceContractStatus.LicenseDoesNotCoverThisSoftware:
                        // license was present but not for laser radar      
                        MaintenanceEndString = "No maintenance contract exists on this key for Laser Radar.";
                        break;
                    default:
                        MaintenanceEndString = "Unknown.";
                        // An unrecognized contract status counts as a key read failure, because
                        // the message makes LastErrorKeyRead non-empty.
                        LastErrorKeyRead = "Error reading key.";
                        break;
                }

                if (!LicenseUtility.ValidateLicensingChecksum())
                {
                    LastErrorKeyRead = "Corrupted/tampered licensing subsystem.";
                    // The early return skips the success check below, so LastKeyOperationSuccess
                    // keeps its previous value. The finally block still refreshes the summary.
                    return;
                }

                // The using block disposes the target even when Check throws, before the outer
                // catch records the error.
                using (LicenseTarget target = new LicenseTarget(LicFeatureId.LaserRadar))
                {
                    StatusCode check = target.Check();

                    switch (check)
                    {
                        case StatusCode.OK:
                        case StatusCode.OK_HWChecksumCheckFailed:
                        // These three status codes all count as readable, so each feature queries
                        // its own status. Every other code leaves the features in their reset
                        // state and records a message.
                        case StatusCode.ERR_DongleExpired_License_RL:
                            // update
                            foreach (LicenseCheckViewModel feature in Features)
                                feature.UpdateStatus();
                            break;
                        case StatusCode.ERR_AllFeaturesExpired:
                            LastErrorKeyRead = "All features are expired. Please contact AlbeNex for an update.";
                            break;
                        case StatusCode.ERR_NotLicensed:
                            LastErrorKeyRead = "This key is not a Laser Radar key";
                            break;
                        case StatusCode.ERR_NoKeyAttached:
                            LastErrorKeyRead = "No key found. Please close this dialog box, insert key, wait 10 seconds, re-open.";
                            break;
                        default:
                            LastErrorKeyRead = "Unknown error: " + check.ToString();
                            break;
                    }
                }

                // Empty means no step above reported a problem. Only then is the operation marked
                // successful, and the success text replaces the empty string.
                if (LastErrorKeyRead == null || LastErrorKeyRead.Length == 0)
                {
                    LastErrorKeyRead = "Successfully read key.";
                    LastKeyOperationSuccess = true;
                }
                else
                {
                    LastKeyOperationSuccess = false;
                }
                
            }
            catch (Exception ex)
            {
                // Errors from any step end up here. The exception message becomes the key status,
                // and the finally block still refreshes the summary.
                ExceptionHelper.Dismiss(ex);

                LastErrorKeyRead = ex.Message;
                LastKeyOperationSuccess = false;
            }
            finally
            {
                RaisePropertyChanged("LRIDSummary");
            }
        }

        /// <summary>
        /// Rebuilds LRUniqueIDs from the license file stored on the LR. Each serial number becomes
        /// one row with its node name, its MAC-string form and its maintenance end date. It returns
        /// true only when the file was read. Not connected, firmware below 9 and exceptions all
        /// return false with a message in LastErrorEmbeddedRead.
        /// </summary>
        public bool ReadUniqueIds()
        {
            bool returnValue = false;
            try
            {
                LRUniqueIDs.Clear();

                AlbeNex.LR.GaugingEngine.Licensing.HardwareSNKeyFile keyFile = new AlbeNex.LR.GaugingEngine.Licensing.HardwareSNKeyFile();

                if (Context.Controller != null && Context.Controller.Session.Connection.Connected)
                {
                    if (((Session)Context.Controller.Session).FirmwareVersion.Major >= 9)
                    {
                        keyFile.FromFile(((Session)Context.Controller.Session).LicenseFile);

                        foreach (AlbeNex.LR.GaugingEngine.Licensing.HardwareSerialNumber hsn in keyFile.SerialNumbers)
                        {
                            LRUniqueIDs.Add(new LRUniqueIDViewModel(hsn.NodeName, hsn.AsMacString(), hsn.MaintenanceEndDate));
                        }
                        LastErrorEmbeddedRead = "Successfully read.";
                        LastEmbeddedOperationSuccess = true;

                        returnValue = true;
                    }
                    else
                    {
                        LastErrorEmbeddedRead = "Firmware version < 9 does not store GE Licenses.";
                        LastEmbeddedOperationSuccess = false;
                    }
                }
                else
                {
                    LastErrorEmbeddedRead = "Cannot read license file because not connected to LR.";
                    LastEmbeddedOperationSuccess = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Error reading license file from LR");

                LastErrorEmbeddedRead = "Exception: " + ex.Message;
                LastEmbeddedOperationSuccess = false;
            }
            
            // Placed after the try/catch, so the summary refreshes on success, on each failure
            // message and after an exception.
            RaisePropertyChanged("LRIDSummary");

            return returnValue;
        }

        /// <summary>
        /// Lets the user pick a key file and checks that it parses. If no serial number in it
        /// matches the connected LR, or if the matching entry's maintenance ended before the LR's
        /// firmware build date, the user is asked whether to continue. The file is then uploaded
        /// and the embedded IDs are re-read. Cancelling the dialog does nothing.
        /// </summary>
        public void SendLicenseToLR()
        {
            try
            {
                if (_ofd.ShowDialog() == DialogResult.OK)
                {
                    byte[] contents = File.ReadAllBytes(_ofd.FileName);
                    // Files shorter than 8 bytes are rejected before parsing, and the reason is
                    // written to LastErrorKeyRead.
                    if(contents.Length < 8)
                    {
                        LastErrorKeyRead = "Invalid gauging engine key file.";
                        return;
                    }
                    try // verify it's an actual gauging engine key file and that the LR serial number is matches
                    {
                        byte[] snLR = AlbeNex.LR.GaugingEngine.Licensing.HardwareSerialNumber.MacStringToBytes(((Session)Context.Controller.Session).LRSerialNumber);
                        AlbeNex.LR.GaugingEngine.Licensing.HardwareSNKeyFile keyFile = new AlbeNex.LR.GaugingEngine.Licensing.HardwareSNKeyFile(contents);


                        // Matches on the first six bytes of each entry's serial number against the
                        // bytes parsed from the LR's serial number string. Find returns null when
                        // no entry matches.
                        AlbeNex.LR.GaugingEngine.Licensing.HardwareSerialNumber hsn = keyFile.SerialNumbers.Find(sn => sn.SerialNumber.Take(6).SequenceEqual(snLR));
                        if(hsn == null)
                        {
                            MessageBoxResult mbr = MessageBox.Show("The License File you are uploading does not contain a license for the " +
                                "LR that you are uploading it to. Do you want to continue and upload anyway?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if(mbr == MessageBoxResult.No)
                                return;
                        }
                        else if (((Session)Context.Controller.Session).FirmwareBuildDate > hsn.MaintenanceEndDate)
                        {
                            MessageBoxResult mbr = MessageBox.Show("The License File you are uploading has an expired maintenance contract" +
                                " for the LR you are uploading to. Do you want to continue?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Question);
                            if (mbr == MessageBoxResult.No)
                                return;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("The selected file was not a valid GE License File."
                            , "Error", MessageBoxButton.OK, MessageBoxImage.Error);

                        ExceptionHelper.Dismiss(ex);
                        return;
                    }

                    // SetLicenseFile reports failure through its return value, and that is
                    // recorded as an embedded read error. Only a successful upload reaches
                    // ReadUniqueIds, which is what refreshes the list and the summary.
                    if(!((Session)((ClrController)Context.Controller).Session).SetLicenseFile(contents))
                    {
                        LastErrorEmbeddedRead = "Error sending license file to Laser Radar";
                        return;
                    }
                    ReadUniqueIds();
                }
            }
            catch (Exception ex)
            {
                // Exceptions outside the validation block, such as a failed file read or upload,
                // are recorded in the key status string.
                LastErrorKeyRead = "Error writing: " + ex.Message;
            }
        }
    }
}
