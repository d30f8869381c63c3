/*
 * Builds and keeps the simulated scanner's configuration groups. Each group is a CfgGeneric filled
 * with hard-coded defaults, tied to a ConfigType and a file name, and stored in _cfgList in the
 * order the constructor adds them. The constructor settles the scanner type from saved netserver
 * settings and the G3/G4 generation, derives the firmware version from that type, builds every
 * default group against the version, and then overlays saved values with LoadFromFile. Saved
 * settings sit where SystemSettingsHandler points: either a cabinet file, unpacked through extract
 * callbacks, or a folder of loose .cfg and .tgt files. SetConfigObj merges incoming values into a
 * stored group, GetConfigObj hands a group out, and CommitConfigObj merges and then writes that
 * one group back to the same place. Reads and writes of individual groups are reported through
 * OnReadWrite as Reading or Writing, followed by Idle on success or Error on an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlbeNex.LR.CabinetLib;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using FileTransfer = AlbeNex.LR.FileTransfer;

namespace Simulator6
{
    using global::Simulator;

    /// <summary>
    /// Holds one ConfigObject per configuration type, and all lookups go through _cfgList. A type
    /// the constructor did not add is unknown to SetConfigObj, which returns false, and to
    /// ConfigTypeFromFilename, which returns Unknown. GetConfigObj answers such a type with a newly
    /// built CfgGeneric.
    /// </summary>
    internal class ConfigurationManager
    {
        #region Properties

        /// <summary>
        /// Threshold version used with &gt;= in LoadNetServer and LoadGaugingEngine; groups built
        /// for a version at or above it get extra keys. Example: a _ver of Mec 10.4.3 passes,
        /// because the comparison is inclusive. How versions of another scanner type order against
        /// it is decided by FirmwareVersion's operators.
        /// </summary>
        internal FirmwareVersion IdcVersion { get; } = new FirmwareVersion(ScannerType.Mec, 10, 4, 3);

        /// <summary>
        /// A list of configuration types
        /// </summary>
        public List<AlbeNex.LR.Comm.ConfigId> ConfigIds
        {
            // Builds a new list on every read. Adding to or removing from the returned list
            // therefore leaves _cfgList unchanged, and callers see the IDs in the order the
            // constructor added the groups.
            get
            {
                var ids = new List<AlbeNex.LR.Comm.ConfigId>();

                // IDs can share their group string while differing in type. For example DspParms,
                // Scanner and DdcParms all carry "dsp", and most target types carry "target", so
                // the ConfigType is what tells records apart.
                for (int i = 0; i < _cfgList.Count; i++)
                    ids.Add(_cfgList[i].ID);

                return ids;
            }
        }

        /// <summary>
        /// Scanner type
        /// </summary>
        public ScannerType ScannerType
        {
            // Returns the type settled in the constructor: the saved netserver value when one was
            // read, otherwise the type of the version passed in, replaced by Mc or Mec when it
            // does not belong to the active G3 or G4 generation. Only LoadScannerType and its
            // cabinet callback write _scannerType, and both run only from the constructor, so the
            // value stays fixed afterwards.
            get { return _scannerType; }
        }
        #endregion

        #region Fields

        /// <summary>
        /// Assigned once in the constructor, after the scanner type is final, and passed to every
        /// CfgGeneric this class creates afterwards, including groups parsed from files. The
        /// default loaders branch on this version to decide which keys a group has.
        /// </summary>
        FirmwareVersion _ver;

        /// <summary>
        /// A list of configuration records
        /// </summary>
        List<ConfigObject> _cfgList = new List<ConfigObject>();

        /// <summary>
        /// Location of cabinet file
        /// </summary>
        String _fileLocation = String.Empty;

        /// <summary>
        /// Cabinet object related to commit
        /// </summary>
        CabOut _cabOut = null;

        /// <summary>
        /// Scanner Type
        /// </summary>
        ScannerType _scannerType = ScannerType.Mec;

        /// <summary>
        /// Commit type
        /// </summary>
        ConfigType _commitType = ConfigType.Unknown;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when reading or writing data to / from file
        /// </summary>
        public event EventHandler<CfgMgrReadWriteEventArgs> OnReadWrite;

        #endregion

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public ConfigurationManager(FirmwareVersion ver)
        {
            // The simulated type, unless saved settings name another
            _scannerType = ver.ScannerType;
            // Load Scanner Type
            LoadScannerType();

            //
            // Correct scanner type for the selected generation
            //
            if(SystemSettingsHandler.IsG3)
            {
                // Under G3 only Mc and McEnhanced are kept. Any other value becomes Mc, including
                // a number cast from netserver settings that matches no ScannerType member.
                // Example: a saved Mec on a G3 setup is replaced by Mc.
                if(_scannerType != ScannerType.Mc && _scannerType != ScannerType.McEnhanced)
                {
                    _scannerType = ScannerType.Mc;
                }
            }
            else if(SystemSettingsHandler.IsG4)
            {
                // The G4 counterpart: only Mec and MecEnhanced are kept, and every other value
                // becomes Mec. When neither generation flag is set, the type is left as loaded.
                if(_scannerType != ScannerType.Mec && _scannerType != ScannerType.MecEnhanced)
                {
                    _scannerType = ScannerType.Mec;
                }
            }

            // Initialize Version
            if (ver.ScannerType != _scannerType)
                _ver = new FirmwareVersion(_scannerType, ver.Major, ver.Minor, ver.Revision, ver.ReleaseType);
            else
                _ver = ver;

            // Load DSP parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.DspParms, "dsp"),
                                          LoadDspParms(),
                                          "dspparms.cfg"));

            // Every Load method called in this list builds its CfgGeneric with _ver, so _ver has
            // to be settled above before the list is filled. When the corrected type differs from
            // ver's, _ver keeps ver's major, minor, revision and release type under the new type.
            // Example: ver Mec 10.4.3 with the type corrected to Mc gives Mc 10.4.3.
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Scanner, "dsp"),
                                          LoadScannerParms(),
                                          "scanner.cfg"));

            // DdcParms here and WaveformDdcParms below both use the file name ddc-96.cfg.
            // ConfigTypeFromFilename returns the first record whose name matches, so a ddc-96.cfg
            // read from a folder or a cabinet always resolves to DdcParms, which sits earlier in
            // the list.
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.DdcParms, "dsp"),
                                          LoadDdcParms(),
                                          "ddc-96.cfg"));

            // Load compensation parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Compensation, "compensation"),
                                          LoadCompensation(),
                                          "compensation.cfg"));

            // Load waveform parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Waveform, "waveform"),
                                          LoadWaveform(),
                                          "waveform.cfg"));

            // This record is reached by its type through SetConfigObj, GetConfigObj or
            // CommitConfigObj, never by file name. A folder commit of it writes to the same
            // ddc-96.cfg that DdcParms owns and replaces that file's whole text.
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.WaveformDdcParms, "waveform"),
                                          LoadWaveformDdcParms(),
                                          "ddc-96.cfg"));

            // Load linearization parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Linearization, "waveform"),
                                          LoadLinearization(),
                                          "lin.cfg"));

            // The camera groups depend on the derived version, not on the generation flag. A
            // version that FirmwareSupportChecker counts as G4 gets the camera_usb group only; any
            // other version gets camera and cameracal. All later groups are added unconditionally.
            // LoadFromFile has to run after the last Add, because SetConfigObj only updates groups
            // already in the list.
            if (FirmwareSupportChecker.IsG4(_ver))
            {
                // Load camera usb calibration
                _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.CameraUsbCal, "camera_usb"),
                                              LoadCameraUsbCal(),
                                              "camera_usb.cfg"));
            }
            else
            {
                // Load camera parameters
                _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Camera, "camera"),
                                              LoadCamera(),
                                              "camera.cfg"));

                // Load camera calibration
                _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.CameraCal, "camera"),
                                              LoadCameraCal(),
                                              "cameracal.cfg"));
            }

            // Load environment parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Environment, "environment"),
                                          LoadEnvironment(),
                                          "environment.cfg"));

            // Load netserver parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.NetServer, "netserver"),
                                          LoadNetServer(),
                                          "netserver.cfg"));

            // Load elevation home
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.CAL_ELEVATION_HOME, "elevation_home"),
                                          LoadElevationHome(),
                                          "elevation_home.cfg"));

            // Load red laser parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.RedLaser, "redlaser"),
                                          LoadRedLaser(),
                                          "redlaser.cfg"));

            // Load DSP helper parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.DspHelper, "dsphelper"),
                                          LoadDspHelper(),
                                          "dsphelper.cfg"));

            // Load gauging engine parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.GaugingEngine, "gauging_engine"),
                                          LoadGaugingEngine(),
                                          "gauging_engine.cfg"));

            // Load target task parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Target, "target"),
                                          LoadTargetTask(),
                                          "target.cfg"));

            // Load surface target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Surface, "target"),
                                          LoadSurfaceTarget(),
                                          "surface.tgt"));

            // Load surface feed forward target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.SurfaceFF, "target"),
                                          LoadSurfaceFFTarget(),
                                          "surfaceff.tgt"));

            // Load tooling ball target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.ToolingBall, "target"),
                                          LoadToolingBallTarget(),
                                          "toolingball.tgt"));

            // Load feed forward tooling ball target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.ToolingBallFF, "target"),
                                          LoadToolingBallFFTarget(),
                                          "toolingballff.tgt"));

            // Load retroreflector target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Retroreflector, "target"),
                                          LoadRetroreflectorTarget(),
                                          "retroreflector.tgt"));

            // Load metrology target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Metrology, "target"),
                                          LoadMetrologyTarget(),
                                          "metrology.tgt"));

            // Load pseudovision target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.PseudoVision, "target"),
                                          LoadPseudovisionTarget(),
                                          "pseudovision.tgt"));

            // Load trihedral target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Trihedral, "target"),
                                          LoadTrihedralTarget(),
                                          "trihedral.tgt"));

            // Load mirror target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Mirror, "target"),
                                          LoadMirrorTarget(),
                                          "mirror.tgt"));

            // Load reflarm target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.RefArm, "target"),
                                          LoadRefArmTarget(),
                                          "referencearm.tgt"));

            // Load other lo target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.OtherLO, "target"),
                                          LoadOtherLOTarget(),
                                          "otherlo.tgt"));

            // Load surface patch target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.SurfacePatch, "target"),
                                          LoadSurfacePatchTarget(),
                                          "surfacepatch.tgt"));

            // Load SVI target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.SVI, "target"),
                                          LoadSVITarget(),
                                          "svi.tgt"));

            // Load Edge target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Edge, "target"),
                                          LoadEdgeTarget(),
                                          "edge.tgt"));

            // Load Hole target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Hole, "target"),
                                          LoadHoleTarget(),
                                          "hole.tgt"));

            // Load Surface enhanced target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.QSF, "target"),
                                          LoadSurfaceEnhancedTarget(),
                                          "qsf.tgt"));

            // Load stare target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Stare, "target"),
                                          LoadStareTarget(),
                                          "stare.tgt"));

            // Load spiral target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Spiral, "target"),
                                          LoadSpiralTarget(),
                                          "spiral.tgt"));

            // Load spiral scan target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.SpiralScan, "target"),
                                          LoadSpiralScanTarget(),
                                          "spiralscan.tgt"));

            // Load section cut parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.SectionCut, "target"),
                                          LoadSectionCutTarget(),
                                          "sectioncut.tgt"));

            // Load edge search target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.EdgeSearch, "target"),
                                          LoadEdgeSearchTarget(),
                                          "edgesearch.tgt"));

            // Load wscan target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.WScan, "target"),
                                          LoadWScanTarget(),
                                          "wscan.tgt"));

            // Load tape target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Tape, "target"),
                                          LoadTapeTarget(),
                                          "tape.tgt"));

            // Load track target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Track, "target"),
                                          LoadTrackTarget(),
                                          "track.tgt"));

            // Load scan lines target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.Lines, "target"),
                                          LoadScanLinesTarget(),
                                          "scanlines.tgt"));

            // Load fast metrology target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.FastMetrology, "target"),
                                          LoadFastMetrologyTarget(),
                                          "fastmetrology.tgt"));

            // Load pvi target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.PVI, "target"),
                                          LoadPlaneVectorIntersectionTarget(),
                                          "pvi.tgt"));

            // Load spherefit target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.SphereFit, "target"),
                                          LoadSphereFitTarget(),
                                          "spherefit.tgt"));

            // Load toolingball_defocus target parameters
            _cfgList.Add(new ConfigObject(new AlbeNex.LR.Comm.ConfigId(ConfigType.ToolingBallDefocus, "target"),
                                          LoadToolingBallDefocusTarget(),
                                          "toolingball_defocus.tgt"));

            // Load configuration file
            LoadFromFile();
        }

        /// <summary>
        /// Committing Configuration Group to file
        /// </summary>
        public Boolean CommitConfigObj(ConfigType type, CfgGeneric cfg)
        {
            // Merges first. CommitToFile runs only when a group of that type exists, and it writes
            // the merged stored group rather than cfg. Keys that exist only in cfg therefore reach
            // the file only if the merge fell back to replacing the whole group.
            Boolean ret = SetConfigObj(type, cfg);

            if (ret)
                CommitToFile(type);

            // True means the type was found and merged. It says nothing about the file write,
            // because CommitToFile reports failures only through OnReadWrite.
            return ret;
        }

        /// <summary>
        /// Setting Configuration Group
        /// </summary>
        public Boolean SetConfigObj(ConfigType type, CfgGeneric cfg)
        {
            // Linear search by ConfigType. The first match ends the method, so the false at the
            // end means the constructor added no group of that type.
            for (int i = 0; i < _cfgList.Count; i++)
            {
                if (_cfgList[i].ID.Id == type)
                {
                    // Update only those entries that the simulator knows about
                    try
                    {
                        // The stored group's own entry names drive the copy. Each item is a
                        // section/key pair, read as entries[j][0] and entries[j][1], so keys that
                        // appear only in cfg are not carried over.
                        var entries = _cfgList[i].CfgObj.GetEntryNames();

                        for (int j = 0; j < entries.Length; j++)
                        {
                            // An incoming value equal to String.Empty keeps the default. Quoted
                            // empty values such as the compensation Date are two quote characters,
                            // not String.Empty, so they are copied. Example: the stored
                            // Position/Az is "0.000000"; an incoming "1.2" replaces it, and an
                            // empty incoming value leaves it.
                            if (cfg[entries[j][0], entries[j][1]] != String.Empty)
                                _cfgList[i].CfgObj[entries[j][0], entries[j][1]] = cfg[entries[j][0], entries[j][1]];
                        }
                    }
                    catch
                    {
                        // If reading the entry names or any indexer access throws, the whole
                        // stored group is replaced by cfg. From then on the group holds exactly
                        // what cfg held, whether or not that includes the defaults.
                        _cfgList[i].CfgObj = cfg;
                    }

                    // Returns true after either branch, so a caller cannot tell a key-by-key merge
                    // from a full replacement.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Retrieving configuration group
        /// </summary>
        public CfgGeneric GetConfigObj(ConfigType type)
        {
            // The fallback is built before the search and returned only when no stored group has
            // the type. An unknown type therefore yields a new CfgGeneric for that type and _ver
            // rather than null.
            CfgGeneric cfg = new CfgGeneric(type, _ver);

            for (int i = 0; i < _cfgList.Count; i++)
            {
                // A match returns the CfgObj held by the list record itself, and the first record
                // with the type wins.
                if (_cfgList[i].ID.Id == type)
                    return _cfgList[i].CfgObj;
            }

            return cfg;
        }

        /// <summary>
        /// Load initialization data from file
        /// </summary>
        public void LoadFromFile()
        {
            // Settings are loaded again on every call, so the location is whatever
            // SystemSettingsHandler returns now. An empty or null location, or a path that is
            // neither an existing file nor an existing directory, returns without raising any
            // event.
            SystemSettings settings = SystemSettingsHandler.LoadSystemSettings();

            // If no file location is found
            if (String.IsNullOrEmpty(settings.SettingsLocation))
                return;

            // If no file exists in either location
            if (!File.Exists(settings.SettingsLocation)
                && !Directory.Exists(settings.SettingsLocation))
                return;

            // If location is a file (cabinet file)
            if (File.Exists(settings.SettingsLocation))
            {
                // An existing file is treated as a cabinet. Open comes before the handlers and
                // Extract. CabExtractOpen gives each cfg or tgt entry a temporary file, and
                // CabExtractCloseRetrieve parses that file into the matching group and deletes it.
                CabIn cabIn = new CabIn();
                cabIn.Open(settings.SettingsLocation);
                cabIn.ExtractOpen += new FileTransfer.ExtractOpenHandler(CabExtractOpen);
                cabIn.ExtractClose += new FileTransfer.ExtractCloseHandler(CabExtractCloseRetrieve);
                cabIn.Extract();
                // Removal uses new delegate instances. C# matches a delegate by its target and
                // method, so these lines detach the same handlers attached above.
                cabIn.ExtractOpen -= new FileTransfer.ExtractOpenHandler(CabExtractOpen);
                cabIn.ExtractClose -= new FileTransfer.ExtractCloseHandler(CabExtractCloseRetrieve);
                cabIn.Close();
                return;
            }

            // If its a directory, use loose files.
            string[] filesCfg = Directory.GetFiles(settings.SettingsLocation, "*.cfg", SearchOption.TopDirectoryOnly);
            // A directory is read as loose files, top level only: every *.cfg name first, then
            // every *.tgt name, with subfolders ignored. Directory.GetFiles returns an empty array
            // when nothing matches, so an empty folder leads to an empty loop.
            string[] filesTgt = Directory.GetFiles(settings.SettingsLocation, "*.tgt", SearchOption.TopDirectoryOnly);

            List<string> files = new List<string>();
            if(filesCfg != null)
            {
                files.AddRange(filesCfg);
            }

            if(filesTgt != null)
            {
                files.AddRange(filesTgt);
            }

            // One try covers the whole loop. An exception on any file stops the remaining files
            // and fires Error, while groups merged before it keep their new values. Idle fires
            // only when every file was processed.
            try
            {
                FireReading();

                foreach (string file in files)
                {
                    using (StreamReader reader = new StreamReader(file))
                    {
                        string data = reader.ReadToEnd();
                        // The bare file name is mapped through _cfgList. A name no group owns,
                        // such as an unrelated .cfg, gives Unknown; that file is read but ignored.
                        // The match is case-sensitive, so DSPPARMS.CFG does not map to
                        // dspparms.cfg.
                        ConfigType type = ConfigTypeFromFilename(Path.GetFileName(file));

                        if (type != ConfigType.Unknown)
                        {
                            // The parsed group is built for the current _ver. When FromString
                            // returns false the file is skipped quietly, without Error, and the
                            // defaults stay.
                            CfgGeneric cfg = new CfgGeneric(type, _ver);

                            if (cfg.FromString(data))
                                SetConfigObj(type, cfg);
                        }
                    }
                }

                FireIdle();
            }
            catch
            {
                FireError();
            }
        }

        /// <summary>
        /// Load scanner type to scanner type field
        /// </summary>
        private void LoadScannerType()
        {
            // Uses the same location rules as LoadFromFile, but takes only the scanner type from
            // the saved netserver settings. It runs in the constructor, and its result decides
            // which scanner type _ver is built with.
            SystemSettings settings = SystemSettingsHandler.LoadSystemSettings();

            // If no file location is found
            if (String.IsNullOrEmpty(settings.SettingsLocation))
                return;

            // If no file exists in either location
            if (!File.Exists(settings.SettingsLocation)
                && !Directory.Exists(settings.SettingsLocation))
                return;

            // If location is a file (cabinet file)
            if (File.Exists(settings.SettingsLocation))
            {
                // Cabinet case: every cfg or tgt entry is extracted to a temporary file.
                // CabExtractCloseNetServer acts only on the entry that maps to NetServer, and it
                // deletes every temporary file it receives.
                CabIn cabIn = new CabIn();
                cabIn.Open(settings.SettingsLocation);
                cabIn.ExtractOpen += new FileTransfer.ExtractOpenHandler(CabExtractOpen);
                cabIn.ExtractClose += new FileTransfer.ExtractCloseHandler(CabExtractCloseNetServer);
                cabIn.Extract();
                cabIn.ExtractOpen -= new FileTransfer.ExtractOpenHandler(CabExtractOpen);
                cabIn.ExtractClose -= new FileTransfer.ExtractCloseHandler(CabExtractCloseNetServer);
                cabIn.Close();
                return;
            }

            // Otherwise, use loose files
            // Limit search to net server configuration
            string[] filesCfg = new string[1];
            // Loose-file case: only top-level *.cfg names are listed, since the netserver group is
            // a .cfg file. The one-element array created above is replaced by this result.
            filesCfg = Directory.GetFiles(settings.SettingsLocation, "*.cfg", SearchOption.TopDirectoryOnly);

            List<string> files = new List<string>();
            if(filesCfg != null)
            {
                files.AddRange(filesCfg);
            }

            foreach (string file in files)
            {
                // Only a file whose name maps to NetServer is opened; every other file is passed
                // over without events.
                if (ConfigTypeFromFilename(Path.GetFileName(file)) == ConfigType.NetServer)
                {
                    // Each matching file gets its own try, so a failure fires Error and the loop
                    // continues. Only netserver.cfg maps to NetServer, so at most one file gets
                    // this far.
                    try
                    {
                        FireReading();

                        using (StreamReader reader = new StreamReader(file))
                        {
                            string data = reader.ReadToEnd();
                            CfgGeneric cfg = new CfgGeneric(ConfigType.NetServer, _ver);

                            if (cfg.FromString(data))
                            {
                                // The saved Host Information/Type text is parsed as an integer and
                                // cast to ScannerType. Int32.Parse throws on empty or non-numeric
                                // text; that lands in the catch and keeps the previous type. The
                                // cast accepts any integer, even one no member has, and the
                                // constructor's generation check then replaces values outside the
                                // allowed pair.
                                _scannerType = (ScannerType)Int32.Parse(cfg["Host Information", "Type"]);
                            }
                        }

                        FireIdle();
                    }
                    catch
                    {
                        FireError();
                    }
                }
            }
        }

        /// <summary>
        /// Commit configuration to file
        /// </summary>
        private void CommitToFile(ConfigType type)
        {
            // Writes one group back to the saved location, using the same location rules as
            // LoadFromFile. A cabinet is rebuilt entry by entry into a temporary cabinet, which
            // then overwrites the settings file. In a folder, the group's file is overwritten, or
            // it is created when the settings type is Folder.
            SystemSettings settings = SystemSettingsHandler.LoadSystemSettings();

            // If no file location is found
            if (String.IsNullOrEmpty(settings.SettingsLocation))
                return;

            // If no file exists in either location
            if (!File.Exists(settings.SettingsLocation)
                && !Directory.Exists(settings.SettingsLocation))
                return;

            // If location is a file (cabinet file)
            if (File.Exists(settings.SettingsLocation))
            {
                // The input cabinet is read while _cabOut writes a new one to a temporary file.
                // _cabOut is a field because CabExtractCloseCommit, which runs during Extract,
                // adds each entry to it.
                CabIn cabIn = new CabIn();
                cabIn.Open(settings.SettingsLocation);
                _cabOut = new CabOut();
                String tempFile;
                tempFile = Path.GetTempFileName();
                _cabOut.Open(tempFile);
                // CabExtractOpenCommit gives every entry a temporary file, not only cfg and tgt
                // entries, so entries that are not configuration files are carried into the new
                // cabinet as well.
                cabIn.ExtractOpen += new FileTransfer.ExtractOpenHandler(CabExtractOpenCommit);
                cabIn.ExtractClose += new FileTransfer.ExtractCloseHandler(CabExtractCloseCommit);
                // _commitType must be set before Extract, because CabExtractCloseCommit compares
                // each entry's type with it to decide which entry to rewrite.
                _commitType = type;
                cabIn.Extract();
                cabIn.ExtractOpen -= new FileTransfer.ExtractOpenHandler(CabExtractOpenCommit);
                cabIn.ExtractClose -= new FileTransfer.ExtractCloseHandler(CabExtractCloseCommit);
                cabIn.Close();
                // Both cabinets are closed before the copy. The temporary cabinet then overwrites
                // the settings file (the overwrite flag is true) and is deleted. Only entries
                // already in the cabinet are written, so a group with no entry there gets no entry
                // from this commit.
                _cabOut.Close();
                System.IO.File.Copy(tempFile, settings.SettingsLocation, true);
                System.IO.File.Delete(tempFile);
                return;
            }

            // If its a directory, use loose files.
            string[] filesCfg = Directory.GetFiles(settings.SettingsLocation, "*.cfg", SearchOption.TopDirectoryOnly);
            // Folder case: the same top-level *.cfg then *.tgt listing as LoadFromFile.
            string[] filesTgt = Directory.GetFiles(settings.SettingsLocation, "*.tgt", SearchOption.TopDirectoryOnly);

            List<string> files = new List<string>();
            if (filesCfg != null)
            {
                files.AddRange(filesCfg);
            }

            if (filesTgt != null)
            {
                files.AddRange(filesTgt);
            }

            // Finds the list index of the committed type. CommitConfigObj calls this method only
            // after SetConfigObj found the type, so on that path the loop stops at a real group.
            int listId = 0;

            for (; listId < _cfgList.Count; listId++)
                if (_cfgList[listId].ID.Id == type)
                    break;

            // fl records whether an existing file already had the group's name; it decides below
            // whether a new file is created.
            Boolean fl = false;

            for (int i = 0; i < files.Count; i++)
            {
                // Exact, case-sensitive comparison of the bare file name with the group's
                // FileName.
                if (Path.GetFileName(files[i]) == _cfgList[listId].FileName)
                {
                    fl = true;
                    try
                    {
                        FireReading();

                        // A StreamWriter opened on a path truncates an existing file, so the file
                        // is replaced by the group's full ToString text rather than merged with
                        // what was there.
                        using (StreamWriter writer = new StreamWriter(files[i]))
                        {
                            writer.Write(_cfgList[listId].CfgObj.ToString());
                        }

                        FireIdle();
                    }
                    catch
                    {
                        FireError();
                    }
                }
            }

            // The settings type of the active generation decides whether a new file may be
            // created: G4's by default, or G3's when IsG3 is set. Only Folder allows it, and only
            // when no existing file matched above.
            SystemSettingsType settingsType = settings.G4SettingsType;
            if (SystemSettingsHandler.IsG3) settingsType = settings.G3SettingsType;
            if (settingsType == SystemSettingsType.Folder && !fl)
            {
                try
                {
                    FireReading();

                    // The new file goes directly into the settings folder under the group's
                    // FileName, for example scanner.cfg for ConfigType.Scanner.
                    using (StreamWriter writer = new StreamWriter(Path.Combine(settings.SettingsLocation, _cfgList[listId].FileName)))
                    {
                        writer.Write(_cfgList[listId].CfgObj.ToString());
                    }

                    FireIdle();
                }
                catch
                {
                    FireError();
                }
            }
        }

        /// <summary>
        /// Opening cabinet file on extraction
        /// </summary>
        void CabExtractOpen(object sender, FileTransfer.ExtractOpenHandlerEventArgs args)
        {
            // Store names are matched by case-sensitive substring, so any name containing cfg or
            // tgt anywhere gets a temporary file; for other entries args.FileName is left as it
            // came. GetTempFileName creates an empty file with a unique name, and the close
            // handlers delete it after use.
            if (args.StoreName.Contains("cfg") || args.StoreName.Contains("tgt"))
            {
                // create a temp file
                args.FileName = System.IO.Path.GetTempFileName();
            }
        }

        /// <summary>
        /// Used only while committing to a cabinet. Every entry, whatever its name, is extracted to
        /// a new temporary file so that CabExtractCloseCommit can add it to the new cabinet.
        /// </summary>
        void CabExtractOpenCommit(object sender, FileTransfer.ExtractOpenHandlerEventArgs args)
        {
            args.FileName = System.IO.Path.GetTempFileName();
        }

        /// <summary>
        /// Runs after each entry is extracted during LoadFromFile. It reads the temporary file,
        /// maps the entry's bare name to a type, parses the text with FromString and merges it with
        /// SetConfigObj. Entries whose names no group owns are read and dropped.
        /// </summary>
        void CabExtractCloseRetrieve(object sender, FileTransfer.ExtractCloseHandlerEventArgs args)
        {
            try
            {
                FireReading();

                using (StreamReader reader = new StreamReader(args.FileName))
                {
                    string data = reader.ReadToEnd();
                    // Path.GetFileName strips any folder part of the stored name, so an entry
                    // stored under a subfolder still maps by its bare name.
                    ConfigType type = ConfigTypeFromFilename(Path.GetFileName(args.StoreName));

                    if (type != ConfigType.Unknown)
                    {
                        CfgGeneric cfg = new CfgGeneric(type, _ver);

                        if (cfg.FromString(data))
                            SetConfigObj(type, cfg);
                    }
                }

                FireIdle();
            }
            catch
            {
                FireError();
            }
            finally
            {
                // The finally deletes the temporary file whether parsing succeeded, returned false
                // or threw, so no extracted copy outlives its callback.
                if (File.Exists(args.FileName))
                    File.Delete(args.FileName);
            }
        }

        /// <summary>
        /// Scanner-type counterpart of CabExtractCloseRetrieve. Only the NetServer entry is parsed,
        /// and only its Host Information/Type value is used, to set _scannerType. Other entries are
        /// read, ignored and deleted.
        /// </summary>
        void CabExtractCloseNetServer(object sender, FileTransfer.ExtractCloseHandlerEventArgs args)
        {
            try
            {
                FireReading();

                using (StreamReader reader = new StreamReader(args.FileName))
                {
                    string data = reader.ReadToEnd();
                    ConfigType type = ConfigTypeFromFilename(Path.GetFileName(args.StoreName));

                    if (type == ConfigType.NetServer)
                    {
                        CfgGeneric cfg = new CfgGeneric(type, _ver);

                        if (cfg.FromString(data))
                        {
                            // Same parse and cast as the loose-file path: a non-numeric value
                            // throws into the catch and keeps the earlier type, any integer casts,
                            // and the constructor narrows the result afterwards.
                            _scannerType = (ScannerType)Int32.Parse(cfg["Host Information", "Type"]);
                        }
                    }
                }

                FireIdle();
            }

            catch
            {
                FireError();
            }
            finally
            {
                if (File.Exists(args.FileName))
                    File.Delete(args.FileName);
            }
        }

        /// <summary>
        /// Called for each entry during a cabinet commit. It fires Writing and rewrites the
        /// temporary file only for the entry whose type equals _commitType. It then adds the
        /// temporary file to _cabOut under the entry's own store name, so every other entry is
        /// copied through as extracted.
        /// </summary>
        void CabExtractCloseCommit(object sender, FileTransfer.ExtractCloseHandlerEventArgs args)
        {
            try
            {
                FireWriting();

                ConfigType type = ConfigTypeFromFilename(Path.GetFileName(args.StoreName));

                if (type == _commitType)
                {
                    // Looks up the stored group for the committed type; its ToString text replaces
                    // the extracted content.
                    for (int i = 0; i < _cfgList.Count; i++)
                    {
                        if (_cfgList[i].ID.Id == type)
                        {
                            using (StreamWriter writer = new StreamWriter(args.FileName))
                            {
                                writer.Write(_cfgList[i].CfgObj.ToString());
                                // break leaves the for loop, and the using block still disposes
                                // the writer on the way out, so the text is flushed before AddFile
                                // is called.
                                break;
                            }
                        }
                    }
                }

                // If anything above throws, AddFile is skipped and the catch fires Error, so that
                // entry does not reach _cabOut.
                _cabOut.AddFile(args.FileName, args.StoreName);

                FireIdle();
            }
            catch
            {
                FireError();
            }

            finally
            {
                // Deletes the temporary file when the callback ends, whether or not AddFile ran.
                if (File.Exists(args.FileName))
                    File.Delete(args.FileName);
            }
        }

        /// <summary>
        /// Obtain configuration type from file name
        /// </summary>
        private ConfigType ConfigTypeFromFilename(String fileName)
        {
            // Returns the type of the first group whose FileName equals the name exactly and
            // case-sensitively, or ConfigType.Unknown if none does. Only groups already in
            // _cfgList can match. Examples: "scanner.cfg" gives Scanner, and "ddc-96.cfg" gives
            // DdcParms because it comes before WaveformDdcParms.
            for (int i = 0; i < _cfgList.Count; i++)
            {
                if (_cfgList[i].FileName == fileName)
                    return _cfgList[i].ID.Id;
            }

            return ConfigType.Unknown;
        }

        /// <summary>
        /// Fires Reading event
        /// </summary>
        private void FireReading()
        {
            // Raises OnReadWrite with this manager as sender and state Reading; with no
            // subscribers nothing happens. The four Fire methods differ only in the state they
            // pass.
            if (OnReadWrite != null)
                OnReadWrite(this, new CfgMgrReadWriteEventArgs(CfgMgrState.Reading));
        }

        /// <summary>
        /// Fires Writing event
        /// </summary>
        private void FireWriting()
        {
            // Raised only from CabExtractCloseCommit, once for each extracted entry.
            if (OnReadWrite != null)
                OnReadWrite(this, new CfgMgrReadWriteEventArgs(CfgMgrState.Writing));
        }

        /// <summary>
        /// Fires Error event
        /// </summary>
        private void FireError()
        {
            // Raised from the catch blocks around file access. No Idle follows an Error, so a
            // listener that tracks state stays at Error until the next read or write starts.
            if (OnReadWrite != null)
                OnReadWrite(this, new CfgMgrReadWriteEventArgs(CfgMgrState.Error));
        }

        /// <summary>
        /// Fires Idle event
        /// </summary>
        private void FireIdle()
        {
            // Raised after a read or write completes without an exception.
            if (OnReadWrite != null)
                OnReadWrite(this, new CfgMgrReadWriteEventArgs(CfgMgrState.Idle));
        }

        // Load Dsp parameters
        private CfgGeneric LoadDspParms()
        {
            // Default DspParms group, with the same keys for every version. Values are stored as
            // text in the file's own syntax: numbers as written, lists comma-separated, hex as 0x
            // literals, and names wrapped in quote characters that become part of the value.
            CfgGeneric cfg = new CfgGeneric(ConfigType.DspParms, _ver);

            cfg["", "CfgName"] = "\"DspParms\"";
            cfg["DSP Settings", "Hardware"] = "true";
            cfg["DSP Settings", "Decimation"] = "132";
            cfg["DSP Settings", "Samples_per_sweep"] = "268";
            cfg["DSP Settings", "A_D_sources"] = "1, 1, 0";
            cfg["DSP Settings", "Mixing_frequencies"] = "4.787339, 4.787339, 8.000000";
            cfg["DSP Settings", "Sweeps_per_peak"] = "16";
            cfg["DSP Settings", "Phase_starts"] = "0, 168";
            cfg["DSP Settings", "Phase_lengths"] = "100, 100";
            cfg["DSP Settings", "VLO_mode"] = "0x00014421";
            cfg["DSP Settings", "Window_Type"] = "0";
            cfg["DSP Settings", "FFT_size"] = "1024";
            cfg["DSP Settings", "Debug"] = "0x00000040";
            cfg["DSP Settings", "QualityIsMeanPower"] = "false";
            cfg["DSP Settings", "OpParms"] = "0x00000000";
            // Triggers, like the other list entries here, is a single text value holding
            // comma-separated numbers. The group stores it as written; nothing in this class
            // parses it.
            cfg["DSP Settings", "Triggers"] = "27504, 19992, 2496, 19992";
            cfg["G3 Load Files", "DDC_FPGA_File"] = "\"DDC_FPGA_Ver17.rbf\"";
            cfg["G3 Load Files", "Waveform_FPGA_File"] = "\"waveform_B205.rbf\"";
            cfg["G3 Load Files", "DSP_Hex_File"] = "\"G3RangeDSP_N50.hex\"";
            cfg["G3 Load Files", "Waveform_1"] = "\"G3Waveform1.txt\"";
            cfg["G3 Load Files", "Waveform_2"] = "\"G3Waveform2.txt\"";
            cfg["G3 Settings", "Num_DSP_RUNNING"] = "1";
            cfg["G3 Settings", "Do_DSP_Test"] = "true";
            cfg["G3 Settings", "Master_Slave"] = "3";
            // Up_Start 10 and Dn_Start 40006 repeat the values of SweepUpStart and SweepDnStart in
            // the Linearization group's G3Linearization section.
            cfg["G3 Settings", "Sweep_Cycles"] = "79992";
            cfg["G3 Settings", "Up_Start"] = "10";
            cfg["G3 Settings", "Dn_Start"] = "40006";
            cfg["G3 Settings", "PowerSpecScale"] = "15.000000";
            cfg["Debug", "GenFiles"] = "false";
            cfg["Debug", "WriteUpSweepToExtMem"] = "true";
            cfg["Debug", "WriteDnSweepToExtMem"] = "false";
            cfg["Debug", "WritePriToExtMem"] = "true";
            cfg["Debug", "WriteSecToExtMem"] = "false";
            cfg["Debug", "WriteRefToExtMem"] = "false";
            cfg["Debug", "WriteExtMemSeconds"] = "12.500000";
            cfg["Debug", "PercentFftBinsToDisplay"] = "100";
            cfg["Debug", "WriteRefArmTS"] = "false";
            cfg["Debug", "AutoFocus"] = "false";
            cfg["Debug", "TimeScannerCmds"] = "0, 0, 0, 0, 0, 0, 0";
            cfg["Debug", "InhibitLensAfDelay"] = "10";
            // Many of the non-target loaders end with the same LoggerLevel 2. The target loaders
            // built on LoadBasicTargetSettings set no Logger section.
            cfg["Logger", "LoggerLevel"] = "2";

            return cfg;
        }

        // Load Scanner parameters
        private CfgGeneric LoadScannerParms()
        {
            // Default Scanner group, and the most version-dependent loader. Checks on
            // cfg.FirmwareVersion decide which keys exist, not only their values. For Mec 10.4.3:
            // major 10 gives the angle and linear encoder keys, minor 4 adds the focus slopes,
            // major at least 7 adds the PID sections and homing flags, and the major-6 block is
            // skipped.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Scanner, _ver);

            cfg["", "CfgName"] = "\"ScannerParms\"";
            cfg["Position", "AzHome"] = "0.000000";
            cfg["Position", "ElHome"] = "-1.570796";
            cfg["Position", "Velocity"] = "1.570796";
            cfg["Position", "Az"] = "0.000000";
            cfg["Position", "El"] = "0.000000";
            cfg["Position", "AngleTol"] = "1.745e-5";
            cfg["Position", "TimeTol"] = "0.010000";
            cfg["Position", "MaxAz"] = "3.228859";
            cfg["Position", "MaxEl"] = "6.283185";

            // Only major 10 uses separate angle and linear encoder keys. Every other major,
            // including 11 or above, gets the single EncoderType key instead.
            if (cfg.FirmwareVersion.Major == 10)
            {
                cfg["Position", "AngEncoderType"] = "2";
                cfg["Position", "LinEncoderType"] = "1";
                cfg["Position", "LinSpeedFactor"] = "0.5";
            }
            else
            {
                cfg["Position", "EncoderType"] = "1";
            }

            cfg["Position", "MCEType"] = "1";
            cfg["Position", "MaxJumpAttempts"] = "0";
            cfg["Position", "JumpFactor"] = "50.0";
            cfg["Position", "JumpCheckFactor"] = "10.0";
            cfg["Position", "JumpSize"] = "1.745329e-02";
            cfg["Focus", "MaxFocus"] = "8.000000";
            cfg["Focus", "MinFocus"] = "2.000000";
            cfg["Focus", "MaxStage"] = "6250";
            cfg["Focus", "MinStage"] = "0";
            cfg["Focus", "Current"] = "2000";
            cfg["Focus", "IrFocusConst1"] = "-5100.000000";
            cfg["Focus", "IrFocusConst2"] = "0.150000";
            cfg["Focus", "IrFocusConst3"] = "5850.000000";
            cfg["Focus", "RedFocusConst1"] = "-4750.000000";
            cfg["Focus", "RedFocusConst2"] = "0.120000";
            cfg["Focus", "RedFocusConst3"] = "6150.000000";
            
            // The focus-constant slopes need major exactly 10 and minor above 0. A 10.0.x version
            // does not get them, and neither does any major other than 10.
            if (cfg.FirmwareVersion.Major == 10 && cfg.FirmwareVersion.Minor > 0)
            {
                cfg["Focus", "EnableFocusConstantSlopes"] = "true";
                cfg["Focus", "IrFocusConstSlope1"] = "0.0";
                cfg["Focus", "IrFocusConstSlope2"] = "0.0";
                cfg["Focus", "IrFocusConstSlope3"] = "75.0";
                cfg["Focus", "RedFocusConstSlope1"] = "0.0";
                cfg["Focus", "RedFocusConstSlope2"] = "0.0";
                cfg["Focus", "RedFocusConstSlope3"] = "0.0";
                cfg["Focus", "FocusConstantCalTemp"] = "26.0";
            }

            // The Az control list is written for every version, while the El and Focus lists below
            // are written only for major 6.
            cfg["Control_Parameters_AZ", "Az0"] = "300";
            cfg["Control_Parameters_AZ", "Az1"] = "20";
            cfg["Control_Parameters_AZ", "Az2"] = "4500";
            cfg["Control_Parameters_AZ", "Az3"] = "50";
            cfg["Control_Parameters_AZ", "Az4"] = "0";
            cfg["Control_Parameters_AZ", "Az5"] = "32767";
            cfg["Control_Parameters_AZ", "Az6"] = "0";
            cfg["Control_Parameters_AZ", "Az7"] = "32767";
            cfg["Control_Parameters_AZ", "Az8"] = "-7";
            cfg["Control_Parameters_AZ", "Az9"] = "0";

            #region Deal with mc/vc controls

            // Major 6 alone gets the El and Focus control lists. Majors 7 and up get the PID
            // sections instead, and the remaining majors get neither, keeping only the Az list
            // above.
            if (cfg.FirmwareVersion.Major == 6)
            {
                cfg["Control_Parameters_EL", "El0"] = "75";
                cfg["Control_Parameters_EL", "El1"] = "8";
                cfg["Control_Parameters_EL", "El2"] = "250";
                cfg["Control_Parameters_EL", "El3"] = "0";
                cfg["Control_Parameters_EL", "El4"] = "0";
                cfg["Control_Parameters_EL", "El5"] = "32767";
                cfg["Control_Parameters_EL", "El6"] = "0";
                cfg["Control_Parameters_EL", "El7"] = "32767";
                cfg["Control_Parameters_EL", "El8"] = "-7";
                cfg["Control_Parameters_EL", "El9"] = "0";
                cfg["Control_Parameters_Focus", "Focus0"] = "4000";
                cfg["Control_Parameters_Focus", "Focus1"] = "100";
                cfg["Control_Parameters_Focus", "Focus2"] = "15000";
                cfg["Control_Parameters_Focus", "Focus3"] = "0";
                cfg["Control_Parameters_Focus", "Focus4"] = "0";
                cfg["Control_Parameters_Focus", "Focus5"] = "32767";
                cfg["Control_Parameters_Focus", "Focus6"] = "0";
                cfg["Control_Parameters_Focus", "Focus7"] = "32767";
                cfg["Control_Parameters_Focus", "Focus8"] = "-4";
                cfg["Control_Parameters_Focus", "Focus9"] = "0";
            }
            #endregion

            #region Deal with PID controls for g4

            // PID sections for the az, el and focus axes. Each axis section gets the same 43 keys;
            // Notch1 and Notch3 are disabled and the other notches enabled. The section names are
            // spelled _AZ, _El and _Focus, and stored keys keep that exact case.
            if (cfg.FirmwareVersion.Major >= 7)
            {
                //
                // Az axis
                //
                cfg["Control_Parameters_PID_AZ", "PID_Filter_Enable"] = "true";
                cfg["Control_Parameters_PID_AZ", "P"] = "102";
                cfg["Control_Parameters_PID_AZ", "I"] = "103";
                cfg["Control_Parameters_PID_AZ", "D"] = "139";
                cfg["Control_Parameters_PID_AZ", "Lead_Filter_Enable"] = "true";
                cfg["Control_Parameters_PID_AZ", "Lead_Zero"] = "105";
                cfg["Control_Parameters_PID_AZ", "Lead_Pole"] = "106";
                cfg["Control_Parameters_PID_AZ", "LowPass_Filter_Enable"] = "true";
                cfg["Control_Parameters_PID_AZ", "Cut_OFF_Freq"] = "108";
                cfg["Control_Parameters_PID_AZ", "Notch0_Enable"] = "true";
                cfg["Control_Parameters_PID_AZ", "Notch0_LowFreq"] = "110";
                cfg["Control_Parameters_PID_AZ", "Notch0_HighFreq"] = "111";
                cfg["Control_Parameters_PID_AZ", "Notch0_LowDepth"] = "112";
                cfg["Control_Parameters_PID_AZ", "Notch0_HighDepth"] = "113";
                cfg["Control_Parameters_PID_AZ", "Notch1_Enable"] = "false";
                cfg["Control_Parameters_PID_AZ", "Notch1_LowFreq"] = "115";
                cfg["Control_Parameters_PID_AZ", "Notch1_HighFreq"] = "116";
                cfg["Control_Parameters_PID_AZ", "Notch1_LowDepth"] = "117";
                cfg["Control_Parameters_PID_AZ", "Notch1_HighDepth"] = "118";
                cfg["Control_Parameters_PID_AZ", "Notch2_Enable"] = "true";
                cfg["Control_Parameters_PID_AZ", "Notch2_LowFreq"] = "120";
                cfg["Control_Parameters_PID_AZ", "Notch2_HighFreq"] = "121";
                cfg["Control_Parameters_PID_AZ", "Notch2_LowDepth"] = "122";
                cfg["Control_Parameters_PID_AZ", "Notch2_HighDepth"] = "123";
                cfg["Control_Parameters_PID_AZ", "Notch3_Enable"] = "false";
                cfg["Control_Parameters_PID_AZ", "Notch3_LowFreq"] = "125";
                cfg["Control_Parameters_PID_AZ", "Notch3_HighFreq"] = "126";
                cfg["Control_Parameters_PID_AZ", "Notch3_LowDepth"] = "127";
                cfg["Control_Parameters_PID_AZ", "Notch3_HighDepth"] = "128";
                cfg["Control_Parameters_PID_AZ", "Notch4_Enable"] = "true";
                cfg["Control_Parameters_PID_AZ", "Notch4_LowFreq"] = "130";
                cfg["Control_Parameters_PID_AZ", "Notch4_HighFreq"] = "131";
                cfg["Control_Parameters_PID_AZ", "Notch4_LowDepth"] = "132";
                cfg["Control_Parameters_PID_AZ", "Notch4_HighDepth"] = "133";
                cfg["Control_Parameters_PID_AZ", "FeedFwd_Enabled"] = "true";
                cfg["Control_Parameters_PID_AZ", "FeedFwd_Gravity"] = "135";
                cfg["Control_Parameters_PID_AZ", "FeedFwd_Friction"] = "136";
                cfg["Control_Parameters_PID_AZ", "FeedFwd_Velocity"] = "137";
                cfg["Control_Parameters_PID_AZ", "FeedFwd_Acc"] = "138";
                cfg["Control_Parameters_PID_AZ", "FeedBck_Option"] = "136";
                cfg["Control_Parameters_PID_AZ", "Error_Limit"] = "137";
                cfg["Control_Parameters_PID_AZ", "Drive_Limit"] = "138";
                cfg["Control_Parameters_PID_AZ", "InternalHomeOffset"] = "0";

                //
                // EL axis
                //
                cfg["Control_Parameters_PID_El", "PID_Filter_Enable"] = "true";
                cfg["Control_Parameters_PID_El", "P"] = "202";
                cfg["Control_Parameters_PID_El", "I"] = "203";
                cfg["Control_Parameters_PID_El", "D"] = "239";
                cfg["Control_Parameters_PID_El", "Lead_Filter_Enable"] = "true";
                cfg["Control_Parameters_PID_El", "Lead_Zero"] = "205";
                cfg["Control_Parameters_PID_El", "Lead_Pole"] = "206";
                cfg["Control_Parameters_PID_El", "LowPass_Filter_Enable"] = "true";
                cfg["Control_Parameters_PID_El", "Cut_OFF_Freq"] = "208";
                cfg["Control_Parameters_PID_El", "Notch0_Enable"] = "true";
                cfg["Control_Parameters_PID_El", "Notch0_LowFreq"] = "210";
                cfg["Control_Parameters_PID_El", "Notch0_HighFreq"] = "211";
                cfg["Control_Parameters_PID_El", "Notch0_LowDepth"] = "212";
                cfg["Control_Parameters_PID_El", "Notch0_HighDepth"] = "213";
                cfg["Control_Parameters_PID_El", "Notch1_Enable"] = "false";
                cfg["Control_Parameters_PID_El", "Notch1_LowFreq"] = "215";
                cfg["Control_Parameters_PID_El", "Notch1_HighFreq"] = "216";
                cfg["Control_Parameters_PID_El", "Notch1_LowDepth"] = "217";
                cfg["Control_Parameters_PID_El", "Notch1_HighDepth"] = "218";
                cfg["Control_Parameters_PID_El", "Notch2_Enable"] = "true";
                cfg["Control_Parameters_PID_El", "Notch2_LowFreq"] = "220";
                cfg["Control_Parameters_PID_El", "Notch2_HighFreq"] = "221";
                cfg["Control_Parameters_PID_El", "Notch2_LowDepth"] = "222";
                cfg["Control_Parameters_PID_El", "Notch2_HighDepth"] = "223";
                cfg["Control_Parameters_PID_El", "Notch3_Enable"] = "false";
                cfg["Control_Parameters_PID_El", "Notch3_LowFreq"] = "225";
                cfg["Control_Parameters_PID_El", "Notch3_HighFreq"] = "226";
                cfg["Control_Parameters_PID_El", "Notch3_LowDepth"] = "227";
                cfg["Control_Parameters_PID_El", "Notch3_HighDepth"] = "228";
                cfg["Control_Parameters_PID_El", "Notch4_Enable"] = "true";
                cfg["Control_Parameters_PID_El", "Notch4_LowFreq"] = "230";
                cfg["Control_Parameters_PID_El", "Notch4_HighFreq"] = "231";
                cfg["Control_Parameters_PID_El", "Notch4_LowDepth"] = "232";
                cfg["Control_Parameters_PID_El", "Notch4_HighDepth"] = "233";
                cfg["Control_Parameters_PID_El", "FeedFwd_Enabled"] = "true";
                cfg["Control_Parameters_PID_El", "FeedFwd_Gravity"] = "235";
                cfg["Control_Parameters_PID_El", "FeedFwd_Friction"] = "236";
                cfg["Control_Parameters_PID_El", "FeedFwd_Velocity"] = "237";
                cfg["Control_Parameters_PID_El", "FeedFwd_Acc"] = "238";
                cfg["Control_Parameters_PID_El", "FeedBck_Option"] = "236";
                cfg["Control_Parameters_PID_El", "Error_Limit"] = "237";
                cfg["Control_Parameters_PID_El", "Drive_Limit"] = "238";
                cfg["Control_Parameters_PID_El", "InternalHomeOffset"] = "0";

                //
                // Focus
                //
                cfg["Control_Parameters_PID_Focus", "PID_Filter_Enable"] = "true";
                cfg["Control_Parameters_PID_Focus", "P"] = "302";
                cfg["Control_Parameters_PID_Focus", "I"] = "303";
                cfg["Control_Parameters_PID_Focus", "D"] = "339";
                cfg["Control_Parameters_PID_Focus", "Lead_Filter_Enable"] = "true";
                cfg["Control_Parameters_PID_Focus", "Lead_Zero"] = "305";
                cfg["Control_Parameters_PID_Focus", "Lead_Pole"] = "306";
                cfg["Control_Parameters_PID_Focus", "LowPass_Filter_Enable"] = "true";
                cfg["Control_Parameters_PID_Focus", "Cut_OFF_Freq"] = "308";
                cfg["Control_Parameters_PID_Focus", "Notch0_Enable"] = "true";
                cfg["Control_Parameters_PID_Focus", "Notch0_LowFreq"] = "310";
                cfg["Control_Parameters_PID_Focus", "Notch0_HighFreq"] = "311";
                cfg["Control_Parameters_PID_Focus", "Notch0_LowDepth"] = "312";
                cfg["Control_Parameters_PID_Focus", "Notch0_HighDepth"] = "313";
                cfg["Control_Parameters_PID_Focus", "Notch1_Enable"] = "false";
                cfg["Control_Parameters_PID_Focus", "Notch1_LowFreq"] = "315";
                cfg["Control_Parameters_PID_Focus", "Notch1_HighFreq"] = "316";
                cfg["Control_Parameters_PID_Focus", "Notch1_LowDepth"] = "317";
                cfg["Control_Parameters_PID_Focus", "Notch1_HighDepth"] = "318";
                cfg["Control_Parameters_PID_Focus", "Notch2_Enable"] = "true";
                cfg["Control_Parameters_PID_Focus", "Notch2_LowFreq"] = "320";
                cfg["Control_Parameters_PID_Focus", "Notch2_HighFreq"] = "321";
                cfg["Control_Parameters_PID_Focus", "Notch2_LowDepth"] = "322";
                cfg["Control_Parameters_PID_Focus", "Notch2_HighDepth"] = "323";
                cfg["Control_Parameters_PID_Focus", "Notch3_Enable"] = "false";
                cfg["Control_Parameters_PID_Focus", "Notch3_LowFreq"] = "325";
                cfg["Control_Parameters_PID_Focus", "Notch3_HighFreq"] = "326";
                cfg["Control_Parameters_PID_Focus", "Notch3_LowDepth"] = "327";
                cfg["Control_Parameters_PID_Focus", "Notch3_HighDepth"] = "328";
                cfg["Control_Parameters_PID_Focus", "Notch4_Enable"] = "true";
                cfg["Control_Parameters_PID_Focus", "Notch4_LowFreq"] = "330";
                cfg["Control_Parameters_PID_Focus", "Notch4_HighFreq"] = "331";
                cfg["Control_Parameters_PID_Focus", "Notch4_LowDepth"] = "332";
                cfg["Control_Parameters_PID_Focus", "Notch4_HighDepth"] = "333";
                cfg["Control_Parameters_PID_Focus", "FeedFwd_Enabled"] = "true";
                cfg["Control_Parameters_PID_Focus", "FeedFwd_Gravity"] = "335";
                cfg["Control_Parameters_PID_Focus", "FeedFwd_Friction"] = "336";
                cfg["Control_Parameters_PID_Focus", "FeedFwd_Velocity"] = "337";
                cfg["Control_Parameters_PID_Focus", "FeedFwd_Acc"] = "338";
                cfg["Control_Parameters_PID_Focus", "FeedBck_Option"] = "336";
                cfg["Control_Parameters_PID_Focus", "Error_Limit"] = "337";
                cfg["Control_Parameters_PID_Focus", "Drive_Limit"] = "338";
                cfg["Control_Parameters_PID_Focus", "InternalHomeOffset"] = "0";
            }

            #endregion

            // The Special_Mods keys from here to the version checks are written for every version.
            cfg["Special_Mods", "Fake_Range_Measurement"] = "false";

            cfg["Special_Mods", "ScannerConnected"] = "true";
            cfg["Special_Mods", "MoveToDebugLevel"] = "0";
            cfg["Special_Mods", "MoveLensWithUserPattern"] = "false";
            cfg["Special_Mods", "UserPatternMessages"] = "false";

            // Major 7 and up add the four homing and drive flags.
            if (cfg.FirmwareVersion.Major >= 7)
            {
                cfg["Special_Mods", "HomeOnStart"] = "true";
                cfg["Special_Mods", "CalibrateOnHome"] = "true";
                cfg["Special_Mods", "OutsideIndex"] = "true";
                cfg["Special_Mods", "InvertElevationDrive"] = "true";
            }

            // This check compares against an Mc version, while the next two compare against Mec
            // versions. How a version of another scanner type ranks against them is decided by
            // FirmwareVersion's comparison operators, which this class does not define.
            if (cfg.FirmwareVersion >= new FirmwareVersion(ScannerType.Mc, 8, 2, 8))
            {
                cfg["Special_Mods", "EnsureInitialAzHomeIndexPass"] = "true";
                cfg["Special_Mods", "EnsureInitialElHomeIndexPass"] = "true";
                cfg["Special_Mods", "AzHomeRestartLimit"] = "10";
                cfg["Special_Mods", "ElHomeRestartLimit"] = "10";
                cfg["Special_Mods", "AzHomeRetryLimit"] = "1";
                cfg["Special_Mods", "ElHomeRetryLimit"] = "1";
            }

            if (cfg.FirmwareVersion >= new FirmwareVersion(ScannerType.Mec, 10, 5, 6))
            {
                cfg["Special_Mods", "BodyLedOperationMode"] = "1";
            }

            // Same major, minor and revision as the check above, but built with the longer
            // FirmwareVersion constructor, which includes DateTime.Now among its arguments.
            // Whether CurrentLimitThreshold appears for a given _ver therefore depends on how
            // FirmwareVersion compares those extra fields.
            if (cfg.FirmwareVersion >= new FirmwareVersion(ScannerType.Mec, 10, 5, 6, 1808, FirmwareReleaseType.Release, false, DateTime.Now))
            {
                cfg["Special_Mods", "CurrentLimitThreshold"] = "2";
            }

            // The IMU override keys appear from Mc 10.1.0 on, with the override switched off by
            // default.
            if (cfg.FirmwareVersion >= new FirmwareVersion(ScannerType.Mc, 10, 1, 0))
            {
                cfg["IMU Override", "OverrideImu"] = "false";
                cfg["IMU Override", "OverrideImuX"] = "0.0";
                cfg["IMU Override", "OverrideImuY"] = "0.0";
                cfg["IMU Override", "OverrideImuZ"] = "-1.0";
            }
            
            // The TimeOut keys close the group for every version.
            cfg["TimeOut", "JitterBand"] = "20";
            cfg["TimeOut", "JitterFactor"] = "2.000000";
            cfg["TimeOut", "MinJitterTime"] = "300";
            cfg["TimeOut", "MinTimeout"] = "0.500000";
            cfg["TimeOut", "TimeOutFactor"] = "3.000000";

            return cfg;
        }

        // Load Ddc parameters
        private CfgGeneric LoadDdcParms()
        {
            // DdcParms and WaveformDdcParms share one body of entries. The two wrappers differ
            // only in the ConfigType the group is created with, so both carry the CfgName
            // "DdcParms".
            CfgGeneric cfg = new CfgGeneric(ConfigType.DdcParms, _ver);
            LoadDdcParms(ref cfg);
            return cfg;
        }

        // Load Ddc parameters
        private CfgGeneric LoadWaveformDdcParms()
        {
            CfgGeneric cfg = new CfgGeneric(ConfigType.WaveformDdcParms, _ver);
            LoadDdcParms(ref cfg);
            return cfg;
        }

        /// <summary>
        /// Fills a DDC group in place. Control_regs is 14, matching the 14 register indices listed
        /// in Order.
        /// </summary>
        private void LoadDdcParms(ref CfgGeneric cfg)
        {
            cfg["", "CfgName"] = "\"DdcParms\"";
            cfg["", "Decimation"] = "96";
            cfg["", "Sample_Freq"] = "25.000000";
            cfg["", "Cutoff_Freq"] = "0.130000";
            cfg["Control_Registers", "Control_regs"] = "14";
            cfg["Control_Registers", "Order"] = "0, 3, 4, 7, 8, 9, 16, 17, 19, 20, 27, 5, 6, 24";

            // Writes all 28 registers first, Register[00] to Register[27]; the D2 format pads the
            // index, so 5 becomes "05". The assignments below then replace only the named
            // registers, and every other register stays at zero.
            for (int i = 0; i < 28; i++)
                cfg["Control_Registers", "Register[" + i.ToString("D2") + "]"] = "0x00000000";

            cfg["Control_Registers", "Register[00]"] = "0x00198281";
            cfg["Control_Registers", "Register[05]"] = "0x00000001";
            cfg["Control_Registers", "Register[06]"] = "0x00000001";
            cfg["Control_Registers", "Register[07]"] = "0x002846FF";
            cfg["Control_Registers", "Register[16]"] = "0x00000008";
            cfg["Control_Registers", "Register[19]"] = "0x02200000";
            cfg["Control_Registers", "Register[20]"] = "0x00070000";
            cfg["Control_Registers", "Register[27]"] = "0x00000278";

            // FIR_coefficients is 128, and exactly Coefficient[000] through Coefficient[127]
            // follow, each index padded to three digits.
            cfg["FIR", "FIR_coefficients"] = "128";
            cfg["FIR", "Coefficient[000]"] = "0.104567735";
            cfg["FIR", "Coefficient[001]"] = "0.102681053";
            cfg["FIR", "Coefficient[002]"] = "0.097144712";
            cfg["FIR", "Coefficient[003]"] = "0.088320073";
            cfg["FIR", "Coefficient[004]"] = "0.076777710";
            cfg["FIR", "Coefficient[005]"] = "0.063252769";
            cfg["FIR", "Coefficient[006]"] = "0.048587960";
            cfg["FIR", "Coefficient[007]"] = "0.033669115";
            cfg["FIR", "Coefficient[008]"] = "0.019358732";
            cfg["FIR", "Coefficient[009]"] = "0.006433140";
            cfg["FIR", "Coefficient[010]"] = "-0.004471613";
            cfg["FIR", "Coefficient[011]"] = "-0.012900818";
            cfg["FIR", "Coefficient[012]"] = "-0.018606090";
            cfg["FIR", "Coefficient[013]"] = "-0.021552678";
            cfg["FIR", "Coefficient[014]"] = "-0.021909141";
            cfg["FIR", "Coefficient[015]"] = "-0.020020952";
            cfg["FIR", "Coefficient[016]"] = "-0.016370955";
            cfg["FIR", "Coefficient[017]"] = "-0.011530643";
            cfg["FIR", "Coefficient[018]"] = "-0.006106927";
            cfg["FIR", "Coefficient[019]"] = "-0.000689191";
            cfg["FIR", "Coefficient[020]"] = "0.004198709";
            cfg["FIR", "Coefficient[021]"] = "0.008137586";
            cfg["FIR", "Coefficient[022]"] = "0.010840232";
            cfg["FIR", "Coefficient[023]"] = "0.012165139";
            cfg["FIR", "Coefficient[024]"] = "0.012116258";
            cfg["FIR", "Coefficient[025]"] = "0.010829658";
            cfg["FIR", "Coefficient[026]"] = "0.008549149";
            cfg["FIR", "Coefficient[027]"] = "0.005593850";
            cfg["FIR", "Coefficient[028]"] = "0.002321213";
            cfg["FIR", "Coefficient[029]"] = "-0.000910701";
            cfg["FIR", "Coefficient[030]"] = "-0.003778106";
            cfg["FIR", "Coefficient[031]"] = "-0.006020417";
            cfg["FIR", "Coefficient[032]"] = "-0.007460863";
            cfg["FIR", "Coefficient[033]"] = "-0.008017368";
            cfg["FIR", "Coefficient[034]"] = "-0.007703352";
            cfg["FIR", "Coefficient[035]"] = "-0.006619052";
            cfg["FIR", "Coefficient[036]"] = "-0.004934887";
            cfg["FIR", "Coefficient[037]"] = "-0.002869067";
            cfg["FIR", "Coefficient[038]"] = "-0.000662060";
            cfg["FIR", "Coefficient[039]"] = "0.001449329";
            cfg["FIR", "Coefficient[040]"] = "0.003255639";
            cfg["FIR", "Coefficient[041]"] = "0.004593986";
            cfg["FIR", "Coefficient[042]"] = "0.005361222";
            cfg["FIR", "Coefficient[043]"] = "0.005520109";
            cfg["FIR", "Coefficient[044]"] = "0.005098361";
            cfg["FIR", "Coefficient[045]"] = "0.004181166";
            cfg["FIR", "Coefficient[046]"] = "0.002898366";
            cfg["FIR", "Coefficient[047]"] = "0.001407993";
            cfg["FIR", "Coefficient[048]"] = "-0.000121913";
            cfg["FIR", "Coefficient[049]"] = "-0.001531241";
            cfg["FIR", "Coefficient[050]"] = "-0.002683664";
            cfg["FIR", "Coefficient[051]"] = "-0.003478941";
            cfg["FIR", "Coefficient[052]"] = "-0.003860655";
            cfg["FIR", "Coefficient[053]"] = "-0.003818893";
            cfg["FIR", "Coefficient[054]"] = "-0.003387966";
            cfg["FIR", "Coefficient[055]"] = "-0.002639736";
            cfg["FIR", "Coefficient[056]"] = "-0.001673548";
            cfg["FIR", "Coefficient[057]"] = "-0.000604049";
            cfg["FIR", "Coefficient[058]"] = "0.000451701";
            cfg["FIR", "Coefficient[059]"] = "0.001386448";
            cfg["FIR", "Coefficient[060]"] = "0.002113075";
            cfg["FIR", "Coefficient[061]"] = "0.002572110";
            cfg["FIR", "Coefficient[062]"] = "0.002735845";
            cfg["FIR", "Coefficient[063]"] = "0.002608868";
            cfg["FIR", "Coefficient[064]"] = "0.002225244";
            cfg["FIR", "Coefficient[065]"] = "0.001642828";
            cfg["FIR", "Coefficient[066]"] = "0.000935594";
            cfg["FIR", "Coefficient[067]"] = "0.000184804";
            cfg["FIR", "Coefficient[068]"] = "-0.000529838";
            cfg["FIR", "Coefficient[069]"] = "-0.001138297";
            cfg["FIR", "Coefficient[070]"] = "-0.001586617";
            cfg["FIR", "Coefficient[071]"] = "-0.001841264";
            cfg["FIR", "Coefficient[072]"] = "-0.001890997";
            cfg["FIR", "Coefficient[073]"] = "-0.001746289";
            cfg["FIR", "Coefficient[074]"] = "-0.001436609";
            cfg["FIR", "Coefficient[075]"] = "-0.001005905";
            cfg["FIR", "Coefficient[076]"] = "-0.000506990";
            cfg["FIR", "Coefficient[077]"] = "0.000004531";
            cfg["FIR", "Coefficient[078]"] = "0.000476173";
            cfg["FIR", "Coefficient[079]"] = "0.000863645";
            cfg["FIR", "Coefficient[080]"] = "0.001134688";
            cfg["FIR", "Coefficient[081]"] = "0.001271393";
            cfg["FIR", "Coefficient[082]"] = "0.001270818";
            cfg["FIR", "Coefficient[083]"] = "0.001144055";
            cfg["FIR", "Coefficient[084]"] = "0.000913956";
            cfg["FIR", "Coefficient[085]"] = "0.000611825";
            cfg["FIR", "Coefficient[086]"] = "0.000273554";
            cfg["FIR", "Coefficient[087]"] = "-0.000064363";
            cfg["FIR", "Coefficient[088]"] = "-0.000368545";
            cfg["FIR", "Coefficient[089]"] = "-0.000611795";
            cfg["FIR", "Coefficient[090]"] = "-0.000775262";
            cfg["FIR", "Coefficient[091]"] = "-0.000849576";
            cfg["FIR", "Coefficient[092]"] = "-0.000834935";
            cfg["FIR", "Coefficient[093]"] = "-0.000740227";
            cfg["FIR", "Coefficient[094]"] = "-0.000581356";
            cfg["FIR", "Coefficient[095]"] = "-0.000379052";
            cfg["FIR", "Coefficient[096]"] = "-0.000156403";
            cfg["FIR", "Coefficient[097]"] = "0.000063596";
            cfg["FIR", "Coefficient[098]"] = "0.000260258";
            cfg["FIR", "Coefficient[099]"] = "0.000416939";
            cfg["FIR", "Coefficient[100]"] = "0.000522222";
            cfg["FIR", "Coefficient[101]"] = "0.000570461";
            cfg["FIR", "Coefficient[102]"] = "0.000561714";
            cfg["FIR", "Coefficient[103]"] = "0.000501131";
            cfg["FIR", "Coefficient[104]"] = "0.000397924";
            cfg["FIR", "Coefficient[105]"] = "0.000264069";
            cfg["FIR", "Coefficient[106]"] = "0.000112906";
            cfg["FIR", "Coefficient[107]"] = "-0.000042226";
            cfg["FIR", "Coefficient[108]"] = "-0.000189189";
            cfg["FIR", "Coefficient[109]"] = "-0.000317966";
            cfg["FIR", "Coefficient[110]"] = "-0.000421271";
            cfg["FIR", "Coefficient[111]"] = "-0.000494813";
            cfg["FIR", "Coefficient[112]"] = "-0.000537254";
            cfg["FIR", "Coefficient[113]"] = "-0.000549895";
            cfg["FIR", "Coefficient[114]"] = "-0.000536163";
            cfg["FIR", "Coefficient[115]"] = "-0.000500979";
            cfg["FIR", "Coefficient[116]"] = "-0.000450090";
            cfg["FIR", "Coefficient[117]"] = "-0.000389436";
            cfg["FIR", "Coefficient[118]"] = "-0.000324608";
            cfg["FIR", "Coefficient[119]"] = "-0.000260427";
            cfg["FIR", "Coefficient[120]"] = "-0.000200685";
            cfg["FIR", "Coefficient[121]"] = "-0.000148014";
            cfg["FIR", "Coefficient[122]"] = "-0.000103912";
            cfg["FIR", "Coefficient[123]"] = "-0.000068834";
            cfg["FIR", "Coefficient[124]"] = "-0.000042524";
            cfg["FIR", "Coefficient[125]"] = "-0.000023467";
            cfg["FIR", "Coefficient[126]"] = "-0.000013539";
            cfg["FIR", "Coefficient[127]"] = "-0.000001834";
        }

        // Load Compensation parameters
        private CfgGeneric LoadCompensation()
        {
            // Default Compensation group: environment references, structure data and scanner-model
            // terms, almost all zero, plus blocks gated on three CfgCompensation version
            // constants. Moving _ver past those constants changes which keys the group has, and
            // SetConfigObj can only fill keys the defaults contain.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Compensation, _ver);

            cfg["", "CfgName"] = "\"compensation\"";
            // Date holds two quote characters, which is a non-empty text value, so SetConfigObj
            // copies whatever a saved file gives for it.
            cfg["Range Calibration Information", "Date"] = "\"\"";
            cfg["Range Calibration Information", "Environment"] = "0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000";
            cfg["Quick Compensation Information", "Date"] = "\"\"";
            cfg["Quick Compensation Information", "Environment"] = "0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000";
            cfg["Full Compensation Information", "Date"] = "\"\"";
            cfg["Full Compensation Information", "Environment"] = "0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000";
            cfg["Complete Compensation Information", "Date"] = "\"\"";
            cfg["Complete Compensation Information", "Environment"] = "0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000";
            cfg["Environment", "StandardPressure"] = "1000.000000";
            cfg["Environment", "StandardTemperature"] = "21.000000";
            cfg["Environment", "StandardHumidity"] = "10.000000";
            cfg["Environment", "StandardHeadTemperature"] = "25.000000";
            cfg["Environment", "CalibrationPressure"] = "1000.000000";
            cfg["Environment", "CalibrationTemperature"] = "21.000000";
            cfg["Environment", "CalibrationHumidity"] = "10.000000";
            cfg["Environment", "CalibrationHeadTemperature"] = "25.000000";
            cfg["Environment", "UpdatePeriod"] = "1000";
            cfg["Environment", "EnableCompensation"] = "true";
            cfg["Structure Characteristics", "HeadLength"] = "0.560000";
            cfg["Structure Characteristics", "HeadThermalExpansion"] = "2.360000e-005";
            cfg["Structure Characteristics", "HeadMinElevation"] = "-1.047198";
            cfg["Structure Characteristics", "HeadMaxElevation"] = "1.047198";
            cfg["Structure Characteristics", "OutsideFiberLength"] = "0.750000";
            cfg["Structure Characteristics", "FiberThermalExpansion"] = "8.600000e-006";
            cfg["Hardware", "FiberLengths"] = "4.000000000, 0.500000000, 15.500000000, 22.500000000, 29.500000000, 36.500000000, 43.500000000";
            cfg["Hardware", "SampleFrequency"] = "25.000000000";
            cfg["Hardware", "HzPerMeter"] = "0.000000000";
            cfg["Hardware", "ReferenceArmFrequency"] = "0.000000000";
            cfg["Scanner Model", "A1"] = "0.000000e+000";
            cfg["Scanner Model", "A2"] = "0.000000e+000";
            cfg["Scanner Model", "A3"] = "0.000000e+000";
            cfg["Scanner Model", "Ax"] = "0.000000e+000";
            cfg["Scanner Model", "Ay"] = "0.000000e+000";
            cfg["Scanner Model", "D1"] = "0.000000e+000";
            cfg["Scanner Model", "D2"] = "0.000000e+000";
            cfg["Scanner Model", "X0"] = "0.000000e+000";
            cfg["Scanner Model", "Y0"] = "0.000000e+000";
            cfg["Scanner Model", "A1_s"] = "0.000000e+000";
            cfg["Scanner Model", "A2_s"] = "0.000000e+000";
            cfg["Scanner Model", "A3_s"] = "0.000000e+000";
            cfg["Scanner Model", "Ax_s"] = "0.000000e+000";
            cfg["Scanner Model", "Ay_s"] = "0.000000e+000";
            cfg["Scanner Model", "D2_s"] = "0.000000e+000";
            cfg["Scanner Model", "A1_A1"] = "0.000000e+000";
            cfg["Scanner Model", "A1_B1"] = "0.000000e+000";
            cfg["Scanner Model", "A1_A2"] = "0.000000e+000";
            cfg["Scanner Model", "A1_B2"] = "0.000000e+000";
            cfg["Scanner Model", "A1_A2_s"] = "0.000000e+000";
            cfg["Scanner Model", "A1_B2_s"] = "0.000000e+000";
            cfg["Scanner Model", "A1_A3"] = "0.000000e+000";
            cfg["Scanner Model", "A1_B3"] = "0.000000e+000";
            cfg["Scanner Model", "A1_A4"] = "0.000000e+000";
            cfg["Scanner Model", "A1_B4"] = "0.000000e+000";
            cfg["Scanner Model", "A1_A5"] = "0.000000e+000";
            cfg["Scanner Model", "A1_B5"] = "0.000000e+000";
            cfg["Scanner Model", "A1_A6"] = "0.000000e+000";
            cfg["Scanner Model", "A1_B6"] = "0.000000e+000";

            // Harmonic terms 7 to 9 exist only from MinNineHarmonicsFirmwareVersion on; below it,
            // A1 stops at A6 and B6.
            if (cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion)
            {
                cfg["Scanner Model", "A1_A7"] = "0.000000e+000";
                cfg["Scanner Model", "A1_B7"] = "0.000000e+000";
                cfg["Scanner Model", "A1_A8"] = "0.000000e+000";
                cfg["Scanner Model", "A1_B8"] = "0.000000e+000";
                cfg["Scanner Model", "A1_A9"] = "0.000000e+000";
                cfg["Scanner Model", "A1_B9"] = "0.000000e+000";
            }

            // The A2 terms use odd harmonics only: 1, 3 and 5 here, and 7 and 9 in the gated block
            // below.
            cfg["Scanner Model", "A2_A1"] = "0.000000e+000";
            cfg["Scanner Model", "A2_B1"] = "0.000000e+000";
            cfg["Scanner Model", "A2_A3"] = "0.000000e+000";
            cfg["Scanner Model", "A2_B3"] = "0.000000e+000";
            cfg["Scanner Model", "A2_A5"] = "0.000000e+000";
            cfg["Scanner Model", "A2_B5"] = "0.000000e+000";

            if (cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion)
            {
                cfg["Scanner Model", "A2_A7"] = "0.000000e+000";
                cfg["Scanner Model", "A2_B7"] = "0.000000e+000";
                cfg["Scanner Model", "A2_A9"] = "0.000000e+000";
                cfg["Scanner Model", "A2_B9"] = "0.000000e+000";
            }

            // A3 follows the same pattern as A1: harmonics 1 to 6 always, 7 to 9 only from the
            // nine-harmonics version.
            cfg["Scanner Model", "A3_A1"] = "0.000000e+000";
            cfg["Scanner Model", "A3_B1"] = "0.000000e+000";
            cfg["Scanner Model", "A3_A2"] = "0.000000e+000";
            cfg["Scanner Model", "A3_B2"] = "0.000000e+000";
            cfg["Scanner Model", "A3_A2_s"] = "0.000000e+000";
            cfg["Scanner Model", "A3_B2_s"] = "0.000000e+000";
            cfg["Scanner Model", "A3_A3"] = "0.000000e+000";
            cfg["Scanner Model", "A3_B3"] = "0.000000e+000";
            cfg["Scanner Model", "A3_A4"] = "0.000000e+000";
            cfg["Scanner Model", "A3_B4"] = "0.000000e+000";
            cfg["Scanner Model", "A3_A5"] = "0.000000e+000";
            cfg["Scanner Model", "A3_B5"] = "0.000000e+000";
            cfg["Scanner Model", "A3_A6"] = "0.000000e+000";
            cfg["Scanner Model", "A3_B6"] = "0.000000e+000";

            if (cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion)
            {
                cfg["Scanner Model", "A3_A7"] = "0.000000e+000";
                cfg["Scanner Model", "A3_B7"] = "0.000000e+000";
                cfg["Scanner Model", "A3_A8"] = "0.000000e+000";
                cfg["Scanner Model", "A3_B8"] = "0.000000e+000";
                cfg["Scanner Model", "A3_A9"] = "0.000000e+000";
                cfg["Scanner Model", "A3_B9"] = "0.000000e+000";
            }

            cfg["Scanner Model", "D2_A1"] = "0.000000e+000";
            cfg["Scanner Model", "D2_B1"] = "0.000000e+000";
            cfg["Scanner Model", "D2_A2"] = "0.000000e+000";
            cfg["Scanner Model", "D2_B2"] = "0.000000e+000";

            // The Az harmonics 7 to 9 are gated in the same way, and the ungated Az terms for
            // harmonics 1 to 6 follow them.
            if (cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion)
            {
                cfg["Scanner Model", "Az_7AzC"] = "0.000000e+000";
                cfg["Scanner Model", "Az_7AzS"] = "0.000000e+000";
                cfg["Scanner Model", "Az_8AzC"] = "0.000000e+000";
                cfg["Scanner Model", "Az_8AzS"] = "0.000000e+000";
                cfg["Scanner Model", "Az_9AzC"] = "0.000000e+000";
                cfg["Scanner Model", "Az_9AzS"] = "0.000000e+000";
            }

            cfg["Scanner Model", "Az_AzC"] = "0.000000e+000";
            cfg["Scanner Model", "Az_AzS"] = "0.000000e+000";
            cfg["Scanner Model", "Az_AzC_s"] = "0.000000e+000";
            cfg["Scanner Model", "Az_AzS_s"] = "0.000000e+000";
            cfg["Scanner Model", "Az_2AzC"] = "0.000000e+000";
            cfg["Scanner Model", "Az_2AzS"] = "0.000000e+000";
            cfg["Scanner Model", "Az_3AzC"] = "0.000000e+000";
            cfg["Scanner Model", "Az_3AzS"] = "0.000000e+000";
            cfg["Scanner Model", "Az_4AzC"] = "0.000000e+000";
            cfg["Scanner Model", "Az_4AzS"] = "0.000000e+000";
            cfg["Scanner Model", "Az_5AzC"] = "0.000000e+000";
            cfg["Scanner Model", "Az_5AzS"] = "0.000000e+000";
            cfg["Scanner Model", "Az_6AzC"] = "0.000000e+000";
            cfg["Scanner Model", "Az_6AzS"] = "0.000000e+000";
            // The El azimuth terms use even harmonics 2, 4 and 6, and the gated block below adds
            // 8.
            cfg["Scanner Model", "El_2AzC"] = "0.000000e+000";
            cfg["Scanner Model", "El_2AzS"] = "0.000000e+000";
            cfg["Scanner Model", "El_2AzC_s"] = "0.000000e+000";
            cfg["Scanner Model", "El_2AzS_s"] = "0.000000e+000";
            cfg["Scanner Model", "El_4AzC"] = "0.000000e+000";
            cfg["Scanner Model", "El_4AzS"] = "0.000000e+000";
            cfg["Scanner Model", "El_6AzC"] = "0.000000e+000";
            cfg["Scanner Model", "El_6AzS"] = "0.000000e+000";

            if (cfg.FirmwareVersion >= CfgCompensation.MinNineHarmonicsFirmwareVersion)
            {
                cfg["Scanner Model", "El_8AzC"] = "0.000000e+000";
                cfg["Scanner Model", "El_8AzS"] = "0.000000e+000";
            }

            cfg["Scanner Model", "El_ElS"] = "0.000000e+000";
            cfg["Scanner Model", "El_ElC"] = "0.000000e+000";
            cfg["Scanner Model", "El_ElS_s"] = "0.000000e+000";
            cfg["Scanner Model", "El_ElC_s"] = "0.000000e+000";
            cfg["Scanner Model", "A+"] = "0.000000e+000";
            cfg["Scanner Model", "B+"] = "0.000000e+000";
            cfg["Scanner Model", "D+"] = "0.000000e+000";
            cfg["Scanner Model", "A-"] = "0.000000e+000";
            cfg["Scanner Model", "B-"] = "0.000000e+000";
            cfg["Scanner Model", "C-"] = "0.000000e+000";
            cfg["Scanner Model", "D-"] = "0.000000e+000";
            // Tc is the only numeric Scanner Model value that is not zero.
            cfg["Scanner Model", "Tc"] = "6.800000e+001";
            cfg["Scanner Model", "EnableCompensation"] = "false";
            cfg["Scanner Model", "EnableT_Compensation"] = "false";
            cfg["MercuryEncoderCorrection", "EnableCorrection"] = "false";
            cfg["MercuryEncoderCorrection", "Az_Lines"] = "18000";
            cfg["MercuryEncoderCorrection", "AZ_K"] = "0.000000e+000";
            cfg["MercuryEncoderCorrection", "AZ_A"] = "0.000000e+000, 0.000000e+000, 0.000000e+000, 0.000000e+000";
            cfg["MercuryEncoderCorrection", "AZ_B"] = "0.000000e+000, 0.000000e+000, 0.000000e+000, 0.000000e+000";
            cfg["MercuryEncoderCorrection", "El_Lines"] = "8192";
            cfg["MercuryEncoderCorrection", "EL_K"] = "0.000000e+000";
            cfg["MercuryEncoderCorrection", "EL_A"] = "0.000000e+000, 0.000000e+000, 0.000000e+000, 0.000000e+000";
            cfg["MercuryEncoderCorrection", "EL_B"] = "0.000000e+000, 0.000000e+000, 0.000000e+000, 0.000000e+000";
            cfg["MercuryEncoderCorrection", "WriteFiles"] = "false";
            cfg["IR-Red laser alignment", "AngularOffset"] = "0.000000";
            cfg["IR-Red laser alignment", "PhaseAngle"] = "0.000000";
            cfg["IR-Red laser alignment", "EnableCompensation"] = "false";
            cfg["Self test constants", "MirrorQualityThreshold"] = "60.000000";
            cfg["Self test constants", "CurrentMirrorOffset"] = "0.000000";
            cfg["Self test constants", "MirrorOffsetThreshold"] = "0.020000";
            cfg["Self test constants", "MirrorStdThreshold"] = "0.000050";
            cfg["Self test constants", "RefArmQualityThreshold"] = "90.000000";
            cfg["SSG Encoder Model", "EnableCompensation"] = "false";
            cfg["SSG Encoder Model", "AzimuthHome"] = "0.000000";
            cfg["SSG Encoder Model", "ElevationHome"] = "0.000000";
            cfg["SSG Encoder Model", "Alpha2_S1"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Alpha2_C1"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Alpha2_S2"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Alpha2_C2"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Alpha2_S3"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Alpha2_C3"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Alpha2_S4"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Alpha2_C4"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Beta2_S1"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Beta2_C1"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Beta2_S2"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Beta2_C2"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Beta2_S3"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Beta2_C3"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Beta2_S4"] = "0.000000e+000";
            cfg["SSG Encoder Model", "Beta2_C4"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "EnableCompensation"] = "false";
            cfg["SSG Kinematics Model", "D1"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "D2"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Alpha1"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Alpha3"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaTheta_Con"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaTheta_S1"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaTheta_C1"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaTheta_S2"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaTheta_C2"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaTheta_S3"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaTheta_C3"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaTheta_S4"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaTheta_C4"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Theta_Con"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Theta_S1"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Theta_C1"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Theta_S2"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Theta_C2"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Theta_S3"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Theta_C3"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Theta_S4"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Theta_C4"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "H"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Xi_Con"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Xi_S1"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Xi_C1"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Xi_S2"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Xi_C2"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Xi_S3"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Xi_C3"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Xi_S4"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Xi_C4"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "X0"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "Y0"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "GammaSinBeta"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "GammaCosBeta"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaZ_Con"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaZ_S1"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaZ_C1"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaZ_S2"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaZ_C2"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaZ_S3"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaZ_C3"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaZ_S4"] = "0.000000e+000";
            cfg["SSG Kinematics Model", "DeltaZ_C4"] = "0.000000e+000";

            // The humidity correction keys appear only from
            // MinRangeHumidityCorrectionFirmwareVersion on, with the correction switched off.
            if (cfg.FirmwareVersion >= CfgCompensation.MinRangeHumidityCorrectionFirmwareVersion)
            {
                cfg["Range Humidity Correction", "CalOvenHumidity"] = "0.0";
                cfg["Range Humidity Correction", "HumiditySlope"] = "0.0";
                cfg["Range Humidity Correction", "ApplyHumidityCorrection"] = "false";
            }

            // CalibrationLimits appears only from CalibrationLimitsVersion on. Each limit is a
            // plain number in text form.
            if (cfg.FirmwareVersion >= CfgCompensation.CalibrationLimitsVersion)
            {
                cfg["CalibrationLimits", "LinearityMax"] = "20.0e-3";
                cfg["CalibrationLimits", "HeadTempMin"] = "6.0";
                cfg["CalibrationLimits", "HeadTempMax"] = "45.0";
                cfg["CalibrationLimits", "AirPressureMin"] = "500.0";
                cfg["CalibrationLimits", "AirPressureMax"] = "1500.0";
                cfg["CalibrationLimits", "AirHumidityMin"] = "0.0";
                cfg["CalibrationLimits", "AirHumidityMax"] = "100.0";
                cfg["CalibrationLimits", "AirTempMin"] = "6.0";
                cfg["CalibrationLimits", "AirTempMax"] = "40.0";
                cfg["CalibrationLimits", "InnerOvenTempMin"] = "20.0";
                cfg["CalibrationLimits", "InnerOvenTempMax"] = "35.0";
                cfg["CalibrationLimits", "OuterOvenTempRelative"] = "4.0";
            }

            cfg["Logger", "LoggerLevel"] = "2";

            return cfg;
        }

        // Load Waveform parameters
        private CfgGeneric LoadWaveform()
        {
            // Default Waveform group, with no version checks, so every version gets the same keys.
            // Path values are quoted relative text.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Waveform, _ver);

            // Waveform Board
            cfg["", "CfgName"] = "\"waveform\"";
            cfg["Waveform Board", "Revision"] = "1.000000";
            cfg["Waveform Board", "WaveformSource"] = "0";
            cfg["Waveform Board", "WaveformValDC"] = "0";
            cfg["Waveform Board", "WaveformFile"] = "\"settings/mv200.wav\"";
            cfg["Waveform Board", "BackupWaveformFile"] = "\"settings/mv200.bak\"";
            // The up- and down-sweep trigger and length values here are the same four numbers the
            // DspParms Triggers list holds, in the order down trigger, length, up trigger, length.
            cfg["Waveform Board", "UpSweepTrigger"] = "2496";
            cfg["Waveform Board", "UpSweepLength"] = "19992";
            cfg["Waveform Board", "DownSweepTrigger"] = "27504";
            cfg["Waveform Board", "DownSweepLength"] = "19992";

            // Diagnostics
            cfg["Diagnostics", "LinearityBroadcast"] = "true";
            cfg["Diagnostics", "LinearityBroadcastDelay"] = "30000";
            cfg["Diagnostics", "Status"] = "1";

            // DSP
            cfg["DSP", "ImageFile"] = "\"../sharc/base/waveform.ldr\"";
            cfg["DSP", "MapFile"] = "\"../sharc/base/waveform.map\"";
            cfg["DSP", "Debug"] = "0";

            // FPGA
            cfg["FPGA", "Enable"] = "true";
            cfg["FPGA", "PortAddress"] = "0x300";
            cfg["FPGA", "CodeFile"] = "\"settings/rs232if.bin\"";

            // DDC
            cfg["DDC Information", "InputChannel"] = "0";
            cfg["DDC Information", "MixingFrequency"] = "2.600000e+000";
            cfg["DDC Information", "SettingsFile"] = "\"settings/ddc-24.cfg\"";

            // Linearization
            cfg["Linearization", "SettingsFile"] = "\"settings/lin.cfg\"";

            // Dynamic Range
            cfg["DynamicRangeParameters", "RefArmMeasFreqUpdatePeriod"] = "10000";
            cfg["DynamicRangeParameters", "Sigma"] = "0.001000";
            cfg["DynamicRangeParameters", "FftSize"] = "4096";

            // Debug
            cfg["Debug", "ChartUpdatePeriod"] = "1000";
            cfg["Debug", "ChartIFMs"] = "false";
            cfg["Debug", "ChartSweeps"] = "false";
            cfg["Debug", "ChartAutoVlo"] = "false";
            cfg["Debug", "QualityIsMeanPower"] = "true";
            cfg["Debug", "PercentFftBinsToDisplay"] = "100";
            cfg["Debug", "LogUpdatePeriod"] = "60000";
            cfg["Debug", "LogLinearity"] = "false";
            cfg["Debug", "LogEnvironment"] = "false";
            cfg["Debug", "LogRefArmMeasFreq"] = "false";
            cfg["Debug", "LogUpSweeps"] = "false";
            cfg["Debug", "LogDnSweeps"] = "false";
            cfg["Debug", "RefArmMeasFreqOffset"] = "0.000000";
            cfg["Debug", "LogDspTaskComm"] = "false";
            cfg["Logger", "LoggerLevel"] = "2";

            return cfg;
        }

        // Load Linearization parameters
        private CfgGeneric LoadLinearization()
        {
            // Default Linearization group, with no version checks. Its Linearization section uses
            // sweep triggers 1512 and 26520 with length 21984, which differ from the Waveform
            // group's values; nothing in this class ties the two groups together.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Linearization, _ver);

            cfg["", "CfgName"] = "\"Linearization\"";

            cfg["G3Linearization", "NumRefs"] = "1";
            cfg["G3Linearization", "LOPerRef"] = "1";
            cfg["G3Linearization", "MhzPerMeter"] = "2.000e+000";
            cfg["G3Linearization", "RefLength1"] = "4.132500";
            cfg["G3Linearization", "LOLengthsRef1"] = "30.138500";
            cfg["G3Linearization", "DefaultRange"] = "20.000000";
            cfg["G3Linearization", "Waveform1"] = "\"G3Waveform1.txt\"";
            cfg["G3Linearization", "ResponseDelay"] = "4.162500";
            cfg["G3Linearization", "InitialValue1"] = "-200";
            cfg["G3Linearization", "TimeConstant1"] = "1700.000000";
            cfg["G3Linearization", "IterateInitialValue"] = "false";
            cfg["G3Linearization", "IterateInitialValueFile"] = "false";
            cfg["G3Linearization", "IterateTimeConstant"] = "false";
            cfg["G3Linearization", "Linearize"] = "true";
            cfg["G3Linearization", "SweepSeqLength"] = "79";
            cfg["G3Linearization", "Decimation"] = "18";
            cfg["G3Linearization", "DebugLevel"] = "1";
            cfg["G3Linearization", "SweepUpStart"] = "10";
            cfg["G3Linearization", "SweepDnStart"] = "40006";
            cfg["G3Linearization", "TestSignalMode"] = "1";
            cfg["G3Linearization", "NumDecSamples"] = "2000";
            cfg["G3Linearization", "UpStart"] = "2000";
            cfg["G3Linearization", "DnStart"] = "2000";

            // RefCheck and Step Response are fixed sections; NumSteps, StepStride and the other
            // step values are stored as given.
            cfg["RefCheck", "Stacking"] = "4";
            cfg["RefCheck", "NumberOfSamples"] = "25";
            cfg["RefCheck", "LengthStdThreshold"] = "1.0e-6";

            cfg["Linearization", "ErrorCriterion"] = "8.000e-003";
            cfg["Linearization", "ErrorNorm"] = "1";
            cfg["Linearization", "CurrentError"] = "0.000e+000";
            cfg["Linearization", "MaxAuxCycles"] = "0";
            cfg["Linearization", "InTolIterations"] = "5";
            cfg["Linearization", "MaxIterations"] = "100";
            cfg["Linearization", "LinValueThreshold"] = "2.000e+001";
            cfg["Linearization", "UpSweepTrigger"] = "1512";
            cfg["Linearization", "UpSweepLength"] = "21984";
            cfg["Linearization", "DownSweepTrigger"] = "26520";
            cfg["Linearization", "DownSweepLength"] = "21984";
            cfg["Linearization", "WaveformFilter"] = "\"settings/lin320.bin\"";
            cfg["Linearization", "PlotWaveform"] = "false";
            cfg["Linearization", "NumStack"] = "20";
            cfg["Linearization", "PhaseLength"] = "100";
            cfg["Linearization", "NumIFMAverage"] = "10";
            cfg["Linearization", "NumIFMFilter"] = "10";
            cfg["Linearization", "PlotIFM"] = "false";

            cfg["Step Response", "StepStart"] = "2088";
            cfg["Step Response", "StepHeight"] = "32.0";
            cfg["Step Response", "StepLength"] = "6000";
            cfg["Step Response", "StepStride"] = "192";
            cfg["Step Response", "NumSteps"] = "78";
            cfg["Step Response", "PlotStep"] = "false";
            cfg["Step Response", "StepResponse"] = "\"settings/linstep.bin\"";

            return cfg;
        }

        // Load Camera parameters
        private CfgGeneric LoadCamera()
        {
            // Added only when _ver is not G4 according to FirmwareSupportChecker. CameraModel is
            // written only for majors below 8.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Camera, _ver);

            cfg["", "CfgName"] = "\"camera\"";
            cfg["", "Enable"] = "true";
            cfg["", "PortNumber"] = "1";
            cfg["", "RetryDelay"] = "10000";

            if(cfg.FirmwareVersion.Major < 8)
            {
                cfg["", "CameraModel"] = "1";
            }

            cfg["", "CameraFocusOffset"] = "0.41";
            cfg["", "CameraFocusScaleFactor"] = "0.94";

            return cfg;
        }

        // Load Camera Calibration parameters
        private CfgGeneric LoadCameraCal()
        {
            // Calibration starts with Valid false and every coefficient at zero. Real values come
            // only from a saved cameracal.cfg merged through SetConfigObj.
            CfgGeneric cfg = new CfgGeneric(ConfigType.CameraCal, _ver);

            cfg["", "CfgName"] = "\"cameracal\"";
            cfg["", "Valid"] = "false";

            cfg["Settings", "InitialOffsetX"] = "0.000000";
            cfg["Settings", "InitialOffsetY"] = "0.000000";
            cfg["Settings", "C0"] = "0.000000";
            cfg["Settings", "C1"] = "0.000000";
            cfg["Settings", "C2"] = "0.000000";
            cfg["Settings", "C3"] = "0.000000";
            cfg["Settings", "Z0"] = "0.000000";
            cfg["Settings", "Z1"] = "0.000000";
            cfg["Settings", "Z2"] = "0.000000";
            cfg["Settings", "Z3"] = "0.000000";
            cfg["Settings", "F0"] = "0.000000";
            cfg["Settings", "F1"] = "0.000000";
            cfg["Settings", "F2"] = "0.000000";
            cfg["Settings", "F3"] = "0.000000";
            cfg["Settings", "FinalSpin"] = "0.000000";
            cfg["Settings", "FinalOffsetX"] = "0.000000";
            cfg["Settings", "FinalOffsetY"] = "0.000000";
            cfg["Settings", "EllipseAxisX"] = "0.000000";
            cfg["Settings", "EllipseAxisY"] = "0.000000";
            cfg["Settings", "AzShift"] = "0.000000";
            cfg["Settings", "E0"] = "0.000000";
            cfg["Settings", "m_dSacDTR"] = "0.000000";
            cfg["CirclePointingModel", "Enable"] = "false";
            cfg["CirclePointingModel", "dDX"] = "0.000000";
            cfg["CirclePointingModel", "dZdX"] = "0.000000";
            cfg["CirclePointingModel", "dThetaX"] = "0.000000";
            cfg["CirclePointingModel", "dPhiX"] = "0.000000";
            cfg["CirclePointingModel", "dAX"] = "0.000000";
            cfg["CirclePointingModel", "dBX"] = "0.000000";
            cfg["CirclePointingModel", "dCX"] = "0.000000";
            cfg["CirclePointingModel", "dDY"] = "0.000000";
            cfg["CirclePointingModel", "dZdY"] = "0.000000";
            cfg["CirclePointingModel", "dThetaY"] = "0.000000";
            cfg["CirclePointingModel", "dPhiY"] = "0.000000";
            cfg["CirclePointingModel", "dAY"] = "0.000000";
            cfg["CirclePointingModel", "dBY"] = "0.000000";
            cfg["CirclePointingModel", "dCY"] = "0.000000";
            cfg["CirclePointingModel", "dRotation"] = "0.000000";

            return cfg;
        }

        // Load CameraUsb Calibration parameters
        private CfgGeneric LoadCameraUsbCal()
        {
            // Added only for G4 versions. LaserPositionX and LaserPositionY of 1024 are half of
            // Width and Height of 2048.
            CfgGeneric cfg = new CfgGeneric(ConfigType.CameraUsbCal, _ver);

            cfg["", "CfgName"] = "\"camera_usb\"";

            cfg["Camera", "Width"] = "2048";
            cfg["Camera", "Height"] = "2048";
            cfg["Camera", "FrameRate"] = "30.000000";
            cfg["Camera", "MinFrameRate"] = "5.000000";
            cfg["Camera", "ColorMode"] = "CBYCRY";
            cfg["Camera", "ShutterSpeed"] = "30";
            cfg["Camera", "ExposureMode"] = "ShutterPriority";
            cfg["Camera", "ServerProtocol"] = "tcp";
            cfg["Camera", "AzNALFrameDelay"] = "2";
            cfg["Camera", "ColorTemperature"] = "5000";
            cfg["Camera", "GammaCorrection"] = "1.0";

            cfg["Calibration", "LaserPositionX"] = "1024.000000";
            cfg["Calibration", "LaserPositionY"] = "1024.000000";
            cfg["Calibration", "ImageSensorAngleOffset"] = "0.000000";
            cfg["Calibration", "RangeMagSlope"] = "0.000000";
            cfg["Calibration", "RangeMagOffset"] = "6.20683E-05";
            cfg["Logger", "LoggerLevel"] = "2";

            return cfg;
        }

        // Load Environment parameters
        private CfgGeneric LoadEnvironment()
        {
            // Major 8 and above replace FiberLaserPD with InnerOvenHumidity and add Range Board
            // Temperatures, and FilterStatus needs Mec 10.5.8 or later. Each ADC entry holds two
            // comma-separated numbers as one text value.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Environment, _ver);

            cfg["", "CfgName"] = "\"environment\"";
            cfg["", "Broadcast"] = "true";
            cfg["", "BroadcastDelay"] = "5000";
            cfg["", "NumAverage"] = "10";
            cfg["Hygroclip", "PortNumber"] = "2";
            cfg["Hygroclip", "Enable"] = "true";
            cfg["Hygroclip", "EnvUpdateRate"] = "30000";
            cfg["ADC", "ControlPort"] = "0x300";
            cfg["ADC", "Enable"] = "true";
            cfg["ADC", "OuterOvenTemp"] = "0.100000000, -273.000000000";
            cfg["ADC", "InnerOvenTemp"] = "0.100000000, -273.000000000";
            cfg["ADC", "HeadTemp"] = "0.100000000, -273.000000000";
            cfg["ADC", "AirPressure"] = "0.183105470, 762.500000000";
            cfg["ADC", "IRLaserPD"] = "0.002441400, 0.000000000";
            if(cfg.FirmwareVersion.Major >= 8)
            {
                cfg["ADC", "InnerOvenHumidity"] = "0.000488280, 0.000000000";
            }
            else
            {
                cfg["ADC", "FiberLaserPD"] = "0.000488280, 0.000000000";
            }
            cfg["ADC", "FiberLaserCurrent"] = "0.002441400, 0.000000000";
            cfg["ADC", "IRLaserCurrent"] = "0.002441400, 0.000000000";
            cfg["ADC", "IRLaserTEC"] = "0.000488280, 0.000000000";
            cfg["ADC", "InnerOvenTEC"] = "0.000488280, 0.000000000";
            cfg["ADC", "OuterOvenTEC"] = "0.000488280, 0.000000000";
            cfg["ADC", "ExternalProbe01"] = "0.100000000, -273.000000000";
            cfg["ADC", "ExternalProbe02"] = "0.100000000, -273.000000000";
            cfg["ADC", "ExternalProbe03"] = "0.100000000, -273.000000000";
            cfg["ADC", "ExternalProbe04"] = "0.100000000, -273.000000000";
            cfg["ADC", "ExternalProbe05"] = "0.100000000, -273.000000000";
            cfg["ADC", "ExternalProbe06"] = "0.100000000, -273.000000000";
            cfg["ADC", "ExternalProbe07"] = "0.100000000, -273.000000000";
            cfg["ADC", "ExternalProbe08"] = "0.100000000, -273.000000000";
            cfg["ADC", "ExternalProbe09"] = "0.100000000, -273.000000000";
            cfg["ADC", "ExternalProbe10"] = "0.100000000, -273.000000000";
            cfg["ADC", "ExternalProbe11"] = "0.100000000, -273.000000000";
            cfg["ADC", "ExternalProbe12"] = "0.100000000, -273.000000000";
            cfg["ADC", "ExternalProbe13"] = "0.100000000, -273.000000000";
            cfg["ADC", "HygroTempCoeff"] = "100.000000000, -40.000000000";
            cfg["ADC", "HygroHumidCoeff"] = "100.000000000, 0.000000000";
            cfg["Warm Up", "Enable"] = "false";
            cfg["Warm Up", "StabilityBroadcast"] = "60000";
            cfg["Warm Up", "InnerOvenTempSpread"] = "0.3";
            cfg["Warm Up", "HeadTempSpread"] = "1.0";
            cfg["Warm Up", "StabilityTime"] = "900";

            if (cfg.FirmwareVersion.Major >= 8)
            {
                cfg["Range Board Temperatures", "Enable"] = "true";
            }

            if (cfg.FirmwareVersion >= new FirmwareVersion(ScannerType.Mec, 10, 5, 8))
            {
                cfg["FilterStatus", "FilterAttached"] = "true";
            }

            cfg["Logger", "LoggerLevel"] = "2";

            return cfg;
        }

        //Load Diagnostics parameters
        private CfgGeneric LoadDiagnostics()
        {
            // Diagnostics defaults: six monitored channels, each with the same six keys and
            // Enabled set to 0.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Diagnostics, _ver);

            cfg["", "CfgName"] = "\"diagnostics\"";
            cfg["Environment", "UpdatePeriod"] = "1000";
            cfg["Temperature - Air", "Enabled"] = "0";
            cfg["Temperature - Air", "FilterLength"] = "10";
            cfg["Temperature - Air", "MinValidValue"] = "4.400000";
            cfg["Temperature - Air", "MaxValidValue"] = "40.000000";
            cfg["Temperature - Air", "SettleLength"] = "1";
            cfg["Temperature - Air", "SettleThreshold"] = "10.000000";
            cfg["Temperature - Outer Oven", "Enabled"] = "0";
            cfg["Temperature - Outer Oven", "FilterLength"] = "10";
            cfg["Temperature - Outer Oven", "MinValidValue"] = "24.500000";
            cfg["Temperature - Outer Oven", "MaxValidValue"] = "26.500000";
            cfg["Temperature - Outer Oven", "SettleLength"] = "5";
            cfg["Temperature - Outer Oven", "SettleThreshold"] = "0.050000";
            cfg["Temperature - Inner Oven", "Enabled"] = "0";
            cfg["Temperature - Inner Oven", "FilterLength"] = "10";
            cfg["Temperature - Inner Oven", "MinValidValue"] = "23.500000";
            cfg["Temperature - Inner Oven", "MaxValidValue"] = "27.500000";
            cfg["Temperature - Inner Oven", "SettleLength"] = "5";
            cfg["Temperature - Inner Oven", "SettleThreshold"] = "0.050000";
            cfg["TEC - IR Laser", "Enabled"] = "0";
            cfg["TEC - IR Laser", "FilterLength"] = "10";
            cfg["TEC - IR Laser", "MinValidValue"] = "1.200000";
            cfg["TEC - IR Laser", "MaxValidValue"] = "1.300000";
            cfg["TEC - IR Laser", "SettleLength"] = "5";
            cfg["TEC - IR Laser", "SettleThreshold"] = "0.001000";
            cfg["TEC - Inner Oven", "Enabled"] = "0";
            cfg["TEC - Inner Oven", "FilterLength"] = "10";
            cfg["TEC - Inner Oven", "MinValidValue"] = "1.200000";
            cfg["TEC - Inner Oven", "MaxValidValue"] = "1.300000";
            cfg["TEC - Inner Oven", "SettleLength"] = "5";
            cfg["TEC - Inner Oven", "SettleThreshold"] = "0.001000";
            cfg["TEC - Outer Oven", "Enabled"] = "0";
            cfg["TEC - Outer Oven", "FilterLength"] = "10";
            cfg["TEC - Outer Oven", "MinValidValue"] = "1.200000";
            cfg["TEC - Outer Oven", "MaxValidValue"] = "1.300000";
            cfg["TEC - Outer Oven", "SettleLength"] = "5";
            cfg["TEC - Outer Oven", "SettleThreshold"] = "0.001000";

            return cfg;
        }

        // Load elevation home
        private CfgGeneric LoadElevationHome()
        {
            // Holds a single ElHome value of zero; a saved elevation_home.cfg supplies the real
            // one.
            CfgGeneric cfg = new CfgGeneric(ConfigType.CAL_ELEVATION_HOME, _ver);

            cfg["", "CfgName"] = "\"elevation_home\"";
            cfg["Position", "ElHome"] = "0.000000";

            return cfg;
        }

        // Load NetServer parameters
        private CfgGeneric LoadNetServer()
        {
            // Host Information/Type is the key LoadScannerType parses into ScannerType. This
            // default does not set the scanner type, because that comes only from saved files.
            // Major 8 and above add the oven, environment and hardware keys, and OverrideEnhanced
            // needs IdcVersion or later.
            CfgGeneric cfg = new CfgGeneric(ConfigType.NetServer, _ver);

            cfg["", "CfgName"] = "\"netserver\"";
            cfg["Host Information", "Type"] = "32";
            cfg["Scanner Information", "Type"] = "3";
            cfg["Scanner Information", "MceRev"] = "2";

            if (cfg.FirmwareVersion.Major >= 8)
            {
                cfg["Oven", "Model"] = "0";
                cfg["Environment", "Version"] = "1";
                // The Camera keys are written only for majors 8 and 9, since the outer check needs
                // at least 8 and this one needs below 10.
                if(cfg.FirmwareVersion.Major < 10)
                {
                    cfg["Camera", "CameraModel"] = "1";
                    cfg["Camera", "CameraLocation"] = "1";
                }
                cfg["Hardware", "HardwareFeatures"] = "0";
                cfg["Hardware", "RgCpldVersion"] = "0";
                cfg["Hardware", "McCpldVersion"] = "0";
            }

            if (cfg.FirmwareVersion >= IdcVersion)
            {
                cfg["Hardware", "OverrideEnhanced"] = "false";
            }

            cfg["Logger", "LoggerLevel"] = "2";

            return cfg;
        }

        // Load Red Laser parameters
        private CfgGeneric LoadRedLaser()
        {
            CfgGeneric cfg = new CfgGeneric(ConfigType.RedLaser, _ver);

            cfg["", "CfgName"] = "\"redlaser\"";
            cfg["Hardware", "ControlPort"] = "0x300";
            cfg["Hardware", "InfiberLaserPort"] = "0x301";
            cfg["Hardware", "Enabled"] = "true";
            cfg["Infiber Laser", "Intensity"] = "191";
            cfg["Infiber Laser", "MinIntensity"] = "0";
            cfg["Infiber Laser", "MaxIntensity"] = "255";
            cfg["Collimated Laser", "Mode"] = "5";
            cfg["Collimated Laser", "Installed"] = "false";
            cfg["Diagnostics", "Status"] = "1";
            cfg["Logger", "LoggerLevel"] = "2";

            return cfg;
        }

        // Load Supervisor parameters
        private CfgGeneric LoadSupervisor()
        {
            // Supervisor defaults for the top section, disk-space monitoring and debug, followed
            // by the task table.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Supervisor, _ver);

            cfg["", "CfgName"] = "\"Supervisor\"";
            cfg["", "PingDelay"] = "1000";
            cfg["", "PingTimeout"] = "1";
            cfg["", "LogFilePath"] = "\"log/supervisor.log\"";
            cfg["", "InstallPath"] = "\"/mv200\"";
            cfg["", "TaskFilter"] = "0x00000000";
            cfg["", "SeverityFilter"] = "0x00000000";
            cfg["", "ForceStdOut"] = "false";
            cfg["DiskSpaceMonitor", "DriveSizeWarn"] = "10.000000";
            cfg["DiskSpaceMonitor", "DriveSizeError"] = "5.000000";
            cfg["DiskSpaceMonitor", "DriveWarnCycle"] = "10.000000";
            cfg["Debug", "Verbose"] = "false";
            cfg["Debug", "LogEvents"] = "false";

            // Writes four keys for each of 32 task slots, Task0 to Task31 with unpadded indices,
            // 128 entries in all. Every slot starts empty and disabled.
            for (int i = 0; i < 32; i++)
            {
                cfg["Tasks", "Task" + i.ToString()] = "\"\"";
                cfg["Tasks", "Dependency" + i.ToString()] = "0x00000000";
                cfg["Tasks", "Enabled" + i.ToString()] = "false"; 
                cfg["Tasks", "Timeout" + i.ToString()] = "2000";
            }

            return cfg;
        }

        // Load DSP Helper parameters
        private CfgGeneric LoadDspHelper()
        {
            // AutoCameraFocus depends on the scanner type field, not the version. It is written
            // only when _scannerType sorts before Mec in ScannerType's underlying values.
            CfgGeneric cfg = new CfgGeneric(ConfigType.DspHelper, _ver);

            cfg["", "CfgName"] = "\"dsphelper\"";
            cfg["Scanner Parameters", "Position"] = "2.000000, 0.000000, 0.000000";
            cfg["Scanner Parameters", "FocusLimits"] = "2.000000, 8.000000";
            cfg["Scanner Parameters", "LatchVersion"] = "2";
            cfg["Scanner Parameters", "AngleTol"] = "0.00003490658";
            cfg["Laser Parameters", "RedFocus"] = "true";
            cfg["Laser Parameters", "LaserFocus"] = "1";
            cfg["Debug", "FocusDelay"] = "false";
            cfg["Debug", "AutoFocusPlot"] = "false";

            if (_scannerType < ScannerType.Mec)
            {
                cfg["AutoCameraFocus", "Enable"] = "true";
                cfg["AutoCameraFocus", "FocusWindowPerc"] = "0.100000";
                cfg["AutoCameraFocus", "MinimumAFRange"] = "1.750000";
            }

            cfg["Logger", "LoggerLevel"] = "2";

            return cfg;
        }

        // Load Basic Targeting parameters
        private void LoadBasicTargetSettings(ref CfgGeneric cfg)
        {
            // Shared base for the target loaders: DSP, scanner-angle and debug keys. A loader that
            // needs a different value assigns it after this call, and calling the base again
            // afterwards would reset it. Example: Surface ends with StackNum 16 and Mirror with
            // 128, while RefArm keeps 4 but replaces VLOMode.
            cfg["DSP Parameters", "Decimation"] = "132";
            cfg["DSP Parameters", "FilterLength"] = "0";
            cfg["DSP Parameters", "StackNum"] = "4";
            cfg["DSP Parameters", "OperatingParameters"] = "0";
            cfg["DSP Parameters", "PhaseEstimation"] = "0, 4096";
            cfg["DSP Parameters", "PhaseLength"] = "100, 100";
            cfg["DSP Parameters", "Debug"] = "0";
            cfg["DSP Parameters", "QualityIsMeanPower"] = "false";
            cfg["DSP Parameters", "VLOMode"] = "0x00014421";
            cfg["DSP Parameters", "WindowType"] = "0";
            cfg["DSP Parameters", "Interpolation"] = "0";
            cfg["DSP Parameters", "DopplerCorrection"] = "1";

            cfg["Scanner Parameters", "AngleTolerance"] = "1.745e-006";
            cfg["Scanner Parameters", "SettleTime"] = "1.00e-002";

            cfg["Debug", "DebugFilesFlag"] = "false";
            cfg["Debug", "CaptureOutput"] = "false";
            cfg["Debug", "PrintToScreen"] = "false";
        }

        // Load basic Tooling Ball parameters
        private void LoadBasicToolingBallSettings(ref CfgGeneric cfg)
        {
            // Runs the base settings itself, then lowers StackNum from 4 to 1 and adds the
            // tooling-ball debug, range, scan, fit, halo and retry keys.
            LoadBasicTargetSettings(ref cfg);

            cfg["DSP Parameters", "StackNum"] = "1";
            cfg["Debug", "FullBallData"] = "false";
            cfg["Debug", "TimingData"] = "false";
            cfg["Debug", "LogFile"] = "false";
            cfg["Debug", "SkipSpiral"] = "false";
            cfg["Debug", "SkipRange"] = "false";
            cfg["Debug", "RandomStart"] = "false";
            cfg["Debug", "RandomAzOffset"] = "180.000000";
            cfg["Debug", "RandomElOffset"] = "180.000000";
            cfg["Debug", "RandomFocusOffset"] = "100";
            cfg["Debug", "MaxScannerRetry"] = "3";
            cfg["Debug", "HomeFirst"] = "false";
            cfg["Debug", "DefocusBeam"] = "true";
            cfg["Debug", "FocusOffset"] = "0";
            cfg["Debug", "ReportMeasureQuality"] = "true";

            // SampleLag exists only for majors 7 and up.
            if (cfg.FirmwareVersion.Major >= 7)
                cfg["Debug", "SampleLag"] = "-2";

            cfg["Range Measurement", "NumberRangeMeasurements"] = "100";
            cfg["Range Measurement", "MaxRangeStd"] = "4.00e-003";
            cfg["Range Measurement", "DefaultRadius"] = "6.350000e-003";
            cfg["Range Measurement", "RangeStacking"] = "4";
            cfg["Range Measurement", "MaxAzStd"] = "5.0e-7";
            cfg["Range Measurement", "MaxElStd"] = "1.0e-6";
            cfg["Range Measurement", "LegacyPositionVerifyGetRange"] = "false";
            cfg["Range Measurement", "MaxOutlierPercent"] = "0.50";
            cfg["Spiral Scan", "PointSpacing"] = "2.00e-003";
            cfg["Spiral Scan", "LineSpacing"] = "1.00e-003";
            cfg["Spiral Scan", "MinMaxQualityTrigger"] = "92.00";
            cfg["Spiral Scan", "MinMaxQualitySlope"] = "-41.00";
            cfg["Spiral Scan", "Timeout"] = "20.00";
            cfg["W Scan", "ScanMetrology"] = "false";
            cfg["W Scan", "NumPasses"] = "1";
            cfg["W Scan", "PassPattern"] = "0";
            cfg["W Scan", "MaxWScans"] = "3";
            cfg["W Scan", "TolPeakQuality"] = "20";
            cfg["W Scan", "SweepPeakAlgorithm"] = "0";
            cfg["W Scan", "SegmentWidth"] = "5.00e-004";
            cfg["W Scan", "SegmentHeight"] = "1.00e-002";
            cfg["W Scan", "NumSegments"] = "20";
            cfg["W Scan", "PointsPerSegment"] = "25";
            cfg["W Scan", "Timeout"] = "20.00";
            cfg["Peak Criterion", "MinPeakQuality"] = "-100";
            cfg["Peak Criterion", "TolPeakAngle"] = "2.40e-003";
            cfg["Peak Criterion", "MinAngleSpread"] = "1.00e-003";
            cfg["Paraboloid Fit", "MinFitPoints"] = "100";
            cfg["Paraboloid Fit", "MaxFitStdPercent"] = "0.030";
            cfg["Paraboloid Fit", "MinScaleAz"] = "1.00e-007";
            cfg["Paraboloid Fit", "MaxScaleAz"] = "9.00e-007";
            cfg["Paraboloid Fit", "MinScaleEl"] = "1.00e-007";
            cfg["Paraboloid Fit", "MaxScaleEl"] = "9.00e-007";
            cfg["Halo Criterion", "MinHaloAngle"] = "2.40e-003";
            cfg["Halo Criterion", "MaxHaloAngle"] = "4.30e-003";
            cfg["Halo Criterion", "TolHaloQuality"] = "9.00";
            cfg["Halo Criterion", "MaxHaloPoints"] = "1000";
            cfg["Retry Attempt", "NumberOfRetries"] = "0";
            cfg["Retry Attempt", "AutoFocusHalfWidth"] = "0.02";
            cfg["Retry Attempt", "AutoFocusBeforeRetry"] = "false";
        }

        // Load Target Task parameters
        private CfgGeneric LoadTargetTask()
        {
            // The target task group is not built on the base settings; it carries only logging
            // switches and the logger level.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Target, _ver);

            cfg["", "CfgName"] = "\"target\"";
            cfg["Logging", "EnableTarget"] = "false";
            cfg["Logging", "PseudoVision"] = "false";
            cfg["Logging", "UpdatePeriod"] = "1000";
            cfg["Logger", "LoggerLevel"] = "2";

            return cfg;
        }

        // Load Surface parameters
        private CfgGeneric LoadSurfaceTarget()
        {
            // Surface is the base settings with StackNum raised from 4 to 16.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Surface, _ver);

            cfg["", "CfgName"] = "\"Surface\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["DSP Parameters", "StackNum"] = "16";

            return cfg;
        }

        // Load Surface Feed Forward parameters
        private CfgGeneric LoadSurfaceFFTarget()
        {
            // Feed-forward surface: the base settings, StackNum 16, and a DataAcquisition section
            // with near and far counts and a step size.
            CfgGeneric cfg = new CfgGeneric(ConfigType.SurfaceFF, _ver);

            cfg["", "CfgName"] = "\"surfaceff\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["DSP Parameters", "StackNum"] = "16";
            cfg["DataAcquisition", "ShowText"] = "false";
            cfg["DataAcquisition", "NearCounts"] = "50";
            cfg["DataAcquisition", "FarCounts"] = "50";
            cfg["DataAcquisition", "StepSize"] = "5";

            return cfg;
        }

        // Load Tooling Ball parameters
        private CfgGeneric LoadToolingBallTarget()
        {
            // The base settings run here and again inside LoadBasicToolingBallSettings. The second
            // run writes the same values, and StackNum then ends at 1.
            CfgGeneric cfg = new CfgGeneric(ConfigType.ToolingBall, _ver);

            cfg["", "CfgName"] = "\"Toolingball\"";

            LoadBasicTargetSettings(ref cfg);
            LoadBasicToolingBallSettings(ref cfg);

            return cfg;
        }

        // Load Tooling Ball Feed Forward parameters
        private CfgGeneric LoadToolingBallFFTarget()
        {
            // Same tooling-ball base as LoadToolingBallTarget, plus DataAcquisition and
            // Diagnostics sections.
            CfgGeneric cfg = new CfgGeneric(ConfigType.ToolingBallFF, _ver);

            cfg["", "CfgName"] = "\"ToolingballFF\"";

            LoadBasicTargetSettings(ref cfg);
            LoadBasicToolingBallSettings(ref cfg);

            cfg["DataAcquisition", "NearCounts"] = "50";
            cfg["DataAcquisition", "FarCounts"] = "50";
            cfg["DataAcquisition", "StepSize"] = "2";
            cfg["DataAcquisition", "Threshold"] = "5";
            cfg["DataAcquisition", "UseCenter"] = "false";
            cfg["Diagnostics", "FullSearch"] = "false";
            cfg["Diagnostics", "ShowPlots"] = "true";
            cfg["Diagnostics", "ShowText"] = "true";

            return cfg;
        }

        // Load Retroreflector parameters
        private CfgGeneric LoadRetroreflectorTarget()
        {
            // Retroreflector adds candidate, refinement and fit sections on top of the base
            // settings, and leaves StackNum at 4.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Retroreflector, _ver);

            cfg["", "CfgName"] = "\"Retroreflective\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Debug", "DebugData"] = "false";
            cfg["Retroreflector", "DefaultRadius"] = "6.350000e-003";
            cfg["Retroreflector", "RadiusFreedom"] = "1.200000e+000";
            cfg["Retroreflector", "RangePenetration"] = "0.000000";
            cfg["Candidate Scan", "MaxCenterIter"] = "1";
            cfg["Candidate Scan", "PointSpacing"] = "5.08e-004";
            cfg["Candidate Scan", "FilterLen"] = "3";
            cfg["Candidate Scan", "MinQualDiff"] = "20.000000";
            cfg["Refinement Scan", "MaxRefineIter"] = "3";
            cfg["Refinement Scan", "LenSwatch"] = "2.03e-003";
            cfg["Refinement Scan", "SpeedSwatch"] = "3.05e-003";
            cfg["Refinement Scan", "MinQualTol"] = "10.000000";
            cfg["Data Fit", "MaxFitIter"] = "2";
            cfg["Data Fit", "MaxFitErrStd"] = "1.02e-004";

            return cfg;
        }

        // Load Metrology parameters
        private CfgGeneric LoadMetrologyTarget()
        {
            // Metrology keeps the base settings and adds the enhanced-measure and one-dimensional
            // scan keys, with the enhanced modes off.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Metrology, _ver);

            cfg["", "CfgName"] = "\"Metrology\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["MetrologyScan", "EnhancedMeasureEnable"] = "false";
            cfg["MetrologyScan", "MaxEnhancedMeasureTrial"] = "3";
            cfg["OneDimensional", "EnhancedEnable"] = "false";
            cfg["OneDimensional", "UseAlgorithmOne"] = "false";
            cfg["OneDimensional", "QualityPercentage"] = "90.000000";
            cfg["OneDimensional", "TransverseScanDeg"] = "0.020000";
            cfg["OneDimensional", "PseudoVisionVelocity"] = "0.060000";
            cfg["OneDimensional", "Debug"] = "0";

            return cfg;
        }

        // Load PseudoVision parameters
        private CfgGeneric LoadPseudovisionTarget()
        {
            // Pseudovision adds debug switches, focus-tracking percentages and cluster-filter
            // values to the base settings.
            CfgGeneric cfg = new CfgGeneric(ConfigType.PseudoVision, _ver);

            cfg["", "CfgName"] = "\"pseudovision\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Debug", "Verbosity"] = "0";
            cfg["Debug", "Tracking"] = "0";
            cfg["Debug", "IgnoreMotionErrors"] = "false";
            cfg["Debug", "IgnoreBufferErrors"] = "false";
            cfg["Debug", "IgnoreNetErrors"] = "false";
            cfg["Debug", "WriteScanPoints"] = "false";
            cfg["Debug", "SkipInitialDelay"] = "false";
            cfg["Focus Tracking", "PercentOpticalDOF"] = "0.800000";
            cfg["Focus Tracking", "PercentDigitalDOF"] = "0.800000";
            cfg["Cluster Filter", "ClusterFilter"] = "0.000000";
            cfg["Cluster Filter", "PercentClusterFilter"] = "0.000000";

            return cfg;
        }

        // Load Trihedral Target parameters
        private CfgGeneric LoadTrihedralTarget()
        {
            // Trihedral raises StackNum to 16 and adds data collection and refinement sections;
            // the debug file paths are quoted text.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Trihedral, _ver);

            cfg["", "CfgName"] = "\"Trihedral\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["DSP Parameters", "StackNum"] = "16";
            cfg["Debug", "WriteFiles"] = "false";
            cfg["Debug", "RawDataFile"] = "\"log/tri.dat\"";
            cfg["Debug", "SegmentationDataFile"] = "\"log/segs.dat\"";
            cfg["Debug", "ShowPlots"] = "false";
            cfg["Debug", "ReadRawDataFile"] = "false";

            cfg["Data_Collection", "Radius"] = "0.025000";
            cfg["Data_Collection", "NumPoints"] = "800";
            cfg["Data_Collection", "SpeedFactor"] = "0.950000";
            cfg["Data_Refinement", "QualityThreshold"] = "0.500000";
            cfg["Data_Refinement", "FaceAngle"] = "1.919862";
            cfg["Data_Refinement", "Parallelism"] = "0.900000";
            cfg["Data_Refinement", "StripWidth"] = "0.005000";
            cfg["Data_Refinement", "InCount"] = "7";
            cfg["Data_Refinement", "OutCount"] = "3";
            cfg["Data_Refinement", "MinCount"] = "6";

            return cfg;
        }

        // Load Mirror parameters
        private CfgGeneric LoadMirrorTarget()
        {
            // Mirror overrides StackNum to 128 and adds a fixed focus stage position.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Mirror, _ver);

            cfg["", "CfgName"] = "\"Mirror\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["DSP Parameters", "StackNum"] = "128";
            cfg["Focus Parameters", "StagePosition"] = "3800";

            return cfg;
        }

        // Load Reference Arm parameters
        private CfgGeneric LoadRefArmTarget()
        {
            // Reference arm differs from the base settings only in its VLOMode value, which
            // replaces the base one.
            CfgGeneric cfg = new CfgGeneric(ConfigType.RefArm, _ver);

            cfg["", "CfgName"] = "\"Reference\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["DSP Parameters", "VLOMode"] = "0x00014424";

            return cfg;
        }

        // Load OtherLO parameters
        private CfgGeneric LoadOtherLOTarget()
        {
            // OtherLO is the base settings with StackNum 16.
            CfgGeneric cfg = new CfgGeneric(ConfigType.OtherLO, _ver);

            cfg["", "CfgName"] = "\"OtherLO\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["DSP Parameters", "StackNum"] = "16";

            return cfg;
        }

        // Load Surface Patch parameters
        private CfgGeneric LoadSurfacePatchTarget()
        {
            // Surface patch adds quality-search, patch, scan-option and return-value sections. Its
            // Quality Search keys match those of SVI and QSF apart from UsePVI.
            CfgGeneric cfg = new CfgGeneric(ConfigType.SurfacePatch, _ver);

            cfg["", "CfgName"] = "\"SurfacepatchTarget\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Debug", "FullDebugData"] = "false";
            cfg["Debug", "TimingData"] = "false";
            cfg["Debug", "MaxScannerRetry"] = "3";
            cfg["Debug", "ReportNominalAngle"] = "false";
            cfg["Debug", "DebugFile"] = "false";
            cfg["Quality Search", "MaxSearchIterations"] = "5";
            cfg["Quality Search", "ClusterBound"] = "0.000026";
            cfg["Quality Search", "NumSegments"] = "5";
            cfg["Quality Search", "PointsPerSegment"] = "10";
            cfg["Quality Search", "Timeout"] = "3.00";
            cfg["Quality Search", "UsePVI"] = "false";
            cfg["Surfacepatch Target", "PatchSize"] = "5.00e-003";
            cfg["Surfacepatch Target", "NumberGridRow"] = "3";
            cfg["Surfacepatch Target", "AutoFocusEveryPoint"] = "0";
            cfg["Scan Options", "dSpeed"] = "1.57e+000";
            cfg["Scan Options", "dTol"] = "1.74e-005";
            cfg["Scan Options", "bWrap"] = "false";
            cfg["Scan Options", "bQuiet"] = "false";
            cfg["Scan Options", "UseQsf"] = "true";
            cfg["Return Value Options", "PlaneNormalCloseToOrigin"] = "true";
            cfg["Return Value Options", "ErrorDetection"] = "false";
            cfg["Return Value Options", "ErrorTol"] = "1.00e-002";

            return cfg;
        }

        // Load SVI parameters
        private CfgGeneric LoadSVITarget()
        {
            // UsePVI appears in two sections here, true under Quality Search and false under Scan
            // Options; they are separate keys.
            CfgGeneric cfg = new CfgGeneric(ConfigType.SVI, _ver);

            cfg["", "CfgName"] = "\"SVI\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Debug", "FullDebugData"] = "false";
            cfg["Debug", "TimingData"] = "false";
            cfg["Debug", "MaxScannerRetry"] = "3";
            cfg["Debug", "ReportNominalAngle"] = "false";
            cfg["Quality Search", "MaxSearchIterations"] = "5";
            cfg["Quality Search", "ClusterBound"] = "0.000026";
            cfg["Quality Search", "NumSegments"] = "5";
            cfg["Quality Search", "PointsPerSegment"] = "10";
            cfg["Quality Search", "Timeout"] = "3.00";
            cfg["Quality Search", "UsePVI"] = "true";
            cfg["SVI Target", "MaxIterations"] = "5";
            cfg["SVI Target", "Tolerance"] = "0.001000";
            cfg["SVI Target", "AngleThreshold"] = "80.000000";
            cfg["Scan Options", "UseQsf"] = "true";
            cfg["Scan Options", "UsePVI"] = "false";
            cfg["Patch Fit", "ClusterAngle"] = "0.000000";
            cfg["Patch Fit", "FitPointsNum"] = "0";
            cfg["Patch Fit", "FitPointsAngle"] = "0.000000";

            return cfg;
        }

        // Load Edge parameters
        private CfgGeneric LoadEdgeTarget()
        {
            // Edge adds the edge, corner, oblivion and step parameter sections to the base
            // settings.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Edge, _ver);

            cfg["", "CfgName"] = "\"edge\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Debug", "WriteFiles"] = "false";
            cfg["Edge Parms", "W_Count"] = "3";
            cfg["Edge Parms", "W_Length"] = "0.010160";
            cfg["Edge Parms", "W_Width"] = "0.001016";
            cfg["Edge Parms", "W_Speed"] = "0.010000";
            cfg["Edge Parms", "W_Length_Sec"] = "0.002540";
            cfg["Edge Parms", "W_SpeedSec"] = "0.000762";
            cfg["Edge Parms", "Position_TotalChecks"] = "10";
            cfg["Edge Parms", "Position_Timeout"] = "10000.000000";
            cfg["Edge Parms", "Angle_Total"] = "0.000005";
            cfg["Edge Parms", "MinIndexRatio"] = "0.333000";
            cfg["Edge Parms", "MaxPlaneRefine"] = "5";
            cfg["Edge Parms", "BeamAngle"] = "0.000052";
            cfg["Edge Parms", "SweepDelay"] = "1000";
            cfg["Corner Parms", "MaxQualityDropOff"] = "10.000000";
            cfg["Corner Parms", "MinCornerQual"] = "40.000000";
            cfg["Corner Parms", "MaxCornerDist"] = "0.002540";
            cfg["Corner Parms", "MinExcRegion"] = "0.000127";
            cfg["Corner Parms", "MinLineAngle"] = "0.523599";
            cfg["Oblivion Parms", "MinOblQualDiff"] = "20.000000";
            cfg["Oblivion Parms", "MaxCandidateDist"] = "0.000508";
            cfg["Oblivion Parms", "MinQualTol"] = "5.000000";
            cfg["Oblivion Parms", "RequiredDropOff"] = "3.000000";
            cfg["Oblivion Parms", "MaxOblRatio"] = "3.000000";
            cfg["Step Parms", "MinStepQual"] = "40.000000";
            cfg["Step Parms", "MinStepDist"] = "0.002540";
            cfg["Step Parms", "MinPeak2Ratio"] = "15.000000";

            return cfg;
        }

        // Load Hole parameters
        private CfgGeneric LoadHoleTarget()
        {
            // Hole adds shared, rod, plane, ball and composite sections to the base settings.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Hole, _ver);

            cfg["", "CfgName"] = "\"hole\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Hole Shared", "HoleTargetVersion"] = "2";
            cfg["Hole Shared", "Stacking"] = "4";
            cfg["Hole Shared", "HoleSearchRadius"] = "0.010000";
            cfg["Hole Shared", "EdgeTolerance"] = "0.000254";
            cfg["Hole Rod", "NumEdgeMeasure"] = "4";
            cfg["Hole Rod", "MinScanWidth"] = "0.005000";
            cfg["Hole Plane", "NumPreMeasure"] = "100";
            cfg["Hole Plane", "MaxIter"] = "5";
            cfg["Hole Plane", "FineScan"] = "true";
            cfg["Hole Plane", "LineRadius"] = "0.000300";
            cfg["Hole Plane", "MinHoleDepth"] = "0.010000";
            cfg["Hole Ball", "NumEdges"] = "4";
            cfg["Hole Ball", "MaxHoleBallIter"] = "100";
            cfg["Hole Ball", "HoleRadiusPercent"] = "20.000000";
            cfg["Hole Ball", "RadiusToDetectFlat"] = "false";
            cfg["Composite Hole", "ProjectionType"] = "1";
            cfg["Composite Hole", "AngleEdgeSeperation"] = "0.436332";

            return cfg;
        }

        // Load Surface Enhanced parameters
        private CfgGeneric LoadSurfaceEnhancedTarget()
        {
            // QSF has the same debug and Quality Search keys as the surface patch group, with
            // UsePVI false.
            CfgGeneric cfg = new CfgGeneric(ConfigType.QSF, _ver);

            cfg["", "CfgName"] = "\"qsf\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Debug", "FullDebugData"] = "false";
            cfg["Debug", "TimingData"] = "false";
            cfg["Debug", "MaxScannerRetry"] = "3";
            cfg["Debug", "ReportNominalAngle"] = "false";
            cfg["Quality Search", "MaxSearchIterations"] = "5";
            cfg["Quality Search", "ClusterBound"] = "0.000026";
            cfg["Quality Search", "NumSegments"] = "5";
            cfg["Quality Search", "PointsPerSegment"] = "10";
            cfg["Quality Search", "Timeout"] = "3.00";
            cfg["Quality Search", "UsePVI"] = "false";

            return cfg;
        }

        // Load Stare parameters
        private CfgGeneric LoadStareTarget()
        {
            // Stare adds one scanning delay to the base settings.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Stare, _ver);

            cfg["", "CfgName"] = "\"Stare\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Scanning", "SweepDelay"] = "100";

            return cfg;
        }

        // Load Spiral parameters
        private CfgGeneric LoadSpiralTarget()
        {
            // Spiral and SpiralScan below write identical Spiral values; only the type and CfgName
            // differ.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Spiral, _ver);

            cfg["", "CfgName"] = "\"spiral\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Spiral", "PointSpacing"] = "1.745e-5";
            cfg["Spiral", "LineSpacing"] = "1.745e-4";
            cfg["Spiral", "Radius"] = "8.7266e-4";
            cfg["Spiral", "StartAngle"] = "0.00e+000";
            cfg["Spiral", "RadialOffSet"] = "0.00e+000";

            return cfg;
        }

        // Load Spiral Scan parameters
        private CfgGeneric LoadSpiralScanTarget()
        {
            CfgGeneric cfg = new CfgGeneric(ConfigType.SpiralScan, _ver);

            cfg["", "CfgName"] = "\"spiralscan\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Spiral", "PointSpacing"] = "1.745e-5";
            cfg["Spiral", "LineSpacing"] = "1.745e-4";
            cfg["Spiral", "Radius"] = "8.7266e-4";
            cfg["Spiral", "StartAngle"] = "0.00e+000";
            cfg["Spiral", "RadialOffSet"] = "0.00e+000";

            return cfg;
        }

        // Load SectionCut parameters
        private CfgGeneric LoadSectionCutTarget()
        {
            // Section cut adds a long list of debug switches, all off, and a General section;
            // DisplayUnits is unquoted text.
            CfgGeneric cfg = new CfgGeneric(ConfigType.SectionCut, _ver);

            cfg["", "CfgName"] = "\"sectioncut\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Debug", "WriteSectcutLog"] = "false";
            cfg["Debug", "WriteSectcutDat"] = "false";
            cfg["Debug", "ForceAutoFocus"] = "false";
            cfg["Debug", "PauseAlg1"] = "false";
            cfg["Debug", "NoAlgOneIntWithPlane"] = "false";
            cfg["Debug", "NoSectionCutTracking"] = "false";
            cfg["Debug", "InhibitAResync"] = "false";
            cfg["Debug", "NoNPeakSearch"] = "false";
            cfg["Debug", "UseApiAbortMove"] = "false";
            cfg["Debug", "CodesFor1st2Qual"] = "false";
            cfg["Debug", "WriteSectCutDiag"] = "false";
            cfg["Debug", "DebugPrintf"] = "false";
            cfg["Debug", "NoInitExamineChordHeight"] = "false";
            cfg["Debug", "NoSubsequentAlgorithmOne"] = "false";
            cfg["Debug", "ReturnAtLeastOnePoint"] = "false";
            cfg["Debug", "STATUS_FATAL_DEBUG4"] = "false";
            cfg["Debug", "DoAWriteError"] = "false";
            cfg["General", "AutoFocusDelta"] = "0.50";
            cfg["General", "CollectDataSleep"] = "100";
            cfg["General", "FirstPointSleep"] = "100";
            cfg["General", "GotoVelocity"] = "1.047198";
            cfg["General", "LimitCount"] = "10";
            cfg["General", "PseudoVisionVelocity"] = "0.001047";
            cfg["General", "PseudovisionStacking"] = "4";
            cfg["General", "PseudovisionDoppler"] = "1";
            cfg["General", "PostAbortSleep"] = "400";
            cfg["General", "TransverseScanDeg"] = "0.020";
            cfg["General", "MaxOffPlanePoints"] = "5";
            cfg["General", "DisplayUnits"] = "i";
            cfg["General", "Compensation"] = "1027";

            return cfg;
        }

        // Load EdgeSearch parameters
        private CfgGeneric LoadEdgeSearchTarget()
        {
            // Edge search adds one EdgeRod Target section; SearchRadius is stored exactly as
            // written, trailing space included.
            CfgGeneric cfg = new CfgGeneric(ConfigType.EdgeSearch, _ver);

            cfg["", "CfgName"] = "\"edgesearch\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["EdgeRod Target", "EdgeTolerance"] = "0.000200";
            cfg["EdgeRod Target", "MaxIter"] = "5";
            cfg["EdgeRod Target", "MinQuality"] = "30.000000";
            cfg["EdgeRod Target", "LineRadius"] = "0.000500";
            cfg["EdgeRod Target", "SearchRadius"] = "0.008000 ";
            cfg["EdgeRod Target", "NumPreMeasurement"] = "60";
            cfg["EdgeRod Target", "Stacking"] = "8";
            cfg["EdgeRod Target", "MinScanWidth"] = "0.000500";
            cfg["EdgeRod Target", "MaxPtsPerScan"] = "2000";
            cfg["EdgeRod Target", "AvgMaxQual"] = "false";

            return cfg;
        }

        // Load WScan parameters
        private CfgGeneric LoadWScanTarget()
        {
            // WScan adds three scan parameters to the base settings.
            CfgGeneric cfg = new CfgGeneric(ConfigType.WScan, _ver);

            cfg["", "CfgName"] = "\"wscan\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Wscan Parms", "NumLines"] = "6";
            cfg["Wscan Parms", "ScanSpeed"] = "0.000294";
            cfg["Wscan Parms", "WidthRatio"] = "1.000000";

            return cfg;
        }

        // Load Tape parameters
        private CfgGeneric LoadTapeTarget()
        {
            // Tape adds the tape identification and thickness keys to the base settings.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Tape, _ver);

            cfg["", "CfgName"] = "\"Tape\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Tape Target", "Tol"] = "0.000300";
            cfg["Tape Target", "MinDistOfTwoPts"] = "0.001000";
            cfg["Tape Target", "QBandWidth"] = "20.000000";
            cfg["Tape Target", "DensityRatio"] = "2.000000";
            cfg["Tape Target", "MinTapeIdentificationThreshold"] = "70.000000";
            cfg["Tape Target", "QualityGapTapeToSurface"] = "20.000000";
            cfg["Tape Target", "Stacking"] = "3";
            cfg["Tape Target", "TapeThickness"] = "0.000100";
            cfg["Tape Target", "MaxEdgeDistToTape"] = "0.002000";

            return cfg;
        }

        // Load track parameters
        private CfgGeneric LoadTrackTarget()
        {
            // Track adds scanning, reflection, prediction, intersection, compensation and
            // interpolation sections to the base settings.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Track, _ver);

            cfg["", "CfgName"] = "\"Track\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Debug", "DisplayMeasuredpoints"] = "false";
            cfg["Scanning", "Tol"] = "0.000200";
            cfg["Scanning", "Stacking"] = "2";
            cfg["Scanning", "Resolutionfactor"] = "2.000000";
            cfg["Scanning", "TapeWidth"] = "0.010000";
            cfg["Scanning", "MinDistOfTwoPts"] = "0.001000";
            cfg["Scanning", "Do2ndScan"] = "true";
            cfg["Scanning", "MaxScanLength"] = "10.000000";
            cfg["Scanning", "MaxPointsPerSide"] = "10000";
            cfg["Scanning", "PerpTermThresh"] = "0.010000";
            cfg["Reflection", "QBandWidth"] = "20.000000";
            cfg["Reflection", "MinTapeIdentificationThreshold"] = "70.000000";
            cfg["Reflection", "QualityGapTapeToSurface"] = "20.000000";
            cfg["Reflection", "MaxEdgeDistToTape"] = "0.002000";
            cfg["Prediction", "MaxSpaceOnLine"] = "0.020000";
            cfg["Prediction", "MinSpaceOnLine"] = "0.002000";
            cfg["Prediction", "MaxChordHeight"] = "0.001000";
            cfg["Prediction", "TrackDirectionToLeft"] = "true";
            cfg["Prediction", "NumPtforLineFit"] = "2";
            cfg["Intersection", "MinLengthForAngle"] = "0.005000";
            cfg["Intersection", "MaxLengthForAngle"] = "0.010000";
            cfg["Intersection", "MinIntersectionAngle"] = "0.785398";
            cfg["Intersection", "SkipInterSection"] = "true";
            cfg["Intersection", "SkipInterSectionScanRatio"] = "1.800000";
            cfg["Intersection", "SkipInterSectionEnableMinDist"] = "0.020000";
            cfg["Compensation", "TapeThickness"] = "0.000100";
            cfg["Interpolation", "NumBsplinePoint"] = "0";

            return cfg;
        }

        // Load scan lines parameters
        private CfgGeneric LoadScanLinesTarget()
        {
            // Scan lines adds one switch to the base settings.
            CfgGeneric cfg = new CfgGeneric(ConfigType.Lines, _ver);

            cfg["", "CfgName"] = "\"Scanlines\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Scanlines Target", "FocusEachLine"] = "true";

            return cfg;
        }

        // Load Fast Metrology parameters
        private CfgGeneric LoadFastMetrologyTarget()
        {
            // Fast metrology adds debug save switches, all off, plus segment and fit-statistics
            // sections.
            CfgGeneric cfg = new CfgGeneric(ConfigType.FastMetrology, _ver);

            cfg["", "CfgName"] = "\"fastmetrology\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Debug", "SaveCmdPoints"] = "false";
            cfg["Debug", "SaveWayPoints"] = "false";
            cfg["Debug", "SaveRawPoints"] = "false";
            cfg["Debug", "SaveShortSegs"] = "false";
            cfg["Debug", "SaveRangeStats"] = "false";
            cfg["Debug", "SaveRangeData"] = "false";
            cfg["Debug", "SaveDotProducts"] = "false";
            cfg["Debug", "SaveRangeFitData"] = "false";
            cfg["FastMetrologyTarget", "LongSegmentTime"] = "0.030000";
            cfg["FastMetrologyTarget", "LongSegmentMaxVel"] = "30.000000";
            cfg["FastMetrologyTarget", "RotationAngle"] = "1.000000";
            cfg["FastMetrologyTarget", "MinimumVelocity"] = "0.000100";
            cfg["FastMetrologyTarget", "CloseThreshSquared"] = "1e-009";
            cfg["FitStats", "SpreadTolerance"] = "0.800000";
            cfg["FitStats", "ErrorTolerance"] = "0.000100";
            cfg["FitStats", "MinPts"] = "7";
            cfg["FitStats", "PercentQToKeep"] = "90.000000";

            return cfg;
        }

        // Load Plane Vector Intersection parameters
        private CfgGeneric LoadPlaneVectorIntersectionTarget()
        {
            // PVI adds target, tolerance and user-input sections to the base settings.
            CfgGeneric cfg = new CfgGeneric(ConfigType.PVI, _ver);

            cfg["", "CfgName"] = "\"PVI\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["PVI Target", "MaxIterations"] = "1";
            cfg["PVI Target", "MinScanTimeOut"] = "5.000000";
            cfg["PVI Target", "ScanElevation"] = "true";
            cfg["Tolerances", "AngleThreshold"] = "80.000000";
            cfg["Tolerances", "Nom2MeasAngCheck"] = "80.000000";
            cfg["Tolerances", "PercentFiltered"] = "30.000000";
            cfg["Tolerances", "RangeFilterMultiplier"] = "2.500000";
            cfg["Tolerances", "RangeFilterRatio"] = "0.900000";
            cfg["Tolerances", "QualityFilter"] = "20.000000";
            cfg["User Input", "NumScanPts"] = "25";
            cfg["User Input", "BoxDimension"] = "0.003000";
            cfg["User Input", "DistanceThreshold"] = "0.003000";

            return cfg;
        }

        // Load Sphere Fit parameters
        private CfgGeneric LoadSphereFitTarget()
        {
            // Sphere fit adds target, tolerance, filtering and user-input sections to the base
            // settings.
            CfgGeneric cfg = new CfgGeneric(ConfigType.SphereFit, _ver);

            cfg["", "CfgName"] = "\"spherefit\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Sphere Fit Target", "MinScanTimeOut"] = "5.000000";
            cfg["Sphere Fit Target", "ScanElevation"] = "true";
            cfg["Sphere Fit Target", "StarScanPattern"] = "true";
            cfg["Tolerances", "QualityFilter"] = "50.000000";
            cfg["Filtering", "DefaultTBDiameter"] = "0.0381";
            cfg["Filtering", "AdvancedFilter"] = "true";
            cfg["Filtering", "UserFilters"] = "false";
            cfg["Filtering", "FitTolerance"] = "0.000275";
            cfg["Filtering", "FilterTolerance"] = "0.000550";
            cfg["User Input", "NumScanPts"] = "190";
            cfg["User Input", "NumScanLines"] = "9";
            cfg["User Input", "BoxDimensionRatio"] = "0.75";
            cfg["User Input", "StdMultiplier"] = "0.75";
            cfg["User Input", "WriteScanData"] = "false";

            return cfg;
        }

        // Load Gauging Engine parameters
        private CfgGeneric LoadGaugingEngine()
        {
            // The gauging engine is not built on the base settings, although it repeats the base
            // AngleTolerance and SettleTime values. Four separate IdcVersion checks add
            // travel-segment, debug, stacking, IDC and enhanced-filter keys. Example: for Mec
            // 10.4.3 every gated key is present, while a lower version gets only the ungated keys.
            CfgGeneric cfg = new CfgGeneric(ConfigType.GaugingEngine, _ver);

            cfg["", "CfgName"] = "\"gauging_engine\"";

            // Load Scanner Parameters
            cfg["Scanner Parameters", "AngleTolerance"] = "1.745e-006";
            cfg["Scanner Parameters", "SettleTime"] = "1.00e-002";

            // Load Travel Information
            cfg["Travel", "MaxTravelVelocity"] = "1.570796";
            cfg["Travel", "TravelAccFactor"] = "10.0";

            if (cfg.FirmwareVersion >= IdcVersion)
            {
                cfg["Travel", "TravelSegmentVelocity"] = "0.1";
                cfg["Travel", "TravelSegmentAccFactor"] = "100.0";
                cfg["Travel", "ScanSegmentAccFactor"] = "100.0";
            }

            // Load Debug Information
            cfg["Debug", "OutputResult"] = "true";

            if (cfg.FirmwareVersion >= IdcVersion)
                cfg["Debug", "WriteData"] = "false";

            // Load Retry Information
            cfg["Retry", "MaxRetryCount"] = "0";
            cfg["Retry", "PushRetryToFront"] = "true";

            // Load DSP Parameters
            cfg["DSP Parameters", "Stacking"] = "4";

            if (cfg.FirmwareVersion >= IdcVersion)
                cfg["DSP Parameters", "StackingMethod"] = "0";

            cfg["DSP Parameters", "Doppler"] = "1";

            if (cfg.FirmwareVersion >= IdcVersion)
            {
                // IDC method
                cfg["IDC", "IDCMethod"] = "2";
                cfg["IDC", "OptimizeVelThreshold"] = "50.0e-3";

                // Enhanced Filters
                cfg["Enhanced Filters", "WeightByQuality"] = "true";
                cfg["Enhanced Filters", "DetectStackStep"] = "true";
                cfg["Enhanced Filters", "StackStepThreshold"] = "5.0e-3";
                cfg["Enhanced Filters", "StackQualityThreshold"] = "35.0";
                cfg["Enhanced Filters", "EnableOutlierFilter"] = "true";
                cfg["Enhanced Filters", "OutlierFilterWindow"] = "3";
                cfg["Enhanced Filters", "EnableSmoothingFilter"] = "true";
                cfg["Enhanced Filters", "SmoothingFilterWindow"] = "3";
                cfg["Enhanced Filters", "StepWindow"] = "3";
                cfg["Enhanced Filters", "StepStdFactor"] = "1.0";
                cfg["Enhanced Filters", "StepPsFactor"] = "2.0";
                cfg["Enhanced Filters", "UseFixedStep"] = "true";
                cfg["Enhanced Filters", "FixedStepThreshold"] = "400.0e-6";
                cfg["Enhanced Filters", "CheckEndPointQualDelta"] = "false";
                cfg["Enhanced Filters", "EndPointQualThreshold"] = "10.0";
            }

            cfg["Logger", "LoggerLevel"] = "2";

            return cfg;
        }

        // Load Tooling Ball Defocus parameters
        private CfgGeneric LoadToolingBallDefocusTarget()
        {
            // Tooling-ball defocus uses only the base target settings, not the tooling-ball set,
            // so StackNum stays at 4, and it adds three data-collection keys.
            CfgGeneric cfg = new CfgGeneric(ConfigType.ToolingBallDefocus, _ver);

            cfg["", "CfgName"] = "\"toolingball_defocus\"";

            LoadBasicTargetSettings(ref cfg);

            cfg["Data Collection", "RangeOffset"] = "0.0";
            cfg["Data Collection", "SetupDelay"] = "50";
            cfg["Data Collection", "SampleSize"] = "100";

            return cfg;
        }

        #endregion
    }
}
