using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System;
using System.Windows.Forms;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6.ViewModel
{
    /// <summary>
    /// View model for the MCM selection window
    /// </summary>
    internal partial class MCMSelectionWindowVM : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>Create the MCMSelectionWindow view model</summary>
        /// <param name="context"></param>
        public MCMSelectionWindowVM(IClrUI context)
        {
            Context = context;
            // ActiveMCM must be read before ReloadMCMs so each row's bold flag can compare against
            // its Id; the setter also walks MCMList, which is still empty here.
            ActiveMCM = GetActiveMCM();
            ReloadMCMs();
            ActivateMCMCommand = new RelayCommand<MCMHeaderDisplayVM>(param => ActivateMCM(param), param => CanActivateMCM(param));
            ClearMCMCommand = new RelayCommand(() => ClearActiveMCM(), () => IsConnected() && ActiveMCM != null);
            DeleteMCMCommand = new RelayCommand<MCMHeaderDisplayVM>(param => DeleteMCM(param), param => IsConnected() && param != null);
            // The Import button stays disabled until both paths name existing files and the new
            // name is non-empty; the validity flags are refreshed only when the path text changes.
            InsertMCMCommand = new RelayCommand<IClosable>(param => InsertMCMandCloseWindow(param), param => IsConnected() && IsOriginalFileValid && IsFinalFileValid && TextNewMCMName.Length > 0);
            UpdateTextBoxCommand = new RelayCommand<string>(param => FileSelectorDialog(param));
            ActivateViaIMUCommand = new RelayCommand(() => ActivateViaIMU(), () => IsConnected());
        }


        #region Commands

        /// <summary>Activate a selected MCM</summary>
        /// <remarks>Available to donwstream classes</remarks>
        public RelayCommand<MCMHeaderDisplayVM> ActivateMCMCommand { get; private set; }

        /// <summary>Clear the select MCM</summary>
        /// <remarks>Available to donwstream classes</remarks>
        public RelayCommand ClearMCMCommand { get; private set; }

        /// <summary>Delete a selected MCM</summary>
        /// <remarks>Available to donwstream classes</remarks>
        public RelayCommand<MCMHeaderDisplayVM> DeleteMCMCommand { get; private set; }

        /// <summary>Insert the new derived MCM</summary>
        /// <remarks>Available to donwstream classes</remarks>
        public RelayCommand<IClosable> InsertMCMCommand { get; private set; }

        /// <summary>Update one of the text boxes via a dialog</summary>
        /// <remarks>Available to donwstream classes</remarks>
        public RelayCommand<string> UpdateTextBoxCommand { get; private set; }

        /// <summary>Command to activate MCM via IMU</summary>
        public RelayCommand ActivateViaIMUCommand { get; private set; }

        #endregion


        #region Properties

        /// <summary>Get the controller active MCM</summary>
        public MCMHeader ActiveMCM
        {
            get { return _activeMCM; }
            // Setting the active set re-marks the bold row in the current list, so a change of
            // active set shows without reloading the list.
            private set { Set(() => ActiveMCM, ref _activeMCM, value); UpdateActiveMCMVM(); }
        }

        /// <summary>Get the original filename specified in the text box</summary>
        public string TextOriginal { get { return _textOriginal; } set { Set(() => TextOriginal, ref _textOriginal, value); IsOriginalFileValid = System.IO.File.Exists(_textOriginal); } }

        /// <summary>Get the final filename specified in the text box</summary>
        public string TextFinal { get { return _textFinal; } set { Set(() => TextFinal, ref _textFinal, value); IsFinalFileValid = System.IO.File.Exists(_textFinal); } }

        /// <summary>Get the new MCM name specified in the text box</summary>
        public string TextNewMCMName { get { return _textNewMCM; } set { Set(() => TextNewMCMName, ref _textNewMCM, value); } }

        /// <summary>Get whether the original parameters file exists/valid</summary>
        public bool IsOriginalFileValid { get { return _originalValid; } set { Set(() => IsOriginalFileValid, ref _originalValid, value); } }

        /// <summary>Get whether the final parameters file exists/valid</summary>
        public bool IsFinalFileValid { get { return _finalValid; } set { Set(() => IsFinalFileValid, ref _finalValid, value); } }

        /// <summary>Get whether to load the uniqiue set of MCMs only</summary>
        public bool IsSelectDistinct { get { return _selectdistinct; } set { Set(() => IsSelectDistinct, ref _selectdistinct, value); ReloadMCMs(); } }

        /// <summary>Is the controller connected to a tracker with an Apex scanner</summary>
        public bool IsApdis { get { return Context?.Controller?.Session?.ScannerType.IsG4Plus() == true; } }

#endregion


        #region Public Methods

        /// <summary>Get whether the controller is connected</summary>
        /// <returns></returns>
        public bool IsConnected()
        {
            // This assumes that Session and Connection are non-null whenever Controller is set.
            return Context.Controller != null &&
                   Context.Controller.Session.Connection.Connected;
        }

        /// <summary>Get whether the specified MCM header can be actived</summary>
        /// <param name="mcm"></param>
        /// <returns></returns>
        public bool CanActivateMCM(MCMHeaderDisplayVM mcm)
        {
            // Activating the set that is already active is refused; with no active set any
            // selected row can be activated.
            return IsConnected() && mcm != null && (ActiveMCM == null || ActiveMCM.Id != mcm.Id);
        }
        #endregion


        #region Protected Methods

        /// <summary>Update the active MCM viewmodel</summary>
        private void UpdateActiveMCMVM()
        {
            foreach (MCMHeaderDisplayVM mcmvm in MCMList)
            {
                mcmvm.IsBold = ActiveMCM != null ? ActiveMCM.Id == mcmvm.Id : false;
            }
        }
        #endregion


        #region Calculation Methods

        /// <summary>Compute the delta between two parameter files</summary>
        /// <param name="fp1">Full path #1</param>
        /// <param name="fp2">Full path #2</param>
        /// <returns>generated MCM delta</returns>
        private MCMDelta ComputeDelta(string fp1, string fp2)
        {
            // The original file is read and checked before the final one, so the error names
            // whichever file failed to load first.
            TMapper mapper1 = new TMapper();
            mapper1.ReadEmbParamFile(fp1);
            if (!mapper1.Loaded)
            {
                throw new Exception("Unable to load parameters from Original parameter file. Check that a valid file specified.");
            }
            TMapper mapper2 = new TMapper();
            mapper2.ReadEmbParamFile(fp2);
            if (!mapper2.Loaded)
            {
                throw new Exception("Unable to load parameters from Final parameters file. Check that a valid file specified.");
            }
            // Each field is final minus original. Angular terms are converted from degrees to
            // radians, while D1, X0 and Y0 are copied unscaled. For example, dA1 values of 0.5 and
            // 0.6 give A1 = 0.1 × π/180 ≈ 0.001745.
            MCMDelta delta = new MCMDelta()
            {
                A1 = (mapper2.dA1 - mapper1.dA1) * D2R,
                A2 = (mapper2.dA2 - mapper1.dA2) * D2R,
                A3 = (mapper2.dA3 - mapper1.dA3) * D2R,
                D1 = (mapper2.dD1 - mapper1.dD1),
                Ax = (mapper2.dAx - mapper1.dAx) * D2R,
                Ay = (mapper2.dAy - mapper1.dAy) * D2R,
                X0 = (mapper2.dX0 - mapper1.dX0),
                Y0 = (mapper2.dY0 - mapper1.dY0),
                Az_AzC = (mapper2.dAz_AzC - mapper1.dAz_AzC) * D2R,
                Az_AzS = (mapper2.dAz_AzS - mapper1.dAz_AzS) * D2R,
                Az_2AzC = (mapper2.dAz_2AzC - mapper1.dAz_2AzC) * D2R,
                Az_2AzS = (mapper2.dAz_2AzS - mapper1.dAz_2AzS) * D2R,
                El_ElS = (mapper2.dEl_ElS - mapper1.dEl_ElS) * D2R,
                El_ElC = (mapper2.dEl_ElC - mapper1.dEl_ElC) * D2R,
                El_2AzC = (mapper2.dEl_2AzC - mapper1.dEl_2AzC) * D2R,
                El_2AzS = (mapper2.dEl_2AzS - mapper1.dEl_2AzS) * D2R,
                C_Minus = (mapper2.dC_minus - mapper1.dC_minus) * D2R
            };
            return delta;
        }
        #endregion


        #region VM helpers


        /// <summary>Collection of MCM header view models</summary>
        public ObservableCollection<MCMHeaderDisplayVM> MCMList
        {
            get { return _mcmList; }
            private set { Set(() => MCMList, ref _mcmList, value); }
        }

        /// <summary>Selected MCM header view model (or null if none selected)</summary>
        public MCMHeaderDisplayVM SelectedMCM
        {
            get { return _selectedMCM; }
            set { Set(() => SelectedMCM, ref _selectedMCM, value); }
        }
        #endregion


        #region Private Methods

        /// <summary>Update a file scripted in the view model</summary>
        /// <param name="fileParam"></param>
        private void FileSelectorDialog(string fileParam)
        {
            // Grab old original mapper file as a param
            switch (fileParam)
            {
                case "original":
                    if (_ofdOrig.ShowDialog() == DialogResult.OK)
                    {
                        TextOriginal = _ofdOrig.FileName;
                    }
                    break;
                case "final":
                    if (_ofdFinal.ShowDialog() == DialogResult.OK)
                    {
                        TextFinal = _ofdFinal.FileName;
                    }
                    break;
                // Any command parameter other than "original" or "final" is ignored and opens no
                // dialog.
                default:
                    break;
            }
        }

        /// <summary>Reload the MCM view models using a distinct filter</summary>
        private void ReloadMCMs()
        {
            // The same collection instance is cleared and refilled rather than replaced, so the
            // ListView's binding and any sort applied to its default view remain in place.
            MCMList.Clear();
            foreach (MCMHeader h in FindAllMCMs())
            {
                bool bold = false;
                if (ActiveMCM != null)
                {
                    // Only rows whose Id equals the active set's Id are bold; with no active set,
                    // no row is bold.
                    bold = ActiveMCM.Id == h.Id;
                }
                MCMList.Add(new MCMHeaderDisplayVM(h, bold));
            }
        }
        #endregion


        #region Member Data
        private static readonly double D2R = Math.PI / 180.0;

        /// <summary>Context of the MCM selection view model</summary>
        private IClrUI Context { get; set; }

        private MCMHeader _activeMCM = null;

        private bool _originalValid = false;

        private bool _finalValid = false;

        private MCMHeaderDisplayVM _selectedMCM = null;

        private string _textOriginal = string.Empty;

        private string _textFinal = string.Empty;

        private string _textNewMCM = string.Empty;

        /// <summary>
        /// Distinct is on by default, which matches the initially checked "Show distinct" radio
        /// button.
        /// </summary>
        private bool _selectdistinct = true;

        private ObservableCollection<MCMHeaderDisplayVM> _mcmList = new ObservableCollection<MCMHeaderDisplayVM>();

        /// <summary>
        /// Each text box has its own dialog, so each one can remember its own last selection;
        /// RestoreDirectory puts the working directory back after the dialog closes.
        /// </summary>
        private OpenFileDialog _ofdOrig = new OpenFileDialog()
        {
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\AlbeNex\Laser Radar\Application\MCM\",
            Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*",
            RestoreDirectory = true,
            CheckFileExists = true
        };

        private OpenFileDialog _ofdFinal = new OpenFileDialog()
        {
            InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\AlbeNex\Laser Radar\Application\MCM\",
            Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*",
            RestoreDirectory = true,
            CheckFileExists = true
        };
        #endregion
    }
}
