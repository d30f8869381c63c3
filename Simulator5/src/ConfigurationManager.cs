using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;

using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using AlbeNex.LR.Comm;
using AlbeNex.LR.FileTransfer;
using AlbeNex.LR.CabinetLib;
using Simulator;
using AlbeNex.LR.Common.IO;

namespace Simulator5
{
	class ConfigurationManager
	{
		#region Data members

		private FirmwareVersion _ver;
		private ScannerType _scannerType = ScannerType.LaserScanner;
		private List<ConfigObject> _cfgList = new List<ConfigObject>();
		private string _fileLocation = String.Empty;
		private ConfigType _commitType = ConfigType.Unknown;
		private CabOut _cabOut = null;

		#endregion

		#region Events

		public event EventHandler<CfgMgrReadWriteEventArgs> OnReadWrite;

		#endregion

		#region Class constructors

		public ConfigurationManager( FirmwareVersion ver )
		{
			// Get the scanner type that this server emulates (read from netserver.cfg file).
			LoadScannerType();
			if ( _scannerType != ScannerType.LaserScanner && _scannerType != ScannerType.Speed )
				_scannerType = ScannerType.LaserScanner; // Default.
												  // Get the firmware version in the right format. The firmware version contains both the version of the
												  // firmware as well as the scanner type.
			if ( ver.ScannerType != _scannerType )
				_ver = new FirmwareVersion( _scannerType, ver.Major, ver.Minor, ver.Revision, ver.ReleaseType );
			else
				_ver = ver;
			// Add all the sections and parameters you want to read/save
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.DspParms, "dsp" ),
							 LoadDspParms(), "dspparms.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.ScannerParms, "dsp" ),
							 LoadScannerParms(), "scanner.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.DdcParms, "dsp" ),
							 LoadDdcParms(), "ddc-96.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Compensation, "compensation" ),
							 LoadCompensation(), "compensation.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Waveform, "waveform" ),
							 LoadWaveform(), "waveform.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.WaveformDdcParms, "waveform" ),
							 LoadWaveformDdcParms(), "ddc-24.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Linearization, "waveform" ),
							 LoadLinearization(), "lin.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Camera, "camera" ),
							 LoadCamera(), "camera.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.CameraCalibration, "camera" ),
							 LoadCameraCal(), "cameracal.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Environment, "environment" ),
							 LoadEnvironment(), "environment.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Diagnostic, "diagnostic" ),
							 LoadDiagnostics(), "diagnostic.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.NetServer, "netserver" ),
							 LoadNetServer(), "netserver.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.RedLaser, "redlaser" ),
							 LoadRedLaser(), "redlaser.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Supervisor, "supervisor" ),
							 LoadSupervisor(), "supervisor.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.DspHelper, "dsphelper" ),
							 LoadDspHelper(), "dsphelper.cfg" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Surface, "target" ),
							 LoadSurfaceTarget(), "surface.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.SurfaceFF, "target" ),
							 LoadSurfaceFFTarget(), "surfaceff.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.ToolingBall, "target" ),
							LoadToolingBallTarget(), "toolingball.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.ToolingBallFF, "target" ),
							LoadToolingBallFFTarget(), "toolingballff.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Retroreflector, "target" ),
							 LoadRetroreflectorTarget(), "retroreflector.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Metrology, "target" ),
							 LoadMetrologyTarget(), "metrology.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Pseudovision, "target" ),
							 LoadPseudovisionTarget(), "pseudovision.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Trihedral, "target" ),
							 LoadTrihedralTarget(), "trihedral.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Mirror, "target" ),
							 LoadMirrorTarget(), "mirror.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.ReferenceArm, "target" ),
							 LoadRefArmTarget(), "referencearm.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.OtherLO, "target" ),
							LoadOtherLOTarget(), "otherlo.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.SurfacePatch, "target" ),
							 LoadSurfacePatchTarget(), "surfacepatch.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.SVI, "target" ),
							 LoadSVITarget(), "svi.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Edge, "target" ),
							 LoadEdgeTarget(), "edge.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Hole, "target" ),
							 LoadHoleTarget(), "hole.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.SurfaceEnhanced, "target" ),
							 LoadSurfaceEnhancedTarget(), "qsf.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Spiral, "target" ),
							 LoadSpiralTarget(), "spiral.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.SpiralScan, "target" ),
							 LoadSpiralScanTarget(), "spiralscan.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.SectionCut, "target" ),
							 LoadSectionCutTarget(), "sectioncut.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.EdgeSearch, "target" ),
							 LoadEdgeSearchTarget(), "edgesearch.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Wscan, "target" ),
							 LoadWScanTarget(), "wscan.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Tape, "target" ),
							 LoadTapeTarget(), "tape.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.Track, "target" ),
							 LoadTrackTarget(), "track.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.ScanLines, "target" ),
							 LoadScanLinesTarget(), "scanlines.tgt" ) );
			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.FastMetrology, "target" ),
							 LoadFastMetrologyTarget(), "fastmetrology.tgt" ) );

			_cfgList.Add( new ConfigObject( new ConfigId( ConfigType.PlaneVectorIntersection, "target" ),
							LoadPlaneVectorIntersectionTarget(), "pvi.tgt" ) );

			// Load the configuration file.
			LoadFromFile();
		}

		#endregion

		#region Class properties

		public List<ConfigId> ConfigIds
		{
			get
			{
				List<ConfigId> ids = new List<ConfigId>();
				for (int i = 0; i < _cfgList.Count; i++)
					ids.Add(_cfgList[i].ID);
				return ids;
			}
		}

		public ScannerType ScannerType
		{
			get
			{
				return _scannerType;
			}
		}

		#endregion

		#region Methods

		public bool CommitConfigObj( ConfigType type, CfgGeneric cfg )
		{
			bool ret = SetConfigObj( type, cfg );
			if ( ret )
				CommitToFile( type );
			return ret;
		}
		public bool SetConfigObj( ConfigType type, CfgGeneric cfg )
		{
			for ( int i = 0 ; i < _cfgList.Count ; i++ )
			{
				if ( _cfgList[i].ID.Id == type )
				{
					try
					{
						string[][] strList = _cfgList[i].CfgObj.GetEntryNames();
						for ( int j = 0 ; j < strList.Length ; j++ )
						{
							if ( cfg[strList[j][0], strList[j][1]] != string.Empty )
								_cfgList[i].CfgObj[strList[j][0], strList[j][1]] = cfg[strList[j][0], strList[j][1]];
						}
					}
					catch
					{
						_cfgList[i].CfgObj = cfg;
					}
					return true;
				}
			}
			return false;
		}
		public CfgGeneric GetConfigObj( ConfigType type )
		{
			CfgGeneric cfg = new CfgGeneric( type, _ver );
			for ( int i = 0 ; i < _cfgList.Count ; i++ )
			{
				if ( _cfgList[i].ID.Id == type )
					return _cfgList[i].CfgObj;
			}
			return cfg;
		}

		#endregion

		#region Load/Save

		public void LoadFromFile()
		{

			SystemSettings settings = SystemSettingsHandler.LoadSystemSettings();

#if !MV200_V3
			if ( string.IsNullOrEmpty( settings.G2SettingsLocation ) )
				return;

			if ( !File.Exists( settings.G2SettingsLocation ) && !Directory.Exists( settings.G2SettingsLocation ) )
				return;

			if ( File.Exists( settings.G2SettingsLocation ) )
			{
				CabIn ci = new CabIn();
				ci.Open( settings.G2SettingsLocation );
				ci.ExtractOpen += new ExtractOpenHandler( CabExtractOpen );
				ci.ExtractClose += new ExtractCloseHandler( CabExtractCloseRetrieve );
				ci.Extract();
				ci.ExtractOpen -= new ExtractOpenHandler( CabExtractOpen );
				ci.ExtractClose -= new ExtractCloseHandler( CabExtractCloseRetrieve );
				ci.Close();

				return;
			}

			// If we're here, it meams that the g2 settings type is G2SettingsFolder, so we need to
			// re-construct the folder path.
			string[] rgFiles2 = Directory.GetFiles( settings.G2SettingsLocation, "*.cfg", SearchOption.TopDirectoryOnly );
			string[] rgFiles3 = Directory.GetFiles( settings.G2SettingsLocation, "*.tgt", SearchOption.TopDirectoryOnly );

			List<string> fileList = new List<string>();
			if ( rgFiles2 != null )
				fileList.AddRange( rgFiles2 );
			if ( rgFiles3 != null )
				fileList.AddRange( rgFiles3 );

			try
			{
				FireReading();
				foreach ( string file in fileList )
				{
					using ( StreamReader sr2 = new StreamReader( file ) )
					{
						string strCfg = sr2.ReadToEnd();
						ConfigType currentCfgType = ConfigTypeFromFilename( Path.GetFileName( file ) );
						if ( currentCfgType != ConfigType.Unknown )
						{
							CfgGeneric cfg = new CfgGeneric( currentCfgType, _ver );
							if ( cfg.FromString( strCfg ) )
							{
								SetConfigObj( currentCfgType, cfg );
							}
						}
					}

				}
				FireIdle();
			}
			catch
			{
				FireError();
			}
#endif
		}

		private void LoadScannerType() // When instantiating the config manager the scanner type needs to be loaded!
		{
			SystemSettings settings = SystemSettingsHandler.LoadSystemSettings();

#if !MV200_V3
			if ( string.IsNullOrEmpty( settings.G2SettingsLocation ) )
				return;

			if ( !File.Exists( settings.G2SettingsLocation ) && !Directory.Exists( settings.G2SettingsLocation ) )
				return;

			if ( File.Exists( settings.G2SettingsLocation ) )
			{
				CabIn ci = new CabIn();
				ci.Open( settings.G2SettingsLocation );
				ci.ExtractOpen += new ExtractOpenHandler( CabExtractOpen );
				ci.ExtractClose += new ExtractCloseHandler( CabExtractCloseNetServer );
				ci.Extract();
				ci.ExtractOpen -= new ExtractOpenHandler( CabExtractOpen );
				ci.ExtractClose -= new ExtractCloseHandler( CabExtractCloseNetServer );
				ci.Close();

				return;
			}

			// If we're here, it meams that the g2 settings type is G2SettingsFolder, so we need to
			// re-construct the folder path.
			string[] rgFiles2 = Directory.GetFiles( settings.G2SettingsLocation, "*.cfg", SearchOption.TopDirectoryOnly );

			List<string> fileList = new List<string>();
			if ( rgFiles2 != null )
				fileList.AddRange( rgFiles2 );

			foreach ( string file in fileList )
			{
				ConfigType currentCfgType = Path.GetFileName( file ) == "netserver.cfg" ? ConfigType.NetServer : ConfigType.Unknown;
				if ( currentCfgType == ConfigType.NetServer )
				{
					try
					{
						FireReading();
						using ( StreamReader sr2 = new StreamReader( file ) )
						{
							string strCfg = sr2.ReadToEnd();
							CfgGeneric cfg = new CfgGeneric( currentCfgType, _ver );
							if ( cfg.FromString( strCfg ) )
							{
								_scannerType = (ScannerType)Int32.Parse( cfg["Host Information", "Type"] );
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
#endif
		}

		private void CommitToFile( ConfigType type )
		{
			SystemSettings settings = SystemSettingsHandler.LoadSystemSettings();

#if !MV200_V3
			if ( string.IsNullOrEmpty( settings.G2SettingsLocation ) )
				return;

			if ( !File.Exists( settings.G2SettingsLocation ) && !Directory.Exists( settings.G2SettingsLocation ) )
				return;

			if ( File.Exists( settings.G2SettingsLocation ) )
			{
				CabIn ci = new CabIn();
				ci.Open( settings.G2SettingsLocation );

				_cabOut = new CabOut();
				string tempCabFile = Path.GetTempFileName();
				_cabOut.Open( tempCabFile );

				ci.ExtractOpen += new ExtractOpenHandler( CabExtractOpenCommit );
				ci.ExtractClose += new ExtractCloseHandler( CabExtractCloseCommit );
				_commitType = type;
				ci.Extract();
				ci.ExtractOpen -= new ExtractOpenHandler( CabExtractOpenCommit );
				ci.ExtractClose -= new ExtractCloseHandler( CabExtractCloseCommit );
				ci.Close();
				_cabOut.Close();

				File.Copy( tempCabFile, settings.G2SettingsLocation, true );
				File.Delete( tempCabFile );

				return;
			}

			// If we're here, it meams that the g2 settings type is G2SettingsFolder, so we need to
			// re-construct the folder path.
			string[] rgFiles2 = Directory.GetFiles( settings.G2SettingsLocation, "*.cfg", SearchOption.TopDirectoryOnly );
			string[] rgFiles3 = Directory.GetFiles( settings.G2SettingsLocation, "*.tgt", SearchOption.TopDirectoryOnly );

			List<string> fileList = new List<string>();
			if ( rgFiles2 != null )
				fileList.AddRange( rgFiles2 );
			if ( rgFiles3 != null )
				fileList.AddRange( rgFiles3 );

			int index = 0;
			for ( ; index < _cfgList.Count ; index++ )
			{
				if ( _cfgList[index].ID.Id == type )
					break;
			}

			bool foundFile = false;
			for ( int i = 0 ; i < fileList.Count && !foundFile ; i++ )
			{
				if ( Path.GetFileName( fileList[i] ) == _cfgList[index].FileName )
				{
					foundFile = true; // No need to save more than once when we found the file.
					try
					{
						FireReading();
						using ( StreamWriter sw = new StreamWriter( fileList[i] ) )
						{
							sw.Write( _cfgList[index].CfgObj.ToString() );
						}
						FireIdle();
					}
					catch
					{
						FireError();
					}
				}
			}

			if ( settings.G2SettingsType == SystemSettingsType.Folder && !foundFile )
			{
				try
				{
					FireReading();
					using ( StreamWriter sw = new StreamWriter( Path.Combine( settings.G2SettingsLocation, _cfgList[index].FileName ) ) )
					{
						sw.Write( _cfgList[index].CfgObj.ToString() );
					}
					FireIdle();
				}
				catch
				{
					FireError();
				}
			}
#endif
		}

		#endregion

		#region Event triggers

		/// <summary>
		/// Event triggered, in case we're extracting a .cab file to find the configuration settings.
		/// </summary>
		private void CabExtractOpen( object sender, ExtractOpenHandlerEventArgs args )
		{
			// Extract to a temporary location.
			if ( args.StoreName.Contains( "cfg" ) || args.StoreName.Contains( "tgt" ) )
				args.FileName = Path.GetTempFileName();
		}

		private void CabExtractOpenCommit( object sender, ExtractOpenHandlerEventArgs args )
		{
			// Extract to a temporary location.
			args.FileName = Path.GetTempFileName();
		}

		/// <summary>
		/// Event triggered once the file retrieval is completed.
		/// </summary>
		private void CabExtractCloseRetrieve( object sender, ExtractCloseHandlerEventArgs args )
		{
			try
			{
				FireReading();
				using ( StreamReader sr = new StreamReader( args.FileName ) )
				{
					string strCfg = sr.ReadToEnd();
					ConfigType currentCfgType = ConfigTypeFromFilename( Path.GetFileName( args.StoreName ) );
					if ( currentCfgType != ConfigType.Unknown )
					{
						CfgGeneric cfg = new CfgGeneric( currentCfgType, _ver );
						if ( cfg.FromString( strCfg ) )
						{
							SetConfigObj( currentCfgType, cfg );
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
				if ( File.Exists( args.FileName ) )
					File.Delete( args.FileName );
			}
		}

		private void CabExtractCloseNetServer( object sender, ExtractCloseHandlerEventArgs args )
		{
			try
			{
				FireReading();
				using ( StreamReader sr = new StreamReader( args.FileName ) )
				{
					string strCfg = sr.ReadToEnd();
					ConfigType currentCfgType = Path.GetFileName( args.StoreName ) == "netserver.cfg" ? ConfigType.NetServer : ConfigType.Unknown;
					if ( currentCfgType == ConfigType.NetServer )
					{
						CfgGeneric cfg = new CfgGeneric( currentCfgType, _ver );
						if ( cfg.FromString( strCfg ) )
						{
							_scannerType = (ScannerType)Int32.Parse( cfg["Host Information", "Type"] );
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
				if ( File.Exists( args.FileName ) )
					File.Delete( args.FileName );
			}
		}

		/// <summary>
		/// Event triggered once the file extraction is complete.
		/// </summary>
		private void CabExtractCloseCommit( object sender, ExtractCloseHandlerEventArgs args )
		{
			try
			{
				FireWriting();
				// With each file extracted, check if it requires being commited again.
				ConfigType currentCfgType = ConfigTypeFromFilename( Path.GetFileName( args.StoreName ) );
				if ( currentCfgType == _commitType )
				{
					// If so, extract it again from our configuration list to the commit file.
					for ( int i = 0 ; i < _cfgList.Count ; i++ )
					{
						if ( _cfgList[i].ID.Id == currentCfgType )
						{
							using ( StreamWriter sw = new StreamWriter( args.FileName ) )
							{
								sw.Write( _cfgList[i].CfgObj.ToString() );
								break;
							}
						}
					}
				}
				_cabOut.AddFile( args.FileName, args.StoreName );
				FireIdle();
			}
			catch
			{
				FireError();
			}
			finally
			{
				if ( File.Exists( args.FileName ) )
					File.Delete( args.FileName );
			}
		}

		#endregion

		#region Private methods

		private ConfigType ConfigTypeFromFilename( string fileName )
		{
			for ( int i = 0 ; i < _cfgList.Count ; i++ )
			{
				if ( _cfgList[i].FileName == fileName )
					return _cfgList[i].ID.Id;
			}
			return ConfigType.Unknown;
		}

		private void FireReading()
		{
			if ( null != OnReadWrite )
				OnReadWrite( this, new CfgMgrReadWriteEventArgs( CfgMgrState.Reading ) );
		}
		private void FireWriting()
		{
			if ( null != OnReadWrite )
				OnReadWrite( this, new CfgMgrReadWriteEventArgs( CfgMgrState.Writing ) );
		}
		private void FireError()
		{
			if ( null != OnReadWrite )
				OnReadWrite( this, new CfgMgrReadWriteEventArgs( CfgMgrState.Error ) );
		}
		private void FireIdle()
		{
			if ( null != OnReadWrite )
				OnReadWrite( this, new CfgMgrReadWriteEventArgs( CfgMgrState.Idle ) );
		}

		#endregion

		#region Cfg load helpers - these emulate a netserver_config object

		private CfgGeneric LoadDspParms()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.DspParms, _ver );

			obj[""/*ignored*/, "CfgName"] = "\"DspParms\"";
			obj[""/*ignored*/, "Hardware"] = "1"/*DSP Board(0: 1Rev1, 1: 2Rev1)*/;
			obj[""/*ignored*/, "Decimation"] = "24";
			obj[""/*ignored*/, "Samples_per_sweep"] = "835";
			obj[""/*ignored*/, "A_D_sources"] = "0, 0, 0";
			obj[""/*ignored*/, "Mixing_frequencies"] = "4.533676, 4.533676, 3.000000";
			obj[""/*ignored*/, "Sweeps_per_peak"] = "100";
			obj[""/*ignored*/, "Phase_starts"] = "0, 100";
			obj[""/*ignored*/, "Phase_lengths"] = "100, 100";
			obj[""/*ignored*/, "VLO_mode"] = "0x00014421";
			obj[""/*ignored*/, "Window_Type"] = "0"/*FFT window type (0: Hanning, 1: Hamming)*/;
			obj[""/*ignored*/, "FFT_size"] = "1024"/*FFT Size (1024 or 2048)*/;

			obj[""/*ignored*/, "Debug"] = "0x00000040";
			obj[""/*ignored*/, "QualityIsMeanPower"] = "false"/*Determine quality using Mean power*/;
			obj[""/*ignored*/, "OpParms"] = "0x00000000"/*Operating Parameters (0x00000002 is primary and 0x00008000 is HR1000 and 0x00040000 is needed for LCG)*/;

			// Triggers
			obj[""/*ignored*/, "Triggers"] = "27456, 20064, 2496, 20064";

			obj["Boot_up", "Boot_Order"] = "1, 3, 4, 6, 5, 2";
			obj["Boot_up", "NumToSync"] = "6";
			obj["Files", "DSP_A"] = "\"../sharc/base/Gate.ldr\"";
			obj["Files", "DSP_B"] = "\"../sharc/base/DspFft.ldr\"";
			obj["Files", "DSP_C"] = "\"../sharc/base/vlo.ldr\"";
			obj["Files", "DSP_D"] = "\"../sharc/base/Stack2.ldr\"";
			obj["Files", "DSP_E"] = "\"../sharc/base/Stack1.ldr\"";
			obj["Files", "DSP_F"] = "\"../sharc/base/StackRef.ldr\"";
			obj["Files", "Map_File"] = "\"../sharc/base/Gate.map\"";
			obj["Files", "DDC_Config"] = "\"\"";
			obj["Files", "DataFilePath"] = "\"log\"";
			obj["Debug", "GenFiles"] = "false";
			obj["Debug", "WriteUpSweepToExtMem"] = "true";
			obj["Debug", "WriteDnSweepToExtMem"] = "false";
			obj["Debug", "WritePriToExtMem"] = "true";
			obj["Debug", "WriteSecToExtMem"] = "false";
			obj["Debug", "WriteRefToExtMem"] = "false";
			obj["Debug", "WriteExtMemSeconds"] = "12.500000";
			obj["Debug", "PercentFftBinsToDisplay"] = "100";
			obj["Debug", "WriteRefArmTS"] = "false";
			obj["Debug", "AutoFocus"] = "false"/*Turns the ball autofocus on post scan*/;
			obj["Debug", "TimeScannerCmds"] = "0, 0, 0, 0, 0, 0, 0";
			obj["NoiseTol", "Tol_Resolve"] = "20.000000"/*(not used anymore? - Pre-FFT noise tol for calc'ed phase*/;
			obj["LoSwitch", "ControlPort"] = "0x300";
			obj["LoSwitch", "DigInISAReg"] = "0x306";
			obj["LoSwitch", "DigOutISAReg"] = "0x307";
			obj["LoSwitch", "Mode"] = "0";
			obj["LoSwitch", "SwitchEnable"] = "false";
			return obj;
		}

		private CfgGeneric LoadScannerParms()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.ScannerParms, _ver );

			obj[""/*ignored*/, "CfgName"] = "\"ScannerParms\"";
			obj["Position", "AzHome"] = "0.000000" /*Home position in azimuth (rad)*/;
			obj["Position", "ElHome"] = "-1.570796" /*Home position in elevation (rad)*/;
			obj["Position", "Velocity"] = "1.570796"/*Velocity of ball motion in azimuth and elevation (rad/s)*/;
			obj["Position", "Az"] = "0.000000"/*Current position in azimuth (rad)*/;
			obj["Position", "El"] = "0.000000"/*Current position in elevation (rad)*/;
			obj["Position", "AngleTol"] = "1.745e-5"/*Angle tolerance (rad)*/;
			obj["Position", "TimeTol"] = "0.010000"/*Settling time tolerance (s)*/;
			obj["Position", "MaxAz"] = "3.228859"/*Maximum position in azimuth (rad)*/;
			obj["Position", "MaxEl"] = "6.283185"/*Maximum position in elevation (rad)*/;
			obj["Position", "EncoderType"] = "1"/*Type of encoders (0/1/2: optical/slip ring/pot)*/;
			obj["Position", "MCEType"] = "0"/*Type of MCE (0/1: Motion Control Electronics Rev1/Rev2)*/;

			obj["Focus", "MaxFocus"] = "8.000000"/*Maximum focus distance (m)*/;
			obj["Focus", "MinFocus"] = "2.000000"/*Minimum focus distance (m)*/;
			obj["Focus", "MaxStage"] = "6250" /*Maximum stage position (integer)*/;
			obj["Focus", "MinStage"] = "0"/*Minimum stage position (integer)*/;
			obj["Focus", "Current"] = "2000" /*Current stage position (integer)*/;
			obj["Focus", "IrFocusConst1"] = "-5100.000000"/*Focus constant used to define scanner focus distance to ir DAC conversion */;
			obj["Focus", "IrFocusConst2"] = "0.150000"/*Focus constant used to define scanner focus distance to ir DAC conversion  */;
			obj["Focus", "IrFocusConst3"] = "5850.000000"/*Focus constant used to define scanner focus distance to ir DAC conversion  */;
			obj["Focus", "RedFocusConst1"] = "-4750.000000"/*Focus constant used to define scanner focus distance to red DAC conversion  */;
			obj["Focus", "RedFocusConst2"] = "0.120000"/*Focus constant used to define scanner focus distance to red DAC conversion  */;
			obj["Focus", "RedFocusConst3"] = "6150.000000"/*Focus constant used to define scanner focus distance to red DAC conversion  */;

			obj["Control_Parameters_AZ", "Az0"] = "300" /*Gain*/;
			obj["Control_Parameters_AZ", "Az1"] = "20" /*R*/;
			obj["Control_Parameters_AZ", "Az2"] = "4500" /*V*/;
			obj["Control_Parameters_AZ", "Az3"] = "50" /*Gain*/;
			obj["Control_Parameters_AZ", "Az4"] = "0" /* LVL*/;
			obj["Control_Parameters_AZ", "Az5"] = "32767" /*LVU*/;
			obj["Control_Parameters_AZ", "Az6"] = "0" /* IMTL*/;
			obj["Control_Parameters_AZ", "Az7"] = "32767" /*IMTU*/;
			obj["Control_Parameters_AZ", "Az8"] = "-7" /*PTS*/;
			obj["Control_Parameters_AZ", "Az9"] = "0" /*S*/;
			obj["Control_Parameters_EL", "El0"] = "75";
			obj["Control_Parameters_EL", "El1"] = "8";
			obj["Control_Parameters_EL", "El2"] = "250";
			obj["Control_Parameters_EL", "El3"] = "0";
			obj["Control_Parameters_EL", "El4"] = "0";
			obj["Control_Parameters_EL", "El5"] = "32767";
			obj["Control_Parameters_EL", "El6"] = "0";
			obj["Control_Parameters_EL", "El7"] = "32767";
			obj["Control_Parameters_EL", "El8"] = "-7";
			obj["Control_Parameters_EL", "El9"] = "0";
			obj["Control_Parameters_Focus", "Focus0"] = "4000";
			obj["Control_Parameters_Focus", "Focus1"] = "100";
			obj["Control_Parameters_Focus", "Focus2"] = "15000";
			obj["Control_Parameters_Focus", "Focus3"] = "0";
			obj["Control_Parameters_Focus", "Focus4"] = "0";
			obj["Control_Parameters_Focus", "Focus5"] = "32767";
			obj["Control_Parameters_Focus", "Focus6"] = "0";
			obj["Control_Parameters_Focus", "Focus7"] = "32767";
			obj["Control_Parameters_Focus", "Focus8"] = "-4";
			obj["Control_Parameters_Focus", "Focus9"] = "0";

			obj["Special_Mods", "Fake_Range_Measurement"] = "false";
			obj["Special_Mods", "ScannerConnected"] = "true";
			obj["Special_Mods", "MoveToDebugLevel"] = "0";
			obj["Special_Mods", "MoveLensWithUserPattern"] = "false";
			obj["Special_Mods", "UserPatternMessages"] = "false";

			obj["TimeOut", "JitterBand"] = "20"/*ms, network jitter bandwidth*/;
			obj["TimeOut", "JitterFactor"] = "2.000000"/*no units, scale factor used to calculate SCAN timeout*/;
			obj["TimeOut", "MinJitterTime"] = "300" /*ms, Minimum time before we timeout*/;
			obj["TimeOut", "MinTimeout"] = "0.500000"/*default value for timeout (was broken because timeout didn't take minjitter into account)*/;
			obj["TimeOut", "TimeOutFactor"] = "3.000000"/*no units, scale factor used to calculate SCAN timeout*/;

			return obj;
		}

		private CfgGeneric LoadDdcParms()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.DdcParms, _ver );
			LoadDdcParms( ref obj );
			return obj;
		}
		private CfgGeneric LoadWaveformDdcParms()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.WaveformDdcParms, _ver );
			LoadDdcParms( ref obj );
			return obj;
		}
		private void LoadDdcParms( ref CfgGeneric cfg )
		{
			cfg["", /*ignored*/ "CfgName"] = "\"DdcParms\""/*freeform name*/;

			cfg["", /*ignored*/ "Decimation"] = "96"/*CIC Filter deciation rate*/;
			cfg["", /*ignored*/ "Sample_Freq"] = "25.000000"/*Sample frequency converted digtal to analog*/;
			cfg["", /*ignored*/ "Cutoff_Freq"] = "0.130000"/*Low-pass filter cut-off frequecy*/;
			cfg["Control_Registers", /*ignored*/ "Control_regs"] = "14"/*Number of registers to initialize in configure*/;
			cfg["Control_Registers", /*ignored*/ "Order"] = "0, 3, 4, 7, 8, 9, 16, 17, 19, 20, 27, 5, 6, 24"/*Order to write registers (value is register address)*/;

			for ( int i = 0 ; i < 28 ; i++ )
				cfg["Control_Registers", /*ignored*/ "Register[" + i.ToString( "D2" ) + "]"] = "0x00000000";

			cfg["Control_Registers", /*ignored*/ "Register[00]"] = "0x00198281";
			cfg["Control_Registers", /*ignored*/ "Register[05]"] = "0x00000001";
			cfg["Control_Registers", /*ignored*/ "Register[06]"] = "0x00000001";
			cfg["Control_Registers", /*ignored*/ "Register[07]"] = "0x002846FF";
			cfg["Control_Registers", /*ignored*/ "Register[16]"] = "0x00000008";
			cfg["Control_Registers", /*ignored*/ "Register[19]"] = "0x02200000";
			cfg["Control_Registers", /*ignored*/ "Register[20]"] = "0x00070000";
			cfg["Control_Registers", /*ignored*/ "Register[27]"] = "0x00000278";
			cfg["FIR", /*ignored*/ "FIR_coefficients"] = "128"/*Number of FIR coefficinets*/;
			cfg["FIR", /*ignored*/ "Coefficient[000]"] = "0.104567735";
			cfg["FIR", /*ignored*/ "Coefficient[001]"] = "0.102681053";
			cfg["FIR", /*ignored*/ "Coefficient[002]"] = "0.097144712";
			cfg["FIR", /*ignored*/ "Coefficient[003]"] = "0.088320073";
			cfg["FIR", /*ignored*/ "Coefficient[004]"] = "0.076777710";
			cfg["FIR", /*ignored*/ "Coefficient[005]"] = "0.063252769";
			cfg["FIR", /*ignored*/ "Coefficient[006]"] = "0.048587960";
			cfg["FIR", /*ignored*/ "Coefficient[007]"] = "0.033669115";
			cfg["FIR", /*ignored*/ "Coefficient[008]"] = "0.019358732";
			cfg["FIR", /*ignored*/ "Coefficient[009]"] = "0.006433140";
			cfg["FIR", /*ignored*/ "Coefficient[010]"] = "-0.004471613";
			cfg["FIR", /*ignored*/ "Coefficient[011]"] = "-0.012900818";
			cfg["FIR", /*ignored*/ "Coefficient[012]"] = "-0.018606090";
			cfg["FIR", /*ignored*/ "Coefficient[013]"] = "-0.021552678";
			cfg["FIR", /*ignored*/ "Coefficient[014]"] = "-0.021909141";
			cfg["FIR", /*ignored*/ "Coefficient[015]"] = "-0.020020952";
			cfg["FIR", /*ignored*/ "Coefficient[016]"] = "-0.016370955";
			cfg["FIR", /*ignored*/ "Coefficient[017]"] = "-0.011530643";
			cfg["FIR", /*ignored*/ "Coefficient[018]"] = "-0.006106927";
			cfg["FIR", /*ignored*/ "Coefficient[019]"] = "-0.000689191";
			cfg["FIR", /*ignored*/ "Coefficient[020]"] = "0.004198709";
			cfg["FIR", /*ignored*/ "Coefficient[021]"] = "0.008137586";
			cfg["FIR", /*ignored*/ "Coefficient[022]"] = "0.010840232";
			cfg["FIR", /*ignored*/ "Coefficient[023]"] = "0.012165139";
			cfg["FIR", /*ignored*/ "Coefficient[024]"] = "0.012116258";
			cfg["FIR", /*ignored*/ "Coefficient[025]"] = "0.010829658";
			cfg["FIR", /*ignored*/ "Coefficient[026]"] = "0.008549149";
			cfg["FIR", /*ignored*/ "Coefficient[027]"] = "0.005593850";
			cfg["FIR", /*ignored*/ "Coefficient[028]"] = "0.002321213";
			cfg["FIR", /*ignored*/ "Coefficient[029]"] = "-0.000910701";
			cfg["FIR", /*ignored*/ "Coefficient[030]"] = "-0.003778106";
			cfg["FIR", /*ignored*/ "Coefficient[031]"] = "-0.006020417";
			cfg["FIR", /*ignored*/ "Coefficient[032]"] = "-0.007460863";
			cfg["FIR", /*ignored*/ "Coefficient[033]"] = "-0.008017368";
			cfg["FIR", /*ignored*/ "Coefficient[034]"] = "-0.007703352";
			cfg["FIR", /*ignored*/ "Coefficient[035]"] = "-0.006619052";
			cfg["FIR", /*ignored*/ "Coefficient[036]"] = "-0.004934887";
			cfg["FIR", /*ignored*/ "Coefficient[037]"] = "-0.002869067";
			cfg["FIR", /*ignored*/ "Coefficient[038]"] = "-0.000662060";
			cfg["FIR", /*ignored*/ "Coefficient[039]"] = "0.001449329";
			cfg["FIR", /*ignored*/ "Coefficient[040]"] = "0.003255639";
			cfg["FIR", /*ignored*/ "Coefficient[041]"] = "0.004593986";
			cfg["FIR", /*ignored*/ "Coefficient[042]"] = "0.005361222";
			cfg["FIR", /*ignored*/ "Coefficient[043]"] = "0.005520109";
			cfg["FIR", /*ignored*/ "Coefficient[044]"] = "0.005098361";
			cfg["FIR", /*ignored*/ "Coefficient[045]"] = "0.004181166";
			cfg["FIR", /*ignored*/ "Coefficient[046]"] = "0.002898366";
			cfg["FIR", /*ignored*/ "Coefficient[047]"] = "0.001407993";
			cfg["FIR", /*ignored*/ "Coefficient[048]"] = "-0.000121913";
			cfg["FIR", /*ignored*/ "Coefficient[049]"] = "-0.001531241";
			cfg["FIR", /*ignored*/ "Coefficient[050]"] = "-0.002683664";
			cfg["FIR", /*ignored*/ "Coefficient[051]"] = "-0.003478941";
			cfg["FIR", /*ignored*/ "Coefficient[052]"] = "-0.003860655";
			cfg["FIR", /*ignored*/ "Coefficient[053]"] = "-0.003818893";
			cfg["FIR", /*ignored*/ "Coefficient[054]"] = "-0.003387966";
			cfg["FIR", /*ignored*/ "Coefficient[055]"] = "-0.002639736";
			cfg["FIR", /*ignored*/ "Coefficient[056]"] = "-0.001673548";
			cfg["FIR", /*ignored*/ "Coefficient[057]"] = "-0.000604049";
			cfg["FIR", /*ignored*/ "Coefficient[058]"] = "0.000451701";
			cfg["FIR", /*ignored*/ "Coefficient[059]"] = "0.001386448";
			cfg["FIR", /*ignored*/ "Coefficient[060]"] = "0.002113075";
			cfg["FIR", /*ignored*/ "Coefficient[061]"] = "0.002572110";
			cfg["FIR", /*ignored*/ "Coefficient[062]"] = "0.002735845";
			cfg["FIR", /*ignored*/ "Coefficient[063]"] = "0.002608868";
			cfg["FIR", /*ignored*/ "Coefficient[064]"] = "0.002225244";
			cfg["FIR", /*ignored*/ "Coefficient[065]"] = "0.001642828";
			cfg["FIR", /*ignored*/ "Coefficient[066]"] = "0.000935594";
			cfg["FIR", /*ignored*/ "Coefficient[067]"] = "0.000184804";
			cfg["FIR", /*ignored*/ "Coefficient[068]"] = "-0.000529838";
			cfg["FIR", /*ignored*/ "Coefficient[069]"] = "-0.001138297";
			cfg["FIR", /*ignored*/ "Coefficient[070]"] = "-0.001586617";
			cfg["FIR", /*ignored*/ "Coefficient[071]"] = "-0.001841264";
			cfg["FIR", /*ignored*/ "Coefficient[072]"] = "-0.001890997";
			cfg["FIR", /*ignored*/ "Coefficient[073]"] = "-0.001746289";
			cfg["FIR", /*ignored*/ "Coefficient[074]"] = "-0.001436609";
			cfg["FIR", /*ignored*/ "Coefficient[075]"] = "-0.001005905";
			cfg["FIR", /*ignored*/ "Coefficient[076]"] = "-0.000506990";
			cfg["FIR", /*ignored*/ "Coefficient[077]"] = "0.000004531";
			cfg["FIR", /*ignored*/ "Coefficient[078]"] = "0.000476173";
			cfg["FIR", /*ignored*/ "Coefficient[079]"] = "0.000863645";
			cfg["FIR", /*ignored*/ "Coefficient[080]"] = "0.001134688";
			cfg["FIR", /*ignored*/ "Coefficient[081]"] = "0.001271393";
			cfg["FIR", /*ignored*/ "Coefficient[082]"] = "0.001270818";
			cfg["FIR", /*ignored*/ "Coefficient[083]"] = "0.001144055";
			cfg["FIR", /*ignored*/ "Coefficient[084]"] = "0.000913956";
			cfg["FIR", /*ignored*/ "Coefficient[085]"] = "0.000611825";
			cfg["FIR", /*ignored*/ "Coefficient[086]"] = "0.000273554";
			cfg["FIR", /*ignored*/ "Coefficient[087]"] = "-0.000064363";
			cfg["FIR", /*ignored*/ "Coefficient[088]"] = "-0.000368545";
			cfg["FIR", /*ignored*/ "Coefficient[089]"] = "-0.000611795";
			cfg["FIR", /*ignored*/ "Coefficient[090]"] = "-0.000775262";
			cfg["FIR", /*ignored*/ "Coefficient[091]"] = "-0.000849576";
			cfg["FIR", /*ignored*/ "Coefficient[092]"] = "-0.000834935";
			cfg["FIR", /*ignored*/ "Coefficient[093]"] = "-0.000740227";
			cfg["FIR", /*ignored*/ "Coefficient[094]"] = "-0.000581356";
			cfg["FIR", /*ignored*/ "Coefficient[095]"] = "-0.000379052";
			cfg["FIR", /*ignored*/ "Coefficient[096]"] = "-0.000156403";
			cfg["FIR", /*ignored*/ "Coefficient[097]"] = "0.000063596";
			cfg["FIR", /*ignored*/ "Coefficient[098]"] = "0.000260258";
			cfg["FIR", /*ignored*/ "Coefficient[099]"] = "0.000416939";
			cfg["FIR", /*ignored*/ "Coefficient[100]"] = "0.000522222";
			cfg["FIR", /*ignored*/ "Coefficient[101]"] = "0.000570461";
			cfg["FIR", /*ignored*/ "Coefficient[102]"] = "0.000561714";
			cfg["FIR", /*ignored*/ "Coefficient[103]"] = "0.000501131";
			cfg["FIR", /*ignored*/ "Coefficient[104]"] = "0.000397924";
			cfg["FIR", /*ignored*/ "Coefficient[105]"] = "0.000264069";
			cfg["FIR", /*ignored*/ "Coefficient[106]"] = "0.000112906";
			cfg["FIR", /*ignored*/ "Coefficient[107]"] = "-0.000042226";
			cfg["FIR", /*ignored*/ "Coefficient[108]"] = "-0.000189189";
			cfg["FIR", /*ignored*/ "Coefficient[109]"] = "-0.000317966";
			cfg["FIR", /*ignored*/ "Coefficient[110]"] = "-0.000421271";
			cfg["FIR", /*ignored*/ "Coefficient[111]"] = "-0.000494813";
			cfg["FIR", /*ignored*/ "Coefficient[112]"] = "-0.000537254";
			cfg["FIR", /*ignored*/ "Coefficient[113]"] = "-0.000549895";
			cfg["FIR", /*ignored*/ "Coefficient[114]"] = "-0.000536163";
			cfg["FIR", /*ignored*/ "Coefficient[115]"] = "-0.000500979";
			cfg["FIR", /*ignored*/ "Coefficient[116]"] = "-0.000450090";
			cfg["FIR", /*ignored*/ "Coefficient[117]"] = "-0.000389436";
			cfg["FIR", /*ignored*/ "Coefficient[118]"] = "-0.000324608";
			cfg["FIR", /*ignored*/ "Coefficient[119]"] = "-0.000260427";
			cfg["FIR", /*ignored*/ "Coefficient[120]"] = "-0.000200685";
			cfg["FIR", /*ignored*/ "Coefficient[121]"] = "-0.000148014";
			cfg["FIR", /*ignored*/ "Coefficient[122]"] = "-0.000103912";
			cfg["FIR", /*ignored*/ "Coefficient[123]"] = "-0.000068834";
			cfg["FIR", /*ignored*/ "Coefficient[124]"] = "-0.000042524";
			cfg["FIR", /*ignored*/ "Coefficient[125]"] = "-0.000023467";
			cfg["FIR", /*ignored*/ "Coefficient[126]"] = "-0.000013539";
			cfg["FIR", /*ignored*/ "Coefficient[127]"] = "-0.000001834";

			return;
		}

		private CfgGeneric LoadCompensation()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.Compensation, _ver );

			obj[""/*ignored*/, "CfgName"] = "\"compensation\"" /*freeform name*/;
			obj["Range Calibration Information", "Date"] = "\"\"" /*Date range was calibrated*/;
			obj["Range Calibration Information", "Environment"] = "0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000" /*Environmmental conditions during range calibration*/;
			obj["Quick Compensation Information", "Date"] = "\"\"" /*Date quick compensation was calibrated*/;
			obj["Quick Compensation Information", "Environment"] = "0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000" /*Environmmental conditions during quick compensation*/;
			obj["Full Compensation Information", "Date"] = "\"\"" /*Date full compensation was calibrated*/;
			obj["Full Compensation Information", "Environment"] = "0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000" /*Environmmental conditions during full compensation*/;
			obj["Complete Compensation Information", "Date"] = "\"\"" /*Date complete compensation was calibrated*/;
			obj["Complete Compensation Information", "Environment"] = "0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000, 0.000" /*Environmmental conditions during complete compensation*/;

			obj["Environment", "StandardPressure"] = "1000.000000" /*Ambient pressure for standard environmental conditions (s.t.p.)*/;
			obj["Environment", "StandardTemperature"] = "21.000000" /*Ambient temperature for standard environmental conditions (s.t.p.)*/;
			obj["Environment", "StandardHumidity"] = "10.000000" /*Ambient humidity for standard environmental conditions (s.t.p.)*/;
			obj["Environment", "StandardHeadTemperature"] = "25.000000" /*Head temperature for standard environmental conditions (s.t.p.)*/;
			obj["Environment", "CalibrationPressure"] = "1000.000000" /*Ambient pressure for calibration environmental conditions (c.t.p.)*/;
			obj["Environment", "CalibrationTemperature"] = "21.000000" /*Ambient temperature for calibration environmental conditions (c.t.p.)*/;
			obj["Environment", "CalibrationHumidity"] = "10.000000" /*Ambient humidity for calibration environmental conditions (c.t.p.)*/;
			obj["Environment", "CalibrationHeadTemperature"] = "25.000000" /*Head temperature for calibration environmental conditions (c.t.p.)*/;
			obj["Environment", "UpdatePeriod"] = "1000" /*Update period for environmental conditions measurements (ms)*/;
			obj["Environment", "EnableCompensation"] = "true" /*Enable environmental compensation*/;

			obj["Structure Characteristics", "HeadLength"] = "0.560000"/*Optical head length*/;
			obj["Structure Characteristics", "HeadThermalExpansion"] = "2.360000e-005" /*Optical head thermal expansion coefficient*/;
			obj["Structure Characteristics", "HeadMinElevation"] = "-1.047198" /*Optical head low elevation value*/;
			obj["Structure Characteristics", "HeadMaxElevation"] = "1.047198" /*Optical head high elevation value*/;
			obj["Structure Characteristics", "OutsideFiberLength"] = "0.750000" /*Optical offset internal to the optical head*/;
			obj["Structure Characteristics", "FiberThermalExpansion"] = "8.600000e-006" /*Optical fiber thermal expansion coefficient*/;

			//footer
			obj["Hardware", "FiberLengths"] = "4.000000000, 8.500000000, 15.500000000, 22.500000000, 29.500000000, 36.500000000, 43.500000000";
			obj["Hardware", "SampleFrequency"] = "25.000000000";
			obj["Hardware", "HzPerMeter"] = "0.575000000";
			obj["Hardware", "ReferenceArmFrequency"] = "2.300000000";

			//scanner
			obj["Scanner Model", "A1"] = "0.000000e+000";
			obj["Scanner Model", "A2"] = "0.000000e+000";
			obj["Scanner Model", "A3"] = "0.000000e+000";
			obj["Scanner Model", "Ax"] = "0.000000e+000";
			obj["Scanner Model", "Ay"] = "0.000000e+000";
			obj["Scanner Model", "D1"] = "0.000000e+000";
			obj["Scanner Model", "D2"] = "0.000000e+000";
			obj["Scanner Model", "X0"] = "0.000000e+000";
			obj["Scanner Model", "Y0"] = "0.000000e+000";
			obj["Scanner Model", "A1_s"] = "0.000000e+000";
			obj["Scanner Model", "A2_s"] = "0.000000e+000";
			obj["Scanner Model", "A3_s"] = "0.000000e+000";
			obj["Scanner Model", "Ax_s"] = "0.000000e+000";
			obj["Scanner Model", "Ay_s"] = "0.000000e+000";
			obj["Scanner Model", "D2_s"] = "0.000000e+000";

			obj["Scanner Model", "A1_A1"] = "0.000000e+000";
			obj["Scanner Model", "A1_B1"] = "0.000000e+000";
			obj["Scanner Model", "A1_A2"] = "0.000000e+000";
			obj["Scanner Model", "A1_B2"] = "0.000000e+000";
			obj["Scanner Model", "A1_A2_s"] = "0.000000e+000";
			obj["Scanner Model", "A1_B2_s"] = "0.000000e+000";
			obj["Scanner Model", "A1_A3"] = "0.000000e+000";
			obj["Scanner Model", "A1_B3"] = "0.000000e+000";
			obj["Scanner Model", "A1_A4"] = "0.000000e+000";
			obj["Scanner Model", "A1_B4"] = "0.000000e+000";
			obj["Scanner Model", "A1_A5"] = "0.000000e+000";
			obj["Scanner Model", "A1_B5"] = "0.000000e+000";
			obj["Scanner Model", "A1_A6"] = "0.000000e+000";
			obj["Scanner Model", "A1_B6"] = "0.000000e+000";
			obj["Scanner Model", "A1_A7"] = "0.000000e+000";
			obj["Scanner Model", "A1_B7"] = "0.000000e+000";
			obj["Scanner Model", "A1_A8"] = "0.000000e+000";
			obj["Scanner Model", "A1_B8"] = "0.000000e+000";
			obj["Scanner Model", "A1_A9"] = "0.000000e+000";
			obj["Scanner Model", "A1_B9"] = "0.000000e+000";

			obj["Scanner Model", "A2_A1"] = "0.000000e+000";
			obj["Scanner Model", "A2_B1"] = "0.000000e+000";
			obj["Scanner Model", "A2_A3"] = "0.000000e+000";
			obj["Scanner Model", "A2_B3"] = "0.000000e+000";
			obj["Scanner Model", "A2_A5"] = "0.000000e+000";
			obj["Scanner Model", "A2_B5"] = "0.000000e+000";
			obj["Scanner Model", "A2_A7"] = "0.000000e+000";
			obj["Scanner Model", "A2_B7"] = "0.000000e+000";
			obj["Scanner Model", "A2_A9"] = "0.000000e+000";
			obj["Scanner Model", "A2_B9"] = "0.000000e+000";

			obj["Scanner Model", "A3_A1"] = "0.000000e+000";
			obj["Scanner Model", "A3_B1"] = "0.000000e+000";
			obj["Scanner Model", "A3_A2"] = "0.000000e+000";
			obj["Scanner Model", "A3_B2"] = "0.000000e+000";
			obj["Scanner Model", "A3_A2_s"] = "0.000000e+000";
			obj["Scanner Model", "A3_B2_s"] = "0.000000e+000";
			obj["Scanner Model", "A3_A3"] = "0.000000e+000";
			obj["Scanner Model", "A3_B3"] = "0.000000e+000";
			obj["Scanner Model", "A3_A4"] = "0.000000e+000";
			obj["Scanner Model", "A3_B4"] = "0.000000e+000";
			obj["Scanner Model", "A3_A5"] = "0.000000e+000";
			obj["Scanner Model", "A3_B5"] = "0.000000e+000";
			obj["Scanner Model", "A3_A6"] = "0.000000e+000";
			obj["Scanner Model", "A3_B6"] = "0.000000e+000";
			obj["Scanner Model", "A3_A7"] = "0.000000e+000";
			obj["Scanner Model", "A3_B7"] = "0.000000e+000";
			obj["Scanner Model", "A3_A8"] = "0.000000e+000";
			obj["Scanner Model", "A3_B8"] = "0.000000e+000";
			obj["Scanner Model", "A3_A9"] = "0.000000e+000";
			obj["Scanner Model", "A3_B9"] = "0.000000e+000";

			obj["Scanner Model", "D2_A1"] = "0.000000e+000";
			obj["Scanner Model", "D2_B1"] = "0.000000e+000";
			obj["Scanner Model", "D2_A2"] = "0.000000e+000";
			obj["Scanner Model", "D2_B2"] = "0.000000e+000";

			obj["Scanner Model", "Az_7AzC"] = "0.000000e+000";
			obj["Scanner Model", "Az_7AzS"] = "0.000000e+000";
			obj["Scanner Model", "Az_8AzC"] = "0.000000e+000";
			obj["Scanner Model", "Az_8AzS"] = "0.000000e+000";
			obj["Scanner Model", "Az_9AzC"] = "0.000000e+000";
			obj["Scanner Model", "Az_9AzS"] = "0.000000e+000";
			obj["Scanner Model", "Az_AzC"] = "0.000000e+000";
			obj["Scanner Model", "Az_AzS"] = "0.000000e+000";
			obj["Scanner Model", "Az_AzC_s"] = "0.000000e+000";
			obj["Scanner Model", "Az_AzS_s"] = "0.000000e+000";
			obj["Scanner Model", "Az_2AzC"] = "0.000000e+000";
			obj["Scanner Model", "Az_2AzS"] = "0.000000e+000";
			obj["Scanner Model", "Az_3AzC"] = "0.000000e+000";
			obj["Scanner Model", "Az_3AzS"] = "0.000000e+000";
			obj["Scanner Model", "Az_4AzC"] = "0.000000e+000";
			obj["Scanner Model", "Az_4AzS"] = "0.000000e+000";
			obj["Scanner Model", "Az_5AzC"] = "0.000000e+000";
			obj["Scanner Model", "Az_5AzS"] = "0.000000e+000";
			obj["Scanner Model", "Az_6AzC"] = "0.000000e+000";
			obj["Scanner Model", "Az_6AzS"] = "0.000000e+000";

			obj["Scanner Model", "El_2AzC"] = "0.000000e+000";
			obj["Scanner Model", "El_2AzS"] = "0.000000e+000";
			obj["Scanner Model", "El_2AzC_s"] = "0.000000e+000";
			obj["Scanner Model", "El_2AzS_s"] = "0.000000e+000";
			obj["Scanner Model", "El_4AzC"] = "0.000000e+000";
			obj["Scanner Model", "El_4AzS"] = "0.000000e+000";
			obj["Scanner Model", "El_6AzC"] = "0.000000e+000";
			obj["Scanner Model", "El_6AzS"] = "0.000000e+000";
			obj["Scanner Model", "El_8AzC"] = "0.000000e+000";
			obj["Scanner Model", "El_8AzS"] = "0.000000e+000";
			obj["Scanner Model", "El_ElS"] = "0.000000e+000";
			obj["Scanner Model", "El_ElC"] = "0.000000e+000";
			obj["Scanner Model", "El_ElS_s"] = "0.000000e+000";
			obj["Scanner Model", "El_ElC_s"] = "0.000000e+000";

			// SSC model params
			obj["Scanner Model", "A+"] = "0.000000e+000";
			obj["Scanner Model", "B+"] = "0.000000e+000";
			obj["Scanner Model", "D+"] = "0.000000e+000";
			obj["Scanner Model", "A-"] = "0.000000e+000";
			obj["Scanner Model", "B-"] = "0.000000e+000";
			obj["Scanner Model", "C-"] = "0.000000e+000";
			obj["Scanner Model", "D-"] = "0.000000e+000";
			obj["Scanner Model", "Tc"] = "6.800000e+001";

			obj["Scanner Model", "EnableCompensation"] = "false";
			obj["Scanner Model", "EnableT_Compensation"] = "false";

			obj["MercuryEncoderCorrection", "EnableCorrection"] = "false";
			obj["MercuryEncoderCorrection", "Az_Lines"] = "18000";

			obj["MercuryEncoderCorrection", "AZ_K"] = "0.000000e+000";
			obj["MercuryEncoderCorrection", "AZ_A"] = "0.000000e+000, 0.000000e+000, 0.000000e+000, 0.000000e+000";
			obj["MercuryEncoderCorrection", "AZ_B"] = "0.000000e+000, 0.000000e+000, 0.000000e+000, 0.000000e+000";
			obj["MercuryEncoderCorrection", "El_Lines"] = "8192";

			obj["MercuryEncoderCorrection", "EL_K"] = "0.000000e+000";
			obj["MercuryEncoderCorrection", "EL_A"] = "0.000000e+000, 0.000000e+000, 0.000000e+000, 0.000000e+000";
			obj["MercuryEncoderCorrection", "EL_B"] = "0.000000e+000, 0.000000e+000, 0.000000e+000, 0.000000e+000";

			obj["MercuryEncoderCorrection", "WriteFiles"] = "false";

			obj["IR-Red laser alignment", "AngularOffset"] = "0.000000" /*Value for angular offset*/;
			obj["IR-Red laser alignment", "PhaseAngle"] = "0.000000" /*Value for phase angle*/;
			obj["IR-Red laser alignment", "EnableCompensation"] = "false" /*Enable IR-Red laser angular alignment*/;
			obj["Self test constants", "MirrorQualityThreshold"] = "60.000000" /*Mirror quality threshold*/;
			obj["Self test constants", "CurrentMirrorOffset"] = "0.000000" /*Current mirror offset*/;
			obj["Self test constants", "MirrorOffsetThreshold"] = "0.020000" /*Mirror offset threshold*/;
			obj["Self test constants", "MirrorStdThreshold"] = "0.000050" /*Mirror standard deviation threshold*/;
			obj["Self test constants", "RefArmQualityThreshold"] = "90.000000" /*Ref arm quality threshold*/;

			obj["SSG Encoder Model", "EnableCompensation"] = "false" /*Enable SSG Encoder scanner model compensation*/;
			obj["SSG Encoder Model", "AzimuthHome"] = "0.000000" /*Encoder count at Azimuth home position*/;
			obj["SSG Encoder Model", "ElevationHome"] = "0.000000" /*Encoder count at Elevation home position*/;

			obj["SSG Encoder Model", "Alpha2_S1"] = "0.000000e+000";
			obj["SSG Encoder Model", "Alpha2_C1"] = "0.000000e+000";
			obj["SSG Encoder Model", "Alpha2_S2"] = "0.000000e+000";
			obj["SSG Encoder Model", "Alpha2_C2"] = "0.000000e+000";
			obj["SSG Encoder Model", "Alpha2_S3"] = "0.000000e+000";
			obj["SSG Encoder Model", "Alpha2_C3"] = "0.000000e+000";
			obj["SSG Encoder Model", "Alpha2_S4"] = "0.000000e+000";
			obj["SSG Encoder Model", "Alpha2_C4"] = "0.000000e+000";
			obj["SSG Encoder Model", "Beta2_S1"] = "0.000000e+000";
			obj["SSG Encoder Model", "Beta2_C1"] = "0.000000e+000";
			obj["SSG Encoder Model", "Beta2_S2"] = "0.000000e+000";
			obj["SSG Encoder Model", "Beta2_C2"] = "0.000000e+000";
			obj["SSG Encoder Model", "Beta2_S3"] = "0.000000e+000";
			obj["SSG Encoder Model", "Beta2_C3"] = "0.000000e+000";
			obj["SSG Encoder Model", "Beta2_S4"] = "0.000000e+000";
			obj["SSG Encoder Model", "Beta2_C4"] = "0.000000e+000";

			obj["SSG Kinematics Model", "EnableCompensation"] = "false" /*Enable SSG V25 toling ball kinematics compensation*/;
			obj["SSG Kinematics Model", "D1"] = "0.000000e+000";
			obj["SSG Kinematics Model", "D2"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Alpha1"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Alpha3"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaTheta_Con"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaTheta_S1"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaTheta_C1"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaTheta_S2"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaTheta_C2"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaTheta_S3"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaTheta_C3"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaTheta_S4"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaTheta_C4"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Theta_Con"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Theta_S1"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Theta_C1"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Theta_S2"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Theta_C2"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Theta_S3"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Theta_C3"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Theta_S4"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Theta_C4"] = "0.000000e+000";
			obj["SSG Kinematics Model", "H"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Xi_Con"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Xi_S1"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Xi_C1"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Xi_S2"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Xi_C2"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Xi_S3"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Xi_C3"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Xi_S4"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Xi_C4"] = "0.000000e+000";
			obj["SSG Kinematics Model", "X0"] = "0.000000e+000";
			obj["SSG Kinematics Model", "Y0"] = "0.000000e+000";
			obj["SSG Kinematics Model", "GammaSinBeta"] = "0.000000e+000";
			obj["SSG Kinematics Model", "GammaCosBeta"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaZ_Con"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaZ_S1"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaZ_C1"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaZ_S2"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaZ_C2"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaZ_S3"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaZ_C3"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaZ_S4"] = "0.000000e+000";
			obj["SSG Kinematics Model", "DeltaZ_C4"] = "0.000000e+000";

			return obj;
		}

		private CfgGeneric LoadWaveform()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.Waveform, _ver );

			// header
			obj[""/*ignored*/, "CfgName"] = "\"waveform\""/*freeform name*/;
			obj["Waveform Board", "Revision"] = "1.000000"/*Revision of waveform board*/;
			obj["Waveform Board", "WaveformSource"] = "0"/*(SanMar only) Waveform source (0/1: File/DAC)*/;
			obj["Waveform Board", "WaveformValDC"] = "0"/*(SanMar only) Waveform DC level setting (0 - 65535)*/;
			obj["Waveform Board", "WaveformFile"] = "\"settings/mv200.wav\"";
			obj["Waveform Board", "BackupWaveformFile"] = "\"settings/mv200.bak\"";
			obj["Waveform Board", "UpSweepTrigger"] = "2496"/*FPGA value at start of upsweep*/;
			obj["Waveform Board", "UpSweepLength"] = "19992"/*Number of points in upsweep*/;
			obj["Waveform Board", "DownSweepTrigger"] = "27504"/*FPGA value at start of downsweep*/;
			obj["Waveform Board", "DownSweepLength"] = "19992"/*Number of points in downsweep*/;

			// Diagnostics
			obj["Diagnostics", "LinearityBroadcast"] = "true"/*Broadcast linearity measurements*/;
			obj["Diagnostics", "LinearityBroadcastDelay"] = "30000"/*Delay between broadcasts of linearity measurements (ms)*/;
			obj["Diagnostics", "Status"] = "1"/*Diagnostic mode (OFF/ON)*/;

			// Motherboard DSP parameters
			obj["DSP", "ImageFile"] = "\"../sharc/base/waveform.ldr\"";
			obj["DSP", "MapFile"] = "\"../sharc/base/waveform.map\"";
			obj["DSP", "Debug"] = "0"/*Debug mode (use DspConfigure())*/;

			// Waveform board FPGA parameters
			obj["FPGA", "Enable"] = "true"/*Enable the waveform board FPGA*/;
			obj["FPGA", "PortAddress"] = "0x300";
			obj["FPGA", "CodeFile"] = "\"settings/rs232if.bin\"";

			// DDC parameters
			obj["DDC Information", "InputChannel"] = "0"/*Digitizer channel for waveform measurements (-1: diagnostic mode not enabled)*/;
			obj["DDC Information", "MixingFrequency"] = "2.300000e+000"/*Mixing frequency for waveform DDC (Hz)*/;
			obj["DDC Information", "SettingsFile"] = "\"settings/ddc-24.cfg\"";

			// Linearization
			obj["Linearization", "SettingsFile"] = "\"settings/lin.cfg\"";

			// Dynamic resolution parameters
			obj["DynamicRangeParameters", "RefArmMeasFreqUpdatePeriod"] = "10000"/*Measurement delay for reference arm peak estimation*/;
			obj["DynamicRangeParameters", "Sigma"] = "0.001000"/*Threshold (in Hz) updating effective resolution*/;
			obj["DynamicRangeParameters", "FftSize"] = "4096"/*Internal FFT size to enhance reference arm frequency (Hz)*/;

			// Debug
			obj["Debug", "ChartUpdatePeriod"] = "1000"/*Update period for logging linearity (s)*/;
			obj["Debug", "ChartIFMs"] = "false"/*Create list file of IFMs*/;
			obj["Debug", "ChartSweeps"] = "false"/*Create list file of upswept IFMs before linearization*/;
			obj["Debug", "ChartAutoVlo"] = "false"/*Create list file of auto-vlo correlation value vs. max digital value*/;
			obj["Debug", "QualityIsMeanPower"] = "true"/*Use Mean power from DSP for peak height*/;
			obj["Debug", "PercentFftBinsToDisplay"] = "100"/*Percent of FFT bins to display [0-100]*/;
			obj["Debug", "LogUpdatePeriod"] = "60000"/*Update period for logging environemnt and ref arm measurements (ms)*/;
			obj["Debug", "LogLinearity"] = "false"/*Enable logging of linearization application*/;
			obj["Debug", "LogEnvironment"] = "false"/*Enable continuous logging of environment*/;
			obj["Debug", "LogRefArmMeasFreq"] = "false"/*Enable continuous logging of measured freq*/;
			obj["Debug", "LogUpSweeps"] = "false"/*Enable logging of every upsweep*/;
			obj["Debug", "LogDnSweeps"] = "false"/*Enable logging of every downsweep*/;
			obj["Debug", "RefArmMeasFreqOffset"] = "0.000000"/*Offset for reference arm measured Freq*/;
			obj["Debug", "LogDspTaskComm"] = "false"/*Enable DSP task communication logging*/;

			return obj;
		}

		private CfgGeneric LoadLinearization()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.Linearization, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"Linearization\""/*freeform name*/;
			obj["Linearization", "ErrorCriterion"] = "2.000e-003"/*Max error allowed in linearization*/;
			obj["Linearization", "ErrorNorm"] = "1"/*Error norm (1/2: L1/L2)*/;
			obj["Linearization", "CurrentError"] = "0.000e+000"/*Current error norm (value)*/;
			obj["Linearization", "MaxAuxCycles"] = "0"/*Max allowed aux. training cycles*/;
			obj["Linearization", "InTolIterations"] = "5"/*Initial number of iterations required to be in tolerance before applying linearization in training*/;
			obj["Linearization", "MaxIterations"] = "100"/*Max allowed number of training iterations*/;
			obj["Linearization", "LinValueThreshold"] = "2.000e+001"/*Threshold to determine power fringe for linearization*/;

			// sweeps
			obj["Linearization", "UpSweepTrigger"] = "1512"/*FPGA value at start of upsweep*/;
			obj["Linearization", "UpSweepLength"] = "21984"/*FPGA value to end upsweep*/;
			obj["Linearization", "DownSweepTrigger"] = "26520"/*FPGA value at start of downsweep*/;
			obj["Linearization", "DownSweepLength"] = "21984"/*FPGA value to end downsweep*/;

			// data
			obj["Linearization", "WaveformFilter"] = "\"settings/lin320.bin\"";
			obj["Linearization", "PlotWaveform"] = "false"/*Plot waveform after each iteration*/;
			obj["Linearization", "NumStack"] = "20"/*Number of sweeps in stack*/;
			obj["Linearization", "PhaseLength"] = "100"/*Number of IFM (sweep) points to use in phase calculation*/;
			obj["Linearization", "NumIFMAverage"] = "10"/*Number of points to average with each IFM data point*/;
			obj["Linearization", "NumIFMFilter"] = "10"/*Number of IFM data points to filter over*/;
			obj["Linearization", "PlotIFM"] = "false"/*Plot IFM after each iteration*/;

			// step response
			obj["Step Response", "StepStart"] = "2088"/*Trigger value at the start of the upsweep*/;
			obj["Step Response", "StepHeight"] = "32.0"/*Height of step (units of (0.7)*12-bit DAC)*/;
			obj["Step Response", "StepLength"] = "6000"/*Length of the entire step (units of clock cycles)*/;
			obj["Step Response", "StepStride"] = "192"/*Trigger sweep allignment between steps for DDC calc (NOTE: there's also a similar DDC parameter)*/;
			obj["Step Response", "NumSteps"] = "78"/*Number of steps in a step pattern*/;
			obj["Step Response", "PlotStep"] = "false"/*Plot step response after applying linearization*/;
			obj["Step Response", "StepResponse"] = "\"settings/linstep.bin\"";

			return obj;
		}

		private CfgGeneric LoadCamera()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.Camera, _ver );
			obj[""/*ignored*/, "CfgName"] = "\"camera\"" /*freeform name*/;
			obj["", /*ignored*/ "Enable"] = "true" /*Camera driver*/;
			obj["", /*ignored*/ "PortNumber"] = "1" /*NetSerial port number to which the camera is connected (1, 3, or 4)*/;
			obj["", /*ignored*/ "RetryDelay"] = "10000" /*Delay between retries to connect to camera (ms)*/;
			obj["", /*ignored*/ "CameraModel"] = "1" /*Model of the camera 0 CMOS 1 CCD*/;
			obj["", /*ignored*/ "CameraFocusOffset"] = "0.41" /*Camera position to spherical focus in meters*/;
			obj["", /*ignored*/ "CameraFocusScaleFactor"] = "0.94" /*Camera position to spherical focus scale factor*/;
			return obj;
		}

		private CfgGeneric LoadCameraCal()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.CameraCalibration, _ver );
			obj[""/*ignored*/, "CfgName"] = "\"cameracal\"" /*freeform name*/;
			obj["", /*ignored*/ "Valid"] = "false" /*Indicates whether or not the parameters in this file are valid*/;

			// Settings
			//header
			obj["Settings", "InitialOffsetX"] = "0.000000"/*Offset X of the camera when the scanner was looking forward*/;
			obj["Settings", "InitialOffsetY"] = "0.000000"/*Offset Y of the camera when the scanner was looking forward*/;

			//clockwise
			obj["Settings", "C0"] = "0.000000"/*Roll angle in screen pixels      at  0g*/;
			obj["Settings", "C1"] = "0.000000"/*Roll angle in screen pixels      at 90g*/;
			obj["Settings", "C2"] = "0.000000"/*Roll angle in screen pixels      at 180g*/;
			obj["Settings", "C3"] = "0.000000"/*Roll angle in screen pixels      at 270g*/;

			//zero point
			obj["Settings", "Z0"] = "0.000000"/*Roll angle in in "zero points"    at  0g*/;
			obj["Settings", "Z1"] = "0.000000"/*Roll angle in in "zero points"    at 90g*/;
			obj["Settings", "Z2"] = "0.000000"/*Roll angle in in "zero points"    at 180g*/;
			obj["Settings", "Z3"] = "0.000000"/*Roll angle in in "zero points"    at 270g*/;

			//within plane
			obj["Settings", "F0"] = "0.000000"/*Focus distance in meters within plane rotation at  0g*/;
			obj["Settings", "F1"] = "0.000000"/*Focus distance in meters within plane rotation at 90g*/;
			obj["Settings", "F2"] = "0.000000"/*Focus distance in meters within plane rotation at 180g*/;
			obj["Settings", "F3"] = "0.000000"/*Focus distance in meters within plane rotation at 270g*/;

			//footer
			obj["Settings", "FinalSpin"] = "0.000000"/*Final spin calibration factor (radians per frame)*/;
			obj["Settings", "FinalOffsetX"] = "0.000000"/*Final offset X of the camera (screen pixels)*/;
			obj["Settings", "FinalOffsetY"] = "0.000000"/*Final offset Y of the camera (screen pixels)*/;
			obj["Settings", "EllipseAxisX"] = "0.000000"/*Ellipse Axis X - pixels per radian*/;
			obj["Settings", "EllipseAxisY"] = "0.000000"/*Ellipse Axis Y - pixels per radian*/;
			obj["Settings", "AzShift"] = "0.000000"/*Encoder offset for auto calibration*/;
			obj["Settings", "E0"] = "0.000000";
			obj["Settings", "m_dSacDTR"] = "0.000000";

			// CirclePointingModel
			obj["CirclePointingModel", "Enable"] = "false"/*Enable the circle pointing model*/;
			obj["CirclePointingModel", "dDX"] = "0.000000"/*Value for the Distance to the mirror center X axis*/;
			obj["CirclePointingModel", "dZdX"] = "0.000000"/*Value for the Z offset from the mirror center in focus counts X axis*/;
			obj["CirclePointingModel", "dThetaX"] = "0.000000"/*Value for the Elevation angular offset */;
			obj["CirclePointingModel", "dPhiX"] = "0.000000"/*Value for the Azimuth angular offset*/;
			obj["CirclePointingModel", "dAX"] = "0.000000"/*Value for the Optimal-Elevation line segment length +Y X axis*/;
			obj["CirclePointingModel", "dBX"] = "0.000000"/*Value for the Optimal-Elevation line segment length -Y X axis*/;
			obj["CirclePointingModel", "dCX"] = "0.000000"/*Value for the Optimal-Elevation line segment length -X X axis*/;

			obj["CirclePointingModel", "dDY"] = "0.000000"/*Value for the Distance to the mirror center Y axis*/;
			obj["CirclePointingModel", "dZdY"] = "0.000000"/*Value for the Z offset from the mirror center in focus counts Y axis*/;
			obj["CirclePointingModel", "dThetaY"] = "0.000000"/*Value for the Elevation angular offset */;
			obj["CirclePointingModel", "dPhiY"] = "0.000000"/*Value for the Azimuth angular offset*/;
			obj["CirclePointingModel", "dAY"] = "0.000000"/*Value for the Optimal-Elevation line segment length +Y Y axis*/;
			obj["CirclePointingModel", "dBY"] = "0.000000"/*Value for the Optimal-Elevation line segment length -Y Y axis*/;
			obj["CirclePointingModel", "dCY"] = "0.000000"/*Value for the Optimal-Elevation line segment length -X Y axis*/;
			obj["CirclePointingModel", "dRotation"] = "0.000000"/*Value for alignment with ref coordinate system*/;
			return obj;
		}

		private CfgGeneric LoadEnvironment()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.Environment, _ver );
			// General
			obj[""/*ignored*/, "CfgName"] = "\"environment\""/*freeform name*/;
			obj["", /*ignored*/ "Broadcast"] = "true"/*Enable broadcasting environmental data to supervisor*/;
			obj["", /*ignored*/ "BroadcastDelay"] = "1000" /*Delay between broadcasting environmental data to supervisor (ms)*/;
			obj["", /*ignored*/ "NumAverage"] = "10" /*Number of samples to average in environment measurements*/;

			// Hygroclip
			obj["Hygroclip", "PortNumber"] = "2" /*ACE port number for connection to hygroclip*/;
			obj["Hygroclip", "Enable"] = "true" /*Enable hygroclip*/;
			obj["Hygroclip", "EnvUpdateRate"] = "30000" /*Delay between hygroclip readings*/;

			// ADC
			obj["ADC", "ControlPort"] = "0x300";
			obj["ADC", "Enable"] = "true";
			obj["ADC", "OuterOvenTemp"] = "0.100000000, -273.000000000";
			obj["ADC", "InnerOvenTemp"] = "0.100000000, -273.000000000";
			obj["ADC", "HeadTemp"] = "0.100000000, -273.000000000";
			obj["ADC", "AirPressure"] = "375.000000000, 762.500000000";
			obj["ADC", "IRLaserPD"] = "0.002441400, 0.000000000";
			obj["ADC", "FiberLaserPD"] = "0.000488280, 0.000000000";
			obj["ADC", "FiberLaserCurrent"] = "0.002441400, 0.000000000";
			obj["ADC", "IRLaserCurrent"] = "0.002441400, 0.000000000";
			obj["ADC", "IRLaserTEC"] = "0.000488280, 0.000000000";
			obj["ADC", "InnerOvenTEC"] = "0.000488280, 0.000000000";
			obj["ADC", "OuterOvenTEC"] = "0.000488280, 0.000000000";
			obj["ADC", "ExternalProbe01"] = "0.100000000, -273.000000000";
			obj["ADC", "ExternalProbe02"] = "0.100000000, -273.000000000";
			obj["ADC", "ExternalProbe03"] = "0.100000000, -273.000000000";
			obj["ADC", "ExternalProbe04"] = "0.100000000, -273.000000000";
			obj["ADC", "ExternalProbe05"] = "0.100000000, -273.000000000";
			obj["ADC", "ExternalProbe06"] = "0.100000000, -273.000000000";
			obj["ADC", "ExternalProbe07"] = "0.100000000, -273.000000000";
			obj["ADC", "ExternalProbe08"] = "0.100000000, -273.000000000";
			obj["ADC", "ExternalProbe09"] = "0.100000000, -273.000000000";
			obj["ADC", "ExternalProbe10"] = "0.100000000, -273.000000000";
			obj["ADC", "ExternalProbe11"] = "0.100000000, -273.000000000";
			obj["ADC", "ExternalProbe12"] = "0.100000000, -273.000000000";
			obj["ADC", "ExternalProbe13"] = "0.100000000, -273.000000000";

			return obj;
		}

		private CfgGeneric LoadDiagnostics()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.Diagnostic, _ver );
			//General
			obj[""/*ignored*/, "CfgName"] = "\"diagnostics\"" /*freeform name*/;

			obj["Environment", "UpdatePeriod"] = "1000" /*Update period for environmental broadcasts (ms)*/;

			obj["Temperature - Air", "Enabled"] = "0";
			obj["Temperature - Air", "FilterLength"] = "10";
			obj["Temperature - Air", "MinValidValue"] = "4.400000";
			obj["Temperature - Air", "MaxValidValue"] = "40.000000";
			obj["Temperature - Air", "SettleLength"] = "1";
			obj["Temperature - Air", "SettleThreshold"] = "10.000000";

			obj["Temperature - Outer Oven", "Enabled"] = "0";
			obj["Temperature - Outer Oven", "FilterLength"] = "10";
			obj["Temperature - Outer Oven", "MinValidValue"] = "24.500000";
			obj["Temperature - Outer Oven", "MaxValidValue"] = "26.500000";
			obj["Temperature - Outer Oven", "SettleLength"] = "5";
			obj["Temperature - Outer Oven", "SettleThreshold"] = "0.050000";

			obj["Temperature - Inner Oven", "Enabled"] = "0";
			obj["Temperature - Inner Oven", "FilterLength"] = "10";
			obj["Temperature - Inner Oven", "MinValidValue"] = "23.500000";
			obj["Temperature - Inner Oven", "MaxValidValue"] = "27.500000";
			obj["Temperature - Inner Oven", "SettleLength"] = "5";
			obj["Temperature - Inner Oven", "SettleThreshold"] = "0.050000";

			obj["TEC - IR Laser", "Enabled"] = "0";
			obj["TEC - IR Laser", "FilterLength"] = "10";
			obj["TEC - IR Laser", "MinValidValue"] = "1.200000";
			obj["TEC - IR Laser", "MaxValidValue"] = "1.300000";
			obj["TEC - IR Laser", "SettleLength"] = "5";
			obj["TEC - IR Laser", "SettleThreshold"] = "0.001000";

			obj["TEC - Inner Oven", "Enabled"] = "0";
			obj["TEC - Inner Oven", "FilterLength"] = "10";
			obj["TEC - Inner Oven", "MinValidValue"] = "1.200000";
			obj["TEC - Inner Oven", "MaxValidValue"] = "1.300000";
			obj["TEC - Inner Oven", "SettleLength"] = "5";
			obj["TEC - Inner Oven", "SettleThreshold"] = "0.001000";

			obj["TEC - Outer Oven", "Enabled"] = "0";
			obj["TEC - Outer Oven", "FilterLength"] = "10";
			obj["TEC - Outer Oven", "MinValidValue"] = "1.200000";
			obj["TEC - Outer Oven", "MaxValidValue"] = "1.300000";
			obj["TEC - Outer Oven", "SettleLength"] = "5";
			obj["TEC - Outer Oven", "SettleThreshold"] = "0.001000";

			return obj;
		}

		private CfgGeneric LoadNetServer()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.NetServer, _ver );
			obj[""/*ignored*/, "CfgName"] = "\"netserver\""/*freeform name*/;
			obj["Host Information", "Type"] = "8"/*Host type*/;
			obj["Scanner Information", "Type"] = "0"/*Scanner type (Laser/SSG)*/;
			obj["Scanner Information", "MceRev"] = "1"/*MCE Revision*/;
			return obj;
		}

		private CfgGeneric LoadRedLaser()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.RedLaser, _ver );
			// General
			obj[""/*ignored*/, "CfgName"] = "\"redlaser\""/*freeform name*/;
			obj["Hardware", "ControlPort"] = "0x300" /*Address of the FPGA control/status port*/;
			obj["Hardware", "InfiberLaserPort"] = "0x301" /*Address of the infiber laser DAC port*/;
			obj["Hardware", "Enabled"] = "true" /*Enable red laser*/;
			obj["Infiber Laser", "Intensity"] = "191";
			obj["Infiber Laser", "MinIntensity"] = "0";
			obj["Infiber Laser", "MaxIntensity"] = "255";
			obj["Collimated Laser", "Mode"] = "5" /*Collimated laser mode ("PULSE/LINEAR")*/;
			obj["Collimated Laser", "Installed"] = "false" /*Collimated laser installation value*/;

			// Diagnostics
			obj["Diagnostics", "Status"] = "1" /*Enable continuous diagnostics*/;
			return obj;
		}

		private CfgGeneric LoadSupervisor()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.Supervisor, _ver );
			// General
			obj[""/*ignored*/, "CfgName"] = "\"Supervisor\"" /*freeform name*/;
			obj["", /*ignored*/ "PingDelay"] = "1000" /*Delay between pinging unresponsive tasks (ms)*/;
			obj["", /*ignored*/ "PingTimeout"] = "1" /*Ping timeout (s)*/;
			obj["", /*ignored*/ "LogFilePath"] = "\"log/supervisor.log\"" /*Full path name of the error log file*/;
			obj["", /*ignored*/ "InstallPath"] = "\"/mv200\"" /*Install Path*/;
			obj["", /*ignored*/ "TaskFilter"] = "0x00000000" /*Mask indicating which tasks to cause supervisor shutdown if stopped*/;
			obj["", /*ignored*/ "SeverityFilter"] = "0x00000000" /*Mask indicating explicit filter level of each task*/;
			obj["", /*ignored*/ "ForceStdOut"] = "false" /*Force logging text to stdout as well as logfile*/;

			// Disk Space Monitor
			obj["DiskSpaceMonitor", "DriveSizeWarn"] = "10.000000" /*Minumum size of hard driver (MB) before warning is generated*/;
			obj["DiskSpaceMonitor", "DriveSizeError"] = "5.000000" /*Minumum size of hard driver (MB) before error is generated*/;
			obj["DiskSpaceMonitor", "DriveWarnCycle"] = "10.000000" /*Cycle warning messages to prevent logfile overflow*/;

			// Debug
			obj["Debug", "Verbose"] = "false" /*Verbose level debug for the supervisor*/;
			obj["Debug", "LogEvents"] = "false" /*Enable error logging of normal event messages*/;

			obj["Tasks", "Task0"] = "\"\"";
			obj["Tasks", "Dependency0"] = "0x00000000";
			obj["Tasks", "Enabled0"] = "false";
			obj["Tasks", "Timeout0"] = "2000";
			obj["Tasks", "Task1"] = "\"\"";
			obj["Tasks", "Dependency1"] = "0x00000000";
			obj["Tasks", "Enabled1"] = "false";
			obj["Tasks", "Timeout1"] = "2000";
			obj["Tasks", "Task2"] = "\"\"";
			obj["Tasks", "Dependency2"] = "0x00000000";
			obj["Tasks", "Enabled2"] = "false";
			obj["Tasks", "Timeout2"] = "2000";
			obj["Tasks", "Task3"] = "\"\"";
			obj["Tasks", "Dependency3"] = "0x00000000";
			obj["Tasks", "Enabled3"] = "false";
			obj["Tasks", "Timeout3"] = "2000";
			obj["Tasks", "Task4"] = "\"\"";
			obj["Tasks", "Dependency4"] = "0x00000000";
			obj["Tasks", "Enabled4"] = "false";
			obj["Tasks", "Timeout4"] = "2000";
			obj["Tasks", "Task5"] = "\"\"";
			obj["Tasks", "Dependency5"] = "0x00000000";
			obj["Tasks", "Enabled5"] = "false";
			obj["Tasks", "Timeout5"] = "2000";
			obj["Tasks", "Task6"] = "\"\"";
			obj["Tasks", "Dependency6"] = "0x00000000";
			obj["Tasks", "Enabled6"] = "false";
			obj["Tasks", "Timeout6"] = "2000";
			obj["Tasks", "Task7"] = "\"\"";
			obj["Tasks", "Dependency7"] = "0x00000000";
			obj["Tasks", "Enabled7"] = "false";
			obj["Tasks", "Timeout7"] = "2000";
			obj["Tasks", "Task8"] = "\"\"";
			obj["Tasks", "Dependency8"] = "0x00000000";
			obj["Tasks", "Enabled8"] = "false";
			obj["Tasks", "Timeout8"] = "2000";
			obj["Tasks", "Task9"] = "\"\"";
			obj["Tasks", "Dependency9"] = "0x00000000";
			obj["Tasks", "Enabled9"] = "false";
			obj["Tasks", "Timeout9"] = "2000";
			obj["Tasks", "Task10"] = "\"\"";
			obj["Tasks", "Dependency10"] = "0x00000000";
			obj["Tasks", "Enabled10"] = "false";
			obj["Tasks", "Timeout10"] = "2000";
			obj["Tasks", "Task11"] = "\"\"";
			obj["Tasks", "Dependency11"] = "0x00000000";
			obj["Tasks", "Enabled11"] = "false";
			obj["Tasks", "Timeout11"] = "2000";
			obj["Tasks", "Task12"] = "\"\"";
			obj["Tasks", "Dependency12"] = "0x00000000";
			obj["Tasks", "Enabled12"] = "false";
			obj["Tasks", "Timeout12"] = "2000";
			obj["Tasks", "Task13"] = "\"\"";
			obj["Tasks", "Dependency13"] = "0x00000000";
			obj["Tasks", "Enabled13"] = "false";
			obj["Tasks", "Timeout13"] = "2000";
			obj["Tasks", "Task14"] = "\"\"";
			obj["Tasks", "Dependency14"] = "0x00000000";
			obj["Tasks", "Enabled14"] = "false";
			obj["Tasks", "Timeout14"] = "2000";
			obj["Tasks", "Task15"] = "\"\"";
			obj["Tasks", "Dependency15"] = "0x00000000";
			obj["Tasks", "Enabled15"] = "false";
			obj["Tasks", "Timeout15"] = "2000";
			obj["Tasks", "Task16"] = "\"\"";
			obj["Tasks", "Dependency16"] = "0x00000000";
			obj["Tasks", "Enabled16"] = "false";
			obj["Tasks", "Timeout16"] = "2000";
			obj["Tasks", "Task17"] = "\"\"";
			obj["Tasks", "Dependency17"] = "0x00000000";
			obj["Tasks", "Enabled17"] = "false";
			obj["Tasks", "Timeout17"] = "2000";
			obj["Tasks", "Task18"] = "\"\"";
			obj["Tasks", "Dependency18"] = "0x00000000";
			obj["Tasks", "Enabled18"] = "false";
			obj["Tasks", "Timeout18"] = "2000";
			obj["Tasks", "Task19"] = "\"\"";
			obj["Tasks", "Dependency19"] = "0x00000000";
			obj["Tasks", "Enabled19"] = "false";
			obj["Tasks", "Timeout19"] = "2000";
			obj["Tasks", "Task20"] = "\"\"";
			obj["Tasks", "Dependency20"] = "0x00000000";
			obj["Tasks", "Enabled20"] = "false";
			obj["Tasks", "Timeout20"] = "2000";
			obj["Tasks", "Task21"] = "\"\"";
			obj["Tasks", "Dependency21"] = "0x00000000";
			obj["Tasks", "Enabled21"] = "false";
			obj["Tasks", "Timeout21"] = "2000";
			obj["Tasks", "Task22"] = "\"\"";
			obj["Tasks", "Dependency22"] = "0x00000000";
			obj["Tasks", "Enabled22"] = "false";
			obj["Tasks", "Timeout22"] = "2000";
			obj["Tasks", "Task23"] = "\"\"";
			obj["Tasks", "Dependency23"] = "0x00000000";
			obj["Tasks", "Enabled23"] = "false";
			obj["Tasks", "Timeout23"] = "2000";
			obj["Tasks", "Task24"] = "\"\"";
			obj["Tasks", "Dependency24"] = "0x00000000";
			obj["Tasks", "Enabled24"] = "false";
			obj["Tasks", "Timeout24"] = "2000";
			obj["Tasks", "Task25"] = "\"\"";
			obj["Tasks", "Dependency25"] = "0x00000000";
			obj["Tasks", "Enabled25"] = "false";
			obj["Tasks", "Timeout25"] = "2000";
			obj["Tasks", "Task26"] = "\"\"";
			obj["Tasks", "Dependency26"] = "0x00000000";
			obj["Tasks", "Enabled26"] = "false";
			obj["Tasks", "Timeout26"] = "2000";
			obj["Tasks", "Task27"] = "\"\"";
			obj["Tasks", "Dependency27"] = "0x00000000";
			obj["Tasks", "Enabled27"] = "false";
			obj["Tasks", "Timeout27"] = "2000";
			obj["Tasks", "Task28"] = "\"\"";
			obj["Tasks", "Dependency28"] = "0x00000000";
			obj["Tasks", "Enabled28"] = "false";
			obj["Tasks", "Timeout28"] = "2000";
			obj["Tasks", "Task29"] = "\"\"";
			obj["Tasks", "Dependency29"] = "0x00000000";
			obj["Tasks", "Enabled29"] = "false";
			obj["Tasks", "Timeout29"] = "2000";
			obj["Tasks", "Task30"] = "\"\"";
			obj["Tasks", "Dependency30"] = "0x00000000";
			obj["Tasks", "Enabled30"] = "false";
			obj["Tasks", "Timeout30"] = "2000";
			obj["Tasks", "Task31"] = "\"\"";
			obj["Tasks", "Dependency31"] = "0x00000000";
			obj["Tasks", "Enabled31"] = "false";
			obj["Tasks", "Timeout31"] = "2000";
			return obj;
		}

		private CfgGeneric LoadDspHelper()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.DspHelper, _ver );
			// General
			obj[""/*ignored*/, "CfgName"] = "\"dsphelper\""/*freeform name*/;
			obj["Scanner Parameters", "Position"] = "2.000000, 0.000000, 0.000000"/*Default elevation, azimuth, stage values*/;
			obj["Scanner Parameters", "FocusLimits"] = "2.000000, 8.000000"/*Min and max focus distance (m.)*/;
			obj["Scanner Parameters", "LatchVersion"] = "2"/*Latch Version (sharc/startup.s)*/;
			obj["Laser Parameters", "RedFocus"] = "true" /*Focus the red laser during scanning*/;
			obj["Laser Parameters", "LaserFocus"] = "1"/*Laser focus algorithm (1 - modified, 2 - original)*/;

			// Debug
			obj["Debug", "FocusDelay"] = "false" /*Gives 250 ms delay during refocus attempts*/;
			obj["Debug", "AutoFocusPlot"] = "false" /*Plot IFM with peaks after AutoFocus*/;

			return obj;
		}

		private void LoadBasicTargetSettings( ref CfgGeneric cfg )
		{
			// dsp parameters
			cfg["DSP Parameters", /*ignored*/ "Decimation"] = "96";
			cfg["DSP Parameters", /*ignored*/ "FilterLength"] = "0"/*Deprecated*/;
			cfg["DSP Parameters", /*ignored*/ "StackNum"] = "100";
																  // LCG/Sanmar and MCG/Handshandshake also uses OpParameters to indicate wether HR1000 is being used.
																  // OpParameters is a bit mask of special operatingparameters
																  // 0x0001 - (h)and-shake configuration
																  // 0x0002 - datafile saving and shutdown
																  // 0x0004 - zero led settings before auto focus
																  // 0x0008 - perform velocity profiling, but don't reset every command / 
																  // 0x0010 - don't do velocity profiling (instant velocity), but still reset the velocity profiler every command
																  // 0x0020 - NO COMM - dsp locks up after initial command, need reset and IFT and SPC
																  // 0x0040 - NO COMM - dsp dies after initial command until shutdown, including complete power cycle
																  // 0x0080 - NO COMM - dsp dies after initial command, but not later commands 
																  // 0x0400 - NO COMM - optical feedback loop check - retained from SKUA for data collection
																  // 0x0800 - dsp is true sanmar (high power infiber laser)
																  // 0x2000 - spiral restart (high order bit 2 means off
																  // 0x4000 - spiral restart off Auto reset
																  // 0x8000 - MCG has HR1000 installed
																  // 0x10000 - BLG has nondestructive auto focus (obsolete)(high powlaser power mariner)
																  // 0x20000 - BLG has 20 sweep nominal stake (high powlaser power mariner)
																  // 0x40000 - turn off temp decorrelation when this bit is set (off for SanMar, for now)
																  // 0x80000 - Sanmar Air Compensation loop on with ball focus as estimate of range
																  // 0x00100000 - Sanmar DOPPLER (high power infiber laser)
																  // 0x00200000 - enable ref arm estimation and expected phase use during range measurement
																  // 0x00800000 - MCG-Ball has old (original) infiber laser. New (Kalevala)
																  // 0x01000000 - Sanmar Turn on PWM probing (AccoStarII only)
																  // 0x02000000 - SANMAR Use DSP-Based tracking on surface-type instruments
																  // 0x04000000 - SANMAR Use DSP-Based tracking on surface-type instruments
																  // 0x08000000 - SANMAR Turn on Plane Vector Intersection (PVI) Functions for Fast Mode Metrology and Pseudovision Scanning
																  // 0x10000000 - SANMAR Turn on metalic feature things
			cfg["DSP Parameters", /*ignored*/ "OperatingParameters"] = "0";
			cfg["DSP Parameters", /*ignored*/ "PhaseEstimation"] = "0, 4096"/*Ignored*/;
			cfg["DSP Parameters", /*ignored*/ "PhaseLength"] = "100, 100";
			cfg["DSP Parameters", /*ignored*/ "Debug"] = "0";
			cfg["DSP Parameters", /*ignored*/ "QualityIsMeanPower"] = "false"/*UNUSED DEPRECATED*/;
			cfg["DSP Parameters", /*ignored*/ "VLOMode"] = "0x00014421"/*VLO Mode used by commands???*/;
			cfg["DSP Parameters", /*ignored*/ "WindowType"] = "0"/*0=Hanning, 1=Hamming Window type for FFT windowing*/;
			cfg["DSP Parameters", /*ignored*/ "Interpolation"] = "0"/*Interpolation used (number of times to filter data before quadratic search for FFT peak*/;
			cfg["DSP Parameters", /*ignored*/ "DopplerCorrection"] = "1"/*correct with doppler each second*/;

			// scanner parameters
			cfg["Scanner Parameters", /*ignored*/ "AngleTolerance"] = "1.745e-006"/*Angle tolerance (rad)*/;
			cfg["Scanner Parameters", /*ignored*/ "SettleTime"] = "1.00e-002"/*Settling time tolerance (s)*/;

			// debug
			cfg["Debug", /*ignored*/ "DebugFilesFlag"] = "false"/*turns debug files off(false) or on(true) */;
			cfg["Debug", /*ignored*/ "CaptureOutput"] = "false"/*creates a full standard output capture file of all scanner commands and responses*/;
			cfg["Debug", /*ignored*/ "PrintToScreen"] = "false"/*Prints data also to stdout, only important when not using supervisor, but running directly from command line*/;

		}
		private void LoadBasicToolingBallSettings( ref CfgGeneric cfg )
		{
			LoadBasicTargetSettings( ref cfg );

			// debug
			cfg["Debug", /*ignored*/ "FullBallData"] = "false"/*NOT USED WORRISOME*/;
			cfg["Debug", /*ignored*/ "TimingData"] = "false"/*logs timingdata.txt, must turn on DebugFilesFlag as well*/;
			cfg["Debug", /*ignored*/ "LogFile"] = "false"/*provide debugging info for the structure comp offline calculator*/;
			cfg["Debug", /*ignored*/ "SkipSpiral"] = "false"/*turns spiral off*/;
			cfg["Debug", /*ignored*/ "SkipRange"] = "false"/*turns range ball off*/;
			cfg["Debug", /*ignored*/ "RandomStart"] = "false"/*forces the random az el and focus parms to be used*/;
			cfg["Debug", /*ignored*/ "RandomAzOffset"] = "180.000000"/*Sets the random Azimuth start offset, used when RandomStart is true*/;
			cfg["Debug", /*ignored*/ "RandomElOffset"] = "180.000000"/*Sets the random Elevation start offset, used when RandomStart is true*/;
			cfg["Debug", /*ignored*/ "RandomFocusOffset"] = "100"/*Sets the random Focus start offset, used when RandomStart is true*/;
			cfg["Debug", /*ignored*/ "MaxScannerRetry"] = "3"/*not used for toolingball, used for other targets*/;
			cfg["Debug", /*ignored*/ "HomeFirst"] = "false"/*homes the scanner before scanning*/;
			cfg["Debug", /*ignored*/ "DefocusBeam"] = "true " /*defocus the beam for metrology targets*/;
			cfg["Debug", /*ignored*/ "FocusOffset"] = "0"/*focus offset in counts for toolingballFf only*/;
			cfg["Debug", /*ignored*/ "ReportMeasureQuality"] = "true ";

			cfg["Range Measurement", /*ignored*/ "NumberRangeMeasurements"] = "10"/*number of range measured to be averaged for accuracy*/;
			cfg["Range Measurement", /*ignored*/ "MaxRangeStd"] = "4.00e-003"/*The maximum std dev of distance from ball center to ref retrorefrector*/;
			cfg["Range Measurement", /*ignored*/ "DefaultRadius"] = "6.350000e-003" /*default ball radius if ball radius calculation fails for some reason*/;
			cfg["Range Measurement", /*ignored*/ "RangeStacking"] = "4" /*Stacking used on Range ball measurements*/;

			cfg["Spiral Scan", /*ignored*/ "PointSpacing"] = "2.00e-003"/*arc length unitless*/;
			cfg["Spiral Scan", /*ignored*/ "LineSpacing"] = "1.00e-003"/*arc length unitless*/;
			cfg["Spiral Scan", /*ignored*/ "MinMaxQualityTrigger"] = "52.00"/*(m) not used*/;
			cfg["Spiral Scan", /*ignored*/ "MinMaxQualitySlope"] = "-27.00"/*not used*/;
			cfg["Spiral Scan", /*ignored*/ "Timeout"] = "20.00" /*number of seconds to timeout*/;
			cfg["Spiral Scan", /*ignored*/ "SpiralSearch"] = "0.05"/*meters*/;

			cfg["W Scan", /*ignored*/ "ScanMetrology"] = "false"/*perform metrology after scan*/;
			cfg["W Scan", /*ignored*/ "NumPasses"] = "1"/*number of passes*/;
			cfg["W Scan", /*ignored*/ "PassPattern"] = "0"/*number of straight line segments*/;
			cfg["W Scan", /*ignored*/ "MaxWScans"] = "4"/*number of straight line segments*/;
			cfg["W Scan", /*ignored*/ "TolPeakQuality"] = "20"/*number of straight line segments*/;
			cfg["W Scan", /*ignored*/ "SweepPeakAlgorithm"] = "0"/*number of straight line segments*/;
			cfg["W Scan", /*ignored*/ "SegmentWidth"] = "5.00e-004"/*number of straight line segments, length unit*/;
			cfg["W Scan", /*ignored*/ "SegmentHeight"] = "1.00e-002" /*number of straight line segments*/;
			cfg["W Scan", /*ignored*/ "NumSegments"] = "20" /*number of straight line segments*/;
			cfg["W Scan", /*ignored*/ "PointsPerSegment"] = "25"/*number of retro dat points along each segment of W scan*/;
			cfg["W Scan", /*ignored*/ "Timeout"] = "20.00"/*number of seconds before W scan times out*/;

			cfg["Peak Criterion", /*ignored*/ "MinPeakQuality"] = "0" /*peak quality up*/;
			cfg["Peak Criterion", /*ignored*/ "TolPeakAngle"] = "2.40e-003"/*radians?*/;
			cfg["Peak Criterion", /*ignored*/ "MinAngleSpread"] = "1.00e-003"/*radians?*/;

			cfg["Paraboloid Fit", /*ignored*/ "MinFitPoints"] = "100" /*not used*/;
			cfg["Paraboloid Fit", /*ignored*/ "MaxFitStdPercent"] = "0.040"/*Ball scaled fit error before X scan is done */;
			cfg["Paraboloid Fit", /*ignored*/ "MinScaleAz"] = "1.00e-007"/*min radians correlation voltage per radian azimuth scan*/;
			cfg["Paraboloid Fit", /*ignored*/ "MaxScaleAz"] = "9.00e-007"/*max radians correlation voltage per radian azimuth scan*/;
			cfg["Paraboloid Fit", /*ignored*/ "MinScaleEl"] = "1.00e-007"/*min radians correlation voltage per radian elevation scan*/;
			cfg["Paraboloid Fit", /*ignored*/ "MaxScaleEl"] = "9.00e-007"/*max radians correlation voltage per radian elevation scan*/;

			cfg["Halo Criterion", /*ignored*/ "MinHaloAngle"] = "2.40e-003"/*not used*/;
			cfg["Halo Criterion", /*ignored*/ "MaxHaloAngle"] = "4.30e-003"/*not used*/;
			cfg["Halo Criterion", /*ignored*/ "TolHaloQuality"] = "9.00";
			cfg["Halo Criterion", /*ignored*/ "MaxHaloPoints"] = "20";

			cfg["Retry Attempt", /*ignored*/ "NumberOfRetries"] = "1"/*number of time toolingball tries to retry measurement (at least once)*/;
			cfg["Retry Attempt", /*ignored*/ "AutoFocusHalfWidth"] = "0.02"/*ignored*/;
			cfg["Retry Attempt", /*ignored*/ "AutoFocusBeforeRetry"] = "false" /*determines if autofocus occurs before retry*/;
		}
		private CfgGeneric LoadSurfaceTarget()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.Surface, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"Surface\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );
			return obj;
		}

		private CfgGeneric LoadSurfaceFFTarget()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.SurfaceFF, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"surfaceff\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			// Datacollection
			obj["DataAcquisition", /*ignored*/ "ShowText"] = "false" /*Turns on text output*/;
			obj["DataAcquisition", /*ignored*/ "NearCounts"] = "50" /*Step size for near face scan*/;
			obj["DataAcquisition", /*ignored*/ "FarCounts"] = "50"/*Step size for far face scan*/;
			obj["DataAcquisition", /*ignored*/ "StepSize"] = "5" /*Azimuthal density of the surface feature scan NA step is 5 steps a sec middle is 1.2 S normal density*/;

			return obj;
		}

		private CfgGeneric LoadToolingBallTarget()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.ToolingBall, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"Toolingball\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );
			LoadBasicToolingBallSettings( ref obj );
			return obj;
		}

		private CfgGeneric LoadToolingBallFFTarget()
		{
			CfgGeneric obj = new CfgGeneric( ConfigType.ToolingBallFF, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"ToolingballFF\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );
			LoadBasicToolingBallSettings( ref obj );

			// datacollection
			obj["DataAcquisition", /*ignored*/ "NearCounts"] = "50" /*Step size for near face scan*/;
			obj["DataAcquisition", /*ignored*/ "FarCounts"] = "50"/*Step size for far face scan*/;
			obj["DataAcquisition", /*ignored*/ "StepSize"] = "3" /*Azimuthal density of the surface feature scan NA step is 5 steps a sec middle is 1.2 S normal density*/;
			obj["DataAcquisition", /*ignored*/ "Threshold"] = "5" /*not used?*/;
			obj["DataAcquisition", /*ignored*/ "UseCenter"] = "false" /*use predicted center to speed into face surface, this is now obsolete and unsafe because does not account for hole type radius*/;

			// diagnostics
			obj["Diagnostics", /*ignored*/ "FullSearch"] = "false"/*determines if complete FF search is done regardless of quality*/;
			obj["Diagnostics", /*ignored*/ "ShowPlots"] = "true"/*displays topplots at end when TopPlotsUseGE is true*/;
			obj["Diagnostics", /*ignored*/ "ShowText"] = "true" /*(not used?) displays topplots at end when TopPlotsUseGE is true*/;
			return obj;
		}

		private CfgGeneric LoadRetroreflectorTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.Retroreflector, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"Retroreflective\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			// debug data
			obj["Debug", /*ignored*/ "DebugData"] = "false"/*log all data to log/tri.dat*/;

			// retroreflector
			obj["Retroreflector", /*ignored*/ "DefaultRadius"] = "6.350000e-003"/*m*/;
			obj["Retroreflector", /*ignored*/ "RadiusFreedom"] = "1.200000e+000"/*rr diam difference in %*/;

			// Candidate scan
			obj["Candidate Scan", /*ignored*/ "MaxCenterIter"] = "1"/*ignored*/;
			obj["Candidate Scan", /*ignored*/ "PointSpacing"] = "5.08e-004"/*um.*/;
			obj["Candidate Scan", /*ignored*/ "FilterLen"] = "3" /*ignored*/;
			obj["Candidate Scan", /*ignored*/ "MinQualDiff"] = "20.000000"/*ignored*/;

			// refinement scan
			obj["Refinement Scan", /*ignored*/ "MaxRefineIter"] = "3";
			obj["Refinement Scan", /*ignored*/ "LenSwatch"] = "2.03e-003"/*um.*/;
			obj["Refinement Scan", /*ignored*/ "SpeedSwatch"] = "3.05e-003"/*um/s*/;
			obj["Refinement Scan", /*ignored*/ "MinQualTol"] = "10.000000" /*ignored*/;

			// Data Fit
			obj["Data Fit", /*ignored*/ "MaxFitIter"] = "2" /*ignored*/;
			obj["Data Fit", /*ignored*/ "MaxFitErrStd"] = "1.02e-004"/*um*/;

			return obj;
		}

		private CfgGeneric LoadMetrologyTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.Metrology, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"Metrology\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			// dsp
			obj["DSP Parameters", /*ignored*/ "StackNum"] = "20" /*Stacking 20 is for Hi pwr*/;

			// metrologyscan
			obj["MetrologyScan", /*ignored*/ "EnhancedMeasureEnable"] = "false";
			obj["MetrologyScan", /*ignored*/ "MaxEnhancedMeasureTrial"] = "3";

			// onedimensional
			obj["OneDimensional", /*ignored*/ "EnhancedEnable"] = "false";
			obj["OneDimensional", /*ignored*/ "UseAlgorithmOne"] = "false";
			obj["OneDimensional", /*ignored*/ "QualityPercentage"] = "90.000000";
			obj["OneDimensional", /*ignored*/ "TransverseScanDeg"] = "0.020000"/*rad*/;
			obj["OneDimensional", /*ignored*/ "PseudoVisionVelocity"] = "0.060000"/*rad/s*/;
			obj["OneDimensional", /*ignored*/ "Debug"] = "0";

			return obj;
		}

		private CfgGeneric LoadPseudovisionTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.Pseudovision, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"pseudovision\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			obj["DSP Parameters", /*ignored*/ "StackNum"] = "4" /*Pre-stacking 8 is for Hi pwr*/;
			obj["Debug", /*ignored*/ "Verbosity"] = "0" /*Type of debugging passed to ballfit*/;
			obj["Debug", /*ignored*/ "Tracking"] = "0" /*Use predicted next point during tracking*/;
			obj["Debug", /*ignored*/ "IgnoreMotionErrors"] = "false" /*Report all motion errors as warnings only*/;
			obj["Debug", /*ignored*/ "IgnoreBufferErrors"] = "false" /*Continue scanning even when scan point buffer becomes full*/;
			obj["Debug", /*ignored*/ "IgnoreNetErrors"] = "false" /*Do not stop scanning when packets are lost over netserver connection*/;
			obj["Debug", /*ignored*/ "WriteScanPoints"] = "false" /*Writes scan point data to log/pv_points.dat*/;
			obj["Debug", /*ignored*/ "SkipInitialDelay"] = "false" /*Disables delay before scanning to let mirror quality rise*/;

			obj["Focus Tracking", /*ignored*/ "PercentOpticalDOF"] = "0.800000" /*Percent of optical depth of field for a scan sphere*/;
			obj["Focus Tracking", /*ignored*/ "PercentDigitalDOF"] = "0.800000" /*Percent of digital depth of field for a scan sphere*/;
			obj["Cluster Filter", /*ignored*/ "ClusterFilter"] = "0.000000" /*Default cluster filter value*/;
			obj["Cluster Filter", /*ignored*/ "PercentClusterFilter"] = "0.000000" /*Multiply the current cluster filter value by this amount*/;

			return obj;
		}

		private CfgGeneric LoadTrihedralTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.Trihedral, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"Trihedral\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			obj["DSP Parameters", /*ignored*/ "StackNum"] = "10" /*ignored*/;

			//Debug
			obj["Debug", /*ignored*/ "WriteFiles"] = "false"/*Logging data is suppressed if FALSE*/;
			obj["Debug", /*ignored*/ "RawDataFile"] = "\"log/tri.dat\"" /*File location to store raw data*/;
			obj["Debug", /*ignored*/ "SegmentationDataFile"] = "\"log/segs.dat\"" /*File location to store segmentation data*/;
			obj["Debug", /*ignored*/ "ShowPlots"] = "false"/*Enables plots*/;
			obj["Debug", /*ignored*/ "ReadRawDataFile"] = "false"/*Reads raw data directly from a file (for regression testing)*/;

			// Data_Collection
			obj["Data_Collection", /*ignored*/ "Radius"] = "0.025000"/*IRMM - Distance from the target to collect data, in meters*/;
			obj["Data_Collection", /*ignored*/ "NumPoints"] = "200" /*IRMM - Number of points to collect*/;
			obj["Data_Collection", /*ignored*/ "SpeedFactor"] = "0.900000"/*IRMM - Scan speed, percent of maximum*/;

			// Data_Refinement
			obj["Data_Refinement", /*ignored*/ "QualityThreshold"] = "0.500000" /*IRMM - Threshold for quality. Points below this value are eliminated.*/;
			obj["Data_Refinement", /*ignored*/ "FaceAngle"] = "1.919862"/*IRMM - Offset in measurement of faces to ensure that measurements across a common edge are separated. Defines the volume to be scanned around the nominal face normal vectors.*/;
			obj["Data_Refinement", /*ignored*/ "Parallelism"] = "0.900000" /*IRMM - Parallelism factor for DesignateBand scans. Defines the volume to be scanned around the nominal face normal vectors.*/;
			obj["Data_Refinement", /*ignored*/ "StripWidth "] = "0.005000" /*IRMM - Defines the volume to be scanned around the nominal face normal vectors.*/;
			obj["Data_Refinement", /*ignored*/ "InCount"] = "7"/*IRMM - Number of points to designate a Face*/;
			obj["Data_Refinement", /*ignored*/ "OutCount"] = "3"/*IRMM - Number of points to designate outside a Face*/;
			obj["Data_Refinement", /*ignored*/ "MinCount"] = "6"/*IRMM - Number of points to require enough data Min = InCount-OutCount*/;

			return obj;
		}

		private CfgGeneric LoadMirrorTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.Mirror, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"Mirror\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			// dsp
			obj["DSP Parameters", /*ignored*/ "StackNum"] = "300" /*ignored*/;

			// Focus Parameters
			obj["Focus Parameters", /*ignored*/ "StagePosition"] = "3885" /*ignored*/;
			return obj;
		}

		private CfgGeneric LoadRefArmTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.ReferenceArm, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"Reference\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );
			obj["DSP Parameters", /*ignored*/ "VLOMode"] = "0x00014424" /*ignored*/;

			return obj;
		}

		private CfgGeneric LoadOtherLOTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.OtherLO, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"OtherLO\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );
			return obj;
		}

		private CfgGeneric LoadSurfacePatchTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.SurfacePatch, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"SurfacepatchTarget\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			obj["DSP Parameters", /*ignored*/ "StackNum"] = "50" /*Stacking*/;

			obj["Debug", /*ignored*/ "DebugFile"] = "false" /*Inhibits logging of debug data to log/patch.dat*/;

			// Surfacepatch Target
			obj["Surfacepatch Target", /*ignored*/ "PatchSize"] = "5.00e-003"/*m. 5mm patch centered on estimated center of faro blue 7.9311MM radius*/;
			obj["Surfacepatch Target", /*ignored*/ "NumberGridRow"] = "3" /*number of grid rows*/;
			obj["Surfacepatch Target", /*ignored*/ "AutoFocusEveryPoint"] = "0" /*set stage focus before every patch measurebwhow does this conflict with AutoFocus DSP Parm*/;

			// Scan Options
			obj["Scan Options", /*ignored*/ "dSpeed"] = "1.57e+000"/*rad./s Speed used for search of surface*/;
			obj["Scan Options", /*ignored*/ "dTol"] = "1.74e-005"/*rad.*/;
			obj["Scan Options", /*ignored*/ "bWrap"] = "false"/*Force golden go through track filtering. turns wrap on or off*/;
			obj["Scan Options", /*ignored*/ "bQuiet"] = "false" /*not used*/;
			obj["Scan Options", /*ignored*/ "UseQsf"] = "true"/*turns QSF on and off FF active SanMar*/;

			// Return Value Options
			obj["Return Value Options", /*ignored*/ "PlaneNormalCloseToOrigin"] = "true"/*not used*/;
			obj["Return Value Options", /*ignored*/ "ErrorDetection"] = "false"/*not used*/;
			obj["Return Value Options", /*ignored*/ "ErrorTol"] = "1.00e-002"/*not used*/;

			return obj;
		}

		private CfgGeneric LoadSVITarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.SVI, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"SVI\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			obj["DSP Parameters", /*ignored*/ "StackNum"] = "20" /*ignored*/;

			// Debug
			obj["Debug", /*ignored*/ "FullDebugData"] = "false"/*creates log/svi_s.dat for quality search algorithm data*/;
			obj["Debug", /*ignored*/ "TimingData"] = "false"/*ignored*/;
			obj["Debug", /*ignored*/ "MaxScannerRetry"] = "3"/*Maximum number of times the scanner can resend a command in the event of an error from the scanhead*/;
			obj["Debug", /*ignored*/ "ReportNominalAngle"] = "false" /*ignored*/;

			// Quality Search
			obj["Quality Search", /*ignored*/ "MaxSearchIterations"] = "5"/*Max search iterations*/;
			obj["Quality Search", /*ignored*/ "ClusterBound"] = "0.000026"/*rad SanMar 0.00002*/;
			obj["Quality Search", /*ignored*/ "NumSegments"] = "5" /*Number of Search strips in quality search*/;
			obj["Quality Search", /*ignored*/ "PointsPerSegment"] = "10"/*Retroreflective Quality data points per segment*/;
			obj["Quality Search", /*ignored*/ "Timeout"] = "3.00"/*Number of seconds to timeout during surface search*/;
			obj["Quality Search", /*ignored*/ "UsePVI"] = "false"/*PVI for search*/;

			// SVI Target
			obj["SVI Target", /*ignored*/ "MaxIterations"] = "5" /*ignored*/;
			obj["SVI Target", /*ignored*/ "Tolerance"] = "0.000500" /*m.  ignored*/;
			obj["SVI Target", /*ignored*/ "AngleThreshold"] = "80.000000"/*N.SURF NormalAngle80 does this refer to the max measurable angle of the s300? this speed breaks at 85 */;

			// Scan Options
			obj["Scan Options", /*ignored*/ "UseQsf"] = "true"/*turns QSF on and off FF active SanMar*/;
			obj["Scan Options", /*ignored*/ "UsePVI"] = "false"/*force pvi for scan*/;

			// Patch Fit
			obj["Patch Fit", /*ignored*/ "ClusterAngle"] = "0.000000"/*ignored*/;
			obj["Patch Fit", /*ignored*/ "FitPointsNum"] = "0"/*ignored*/;
			obj["Patch Fit", /*ignored*/ "FitPointsAngle"] = "0.000000"/*ignored*/;

			return obj;
		}

		private CfgGeneric LoadEdgeTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.Edge, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"edge\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			obj["DSP Parameters", /*ignored*/ "StackNum"] = "20" /*ignored*/;

			// Debug
			obj["Debug", /*ignored*/ "WriteFiles"] = "false";

			// Edge Parms
			obj["Edge Parms", /*ignored*/ "W_Count"] = "3";
			obj["Edge Parms", /*ignored*/ "W_Length"] = "0.010160"/*part of the ball to lever scan 0.4 inch*/;
			obj["Edge Parms", /*ignored*/ "W_Width"] = "0.001016";
			obj["Edge Parms", /*ignored*/ "W_Speed"] = "0.010000";
			obj["Edge Parms", /*ignored*/ "W_Length_Sec"] = "0.002540"/*part of the ball to lever refine maybe could be useful as the optical edge refine*/;
			obj["Edge Parms", /*ignored*/ "W_SpeedSec"] = "0.000762"/*ignored*/;
			obj["Edge Parms", /*ignored*/ "Position_TotalChecks"] = "10"/*ignore*/;
			obj["Edge Parms", /*ignored*/ "Position_Timeout"] = "10000.000000"/*ignored ms time out*/;
			obj["Edge Parms", /*ignored*/ "Angle_Total"] = "0.000005"/*ignored  t rad*/;
			obj["Edge Parms", /*ignored*/ "MinIndexRatio"] = "0.333000" /*start and end of the wscan*/;
			obj["Edge Parms", /*ignored*/ "MaxPlaneRefine"] = "5"/*ignored*/;
			obj["Edge Parms", /*ignored*/ "BeamAngle"] = "0.000052" /*ignored*/;
			obj["Edge Parms", /*ignored*/ "SweepDelay"] = "1000"/*ignored*/;
			obj["Corner Parms", /*ignored*/ "MaxQualityDropOff"] = "10.000000"/*ignored qual score at end of wscan ave*/;
			obj["Corner Parms", /*ignored*/ "MinCornerQual"] = "40.000000"/*ignored quality of corner line fits*/;
			obj["Corner Parms", /*ignored*/ "MaxCornerDist"] = "0.002540" /*ignored*/;
			obj["Corner Parms", /*ignored*/ "MinExcRegion"] = "0.000127" /*ignored*/;
			obj["Corner Parms", /*ignored*/ "MinLineAngle"] = "0.523599"/*ignored  30 degree min angle*/;
			obj["Oblivion Parms", /*ignored*/ "MinOblQualDiff"] = "20.000000"/*ignored if there are two large peaks make sure they're not too close together*/;
			obj["Oblivion Parms", /*ignored*/ "MaxCandidateDist"] = "0.000508"/*ignored*/;
			obj["Oblivion Parms", /*ignored*/ "MinQualTol"] = "5.000000"/*ignored*/;
			obj["Oblivion Parms", /*ignored*/ "RequiredDropOff"] = "3.000000" /*ignored*/;
			obj["Oblivion Parms", /*ignored*/ "MaxOblRatio"] = "3.000000"/*ignored max ratio between big and second peak*/;
			obj["Step Parms", /*ignored*/ "MinStepQual"] = "40.000000"/*ignored*/;
			obj["Step Parms", /*ignored*/ "MinStepDist"] = "0.002540" /*ignored*/;
			obj["Step Parms", /*ignored*/ "MinPeak2Ratio"] = "15.000000"/*ignored*/;

			return obj;
		}

		private CfgGeneric LoadHoleTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.Hole, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"hole\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			obj["Hole Shared", /*ignored*/ "HoleTargetVersion"] = "2"/*(not used) returns 2 for old holerod/ball which could only return center if ball not on target, returns 3 for all other targets with surface/center and holeball with more settings*/;
			obj["Hole Shared", /*ignored*/ "Stacking"] = "4" /*number of retro measurements in each scan point*/;
			obj["Hole Shared", /*ignored*/ "HoleSearchRadius"] = "0.010000"/*m*/;
			obj["Hole Shared", /*ignored*/ "EdgeTolerance"] = "0.000254"/*m*/;

			// Hole Rod
			obj["Hole Rod", /*ignored*/ "NumEdgeMeasure"] = "4";
			obj["Hole Rod", /*ignored*/ "MinScanWidth"] = "0.005000"/*5mm min edge distance*/;

			// Hole Plane
			obj["Hole Plane", /*ignored*/ "NumPreMeasure"] = "100" /*number of retro dat points in circle sweep around shadow of hole*/;
			obj["Hole Plane", /*ignored*/ "MaxIter"] = "5"/*max number of times to try to find hole*/;
			obj["Hole Plane", /*ignored*/ "FineScan"] = "true"/*restricts scan to plane defined by estimated hole center and normal*/;
			obj["Hole Plane", /*ignored*/ "LineRadius"] = "0.000300"/*refine line radius*/;
			obj["Hole Plane", /*ignored*/ "MinHoleDepth"] = "0.010000"/*0.010000; 10mm (0.393700 Inch) is a good distance for shallow holes*/;

			// Hole Ball
			obj["Hole Ball", /*ignored*/ "NumEdges"] = "4";
			obj["Hole Ball", /*ignored*/ "MaxHoleBallIter"] = "100";
			obj["Hole Ball", /*ignored*/ "HoleRadiusPercent"] = "20.000000"/*taper allowed on radius 20% = 80%*/;
			obj["Hole Ball", /*ignored*/ "RadiusToDetectFlat"] = "false"/*if the ball is under a flat */;

			// Composite Hole
			obj["Composite Hole", /*ignored*/ "ProjectionType"] = "1";
			obj["Composite Hole", /*ignored*/ "AngleEdgeSeperation"] = "0.436332";

			return obj;
		}

		private CfgGeneric LoadSurfaceEnhancedTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.SurfaceEnhanced, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"qsf\"";

			// other settings
			LoadBasicTargetSettings( ref obj );

			// Debug
			obj["Debug", /*ignored*/ "FullDebugData"] = "false"/*not sure what this is, but it was in the ccg code, for writing to log/surf_s.dat*/;
			obj["Debug", /*ignored*/ "TimingData"] = "false"/*comment:date to be moved shortly*/;
			obj["Debug", /*ignored*/ "MaxScannerRetry"] = "3"/*maximum number of scanner resets due to motion faults before abort.*/;
			obj["Debug", /*ignored*/ "ReportNominalAngle"] = "false" /*correct number but by passes quality search when true*/;

			// Quality Search
			obj["Quality Search", /*ignored*/ "MaxSearchIterations"] = "5";
			obj["Quality Search", /*ignored*/ "ClusterBound"] = "0.000026";
			obj["Quality Search", /*ignored*/ "NumSegments"] = "5";
			obj["Quality Search", /*ignored*/ "PointsPerSegment"] = "10"/*retro quality points per segment in SufaceSearch*/;
			obj["Quality Search", /*ignored*/ "Timeout"] = "3.00" /*wry timeout*/;
			obj["Quality Search", /*ignored*/ "UsePVI"] = "false"/*use pvi in quality search Sanmar QSF*/;


			return obj;
		}

		private CfgGeneric LoadStareTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.Stare, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"Stare\"";

			// other settings
			LoadBasicTargetSettings( ref obj );

			obj["Scanning", /*ignored*/ "SweepDelay"] = "100" /*time is the milliseconds to wait between sweeps*/;

			return obj;
		}

		private CfgGeneric LoadSpiralTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.Spiral, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"spiral\"";

			// other settings
			LoadBasicTargetSettings( ref obj );

			obj["Spiral", /*ignored*/ "PointSpacing"] = "1.745e-5" /*rad 0.001 degrees(should get more points)*/;
			obj["Spiral", /*ignored*/ "LineSpacing"] = "1.745e-4" /*rad 0.01 Degrees(diameter between adjacent spirals?) using 10 times right now*/;
			obj["Spiral", /*ignored*/ "Radius"] = "8.7266e-4"/*rad 0.05 degrees*/;
			obj["Spiral", /*ignored*/ "StartAngle"] = "0.00e+000" /*rad Pretty much must start at zero because of rolling gum movement*/;
			obj["Spiral", /*ignored*/ "RadialOffSet"] = "0.00e+000" /*rad nonzero seems to lead to big jerk*/;

			return obj;
		}

		private CfgGeneric LoadSpiralScanTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.SpiralScan, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"spiralscan\"";

			// other settings
			LoadBasicTargetSettings( ref obj );

			obj["Spiral", /*ignored*/ "PointSpacing"] = "1.745e-5" /*rad 0.001 degrees(should get more points)*/;
			obj["Spiral", /*ignored*/ "LineSpacing"] = "1.745e-4" /*rad 0.01 Degrees(diameter between adjacent spirals?) using 10 times right now*/;
			obj["Spiral", /*ignored*/ "Radius"] = "8.7266e-4"/*rad 0.05 degrees*/;
			obj["Spiral", /*ignored*/ "StartAngle"] = "0.00e+000" /*rad Pretty much must start at zero because of rolling gum movement*/;
			obj["Spiral", /*ignored*/ "RadialOffSet"] = "0.00e+000" /*rad nonzero seems to lead to big jerk*/;

			return obj;
		}


		private CfgGeneric LoadSectionCutTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.SectionCut, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"sectioncut\"";

			// other settings
			LoadBasicTargetSettings( ref obj );

			obj["DSP Parameters", /*ignored*/ "StackNum"] = "20"/*ignored*/;

			// Debug
			obj["Debug", /*ignored*/ "WriteSectcutLog"] = "false"/*write section cut log file*/;
			obj["Debug", /*ignored*/ "WriteSectcutDat"] = "false"/*write section cut data file*/;
			obj["Debug", /*ignored*/ "ForceAutoFocus"] = "false"/*autofocus even if not going to golden go*/;
			obj["Debug", /*ignored*/ "PauseAlg1"] = "false"/*breaks after algorithm one*/;
			obj["Debug", /*ignored*/ "NoAlgOneIntWithPlane"] = "false";
			obj["Debug", /*ignored*/ "NoSectionCutTracking"] = "false";
			obj["Debug", /*ignored*/ "InhibitAResync"] = "false";
			obj["Debug", /*ignored*/ "NoNPeakSearch"] = "false";
			obj["Debug", /*ignored*/ "UseApiAbortMove"] = "false";
			obj["Debug", /*ignored*/ "CodesFor1st2Qual"] = "false" /*ignored*/;
			obj["Debug", /*ignored*/ "WriteSectCutDiag"] = "false";
			obj["Debug", /*ignored*/ "DebugPrintf"] = "false"/*ignored*/;
			obj["Debug", /*ignored*/ "NoInitExamineChordHeight"] = "false";
			obj["Debug", /*ignored*/ "NoSubsequentAlgorithmOne"] = "false";
			obj["Debug", /*ignored*/ "ReturnAtLeastOnePoint"] = "false";
			obj["Debug", /*ignored*/ "STATUS_FATAL_DEBUG4"] = "false";
			obj["Debug", /*ignored*/ "DoAWriteError"] = "false";

			// General
			obj["General", /*ignored*/ "AutoFocusDelta"] = "0.50"/*ignored*/;
			obj["General", /*ignored*/ "CollectDataSleep"] = "100"/*ignored*/;
			obj["General", /*ignored*/ "FirstPointSleep "] = "100"/*ignored*/;
			obj["General", /*ignored*/ "GotoVelocity"] = "1.047198"/*rad/s*/;
			obj["General", /*ignored*/ "LimitCount"] = "10"/*ignored*/;
			obj["General", /*ignored*/ "PseudoVisionVelocity"] = "0.001047"/*rad/s*/;
			obj["General", /*ignored*/ "PseudovisionStacking"] = "4"/*ignored*/;
			obj["General", /*ignored*/ "PseudovisionDoppler "] = "1"/*ignored*/;
			obj["General", /*ignored*/ "PostAbortSleep"] = "400"/*ignored*/;
			obj["General", /*ignored*/ "TransverseScanDeg"] = "0.020"/*rad*/;
			obj["General", /*ignored*/ "MaxOffPlanePoints"] = "5"/*ignored*/;
			obj["General", /*ignored*/ "DisplayUnits"] = "i"/*ignored*/;
			obj["General", /*ignored*/ "Compensation"] = "115"/*ignored*/;

			return obj;
		}

		private CfgGeneric LoadEdgeSearchTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.EdgeSearch, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"edgesearch\"";

			// other settings
			LoadBasicTargetSettings( ref obj );

			obj["EdgeRod Target", /*ignored*/ "EdgeTolerance"] = "0.000200"/*0.200000 mm*/;
			obj["EdgeRod Target", /*ignored*/ "MaxIter"] = "5";
			obj["EdgeRod Target", /*ignored*/ "MinQuality"] = "30.000000"/*ignored*/;
			obj["EdgeRod Target", /*ignored*/ "LineRadius"] = "0.000500"/*ignored*/;
			obj["EdgeRod Target", /*ignored*/ "SearchRadius"] = "0.008000 "/*8.000000mm Diameter Limit of hole*/;
			obj["EdgeRod Target", /*ignored*/ "NumPreMeasurement"] = "60"/*ignored*/;
			obj["EdgeRod Target", /*ignored*/ "Stacking"] = "8"/*ignored*/;
			obj["EdgeRod Target", /*ignored*/ "MinScanWidth"] = "0.000500"/*minimal distance through shadow of hole*/;
			obj["EdgeRod Target", /*ignored*/ "MaxPtsPerScan"] = "2000"/*ignored*/;
			obj["EdgeRod Target", /*ignored*/ "AvgMaxQual"] = "false"/*ignored*/;

			return obj;
		}

		private CfgGeneric LoadWScanTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.Wscan, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"wscan\"";

			// other settings
			LoadBasicTargetSettings( ref obj );

			// Wscan Parms
			obj["Wscan Parms", /*ignored*/ "NumLines"] = "6"/*converted to dsphelper settings for the DSP to do it all*/;
			obj["Wscan Parms", /*ignored*/ "ScanSpeed"] = "0.000294"/*rad/s*/;
			obj["Wscan Parms", /*ignored*/ "WidthRatio"] = "1.000000" /*ignored*/;

			return obj;
		}

		private CfgGeneric LoadTapeTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.Tape, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"Tape\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			// Tape Target
			obj["Tape Target", /*ignored*/ "Tol"] = "0.000300" /*m.;0.300000 mm maximum allowable distance between residual and line to deem a point good*/;
			obj["Tape Target", /*ignored*/ "MinDistOfTwoPts"] = "0.001000" /*m 1.000000 [mm] this defines the EdgeToll in the Track Algorithm effecting edge continuity*/;
			obj["Tape Target", /*ignored*/ "QBandWidth"] = "20.000000"/*(percentage value adds and subtracts this percentage from the peak quality to find start and stop of band*/;
			obj["Tape Target", /*ignored*/ "DensityRatio"] = "2.000000" /*ignored*/;
			obj["Tape Target", /*ignored*/ "MinTapeIdentificationThreshold"] = "70.000000"/*percentage of peak quality the tape must achieve to be classified as tape*/;
			obj["Tape Target", /*ignored*/ "QualityGapTapeToSurface"] = "20.000000"/*percentage of tape quality that surface must achieve to follow it*/;
			obj["Tape Target", /*ignored*/ "Stacking"] = "3"/*ignored*/;
			obj["Tape Target", /*ignored*/ "TapeThickness"] = "0.000100" /*m; 0.050000 mm blue tape used in initial scanning*/;
			obj["Tape Target", /*ignored*/ "MaxEdgeDistToTape"] = "0.002000"/*changed from 2.5 to 2, 2.000000 [mm];*/;

			return obj;
		}

		private CfgGeneric LoadTrackTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.Track, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"Track\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			// Debug
			obj["Debug", /*ignored*/ "DisplayMeasuredpoints"] = "false" /*displays points on screen (change from te code)*/;

			// Scanning
			obj["Scanning", /*ignored*/ "Tol"] = "0.000200" /*m.;0.200000[mm] weighted mean residual tolerance for the tracking algorithm*/;
			obj["Scanning", /*ignored*/ "Stacking"] = "2" /*(staking) Prestaking is from 4 to 3*/;
			obj["Scanning", /*ignored*/ "Resolutionfactor"] = "2.000000" /*ignored*/;
			obj["Scanning", /*ignored*/ "TapeWidth"] = "0.010000"/*m.;change to 0.010160 [m] (0.4 inch)2000 [mm];this should match what is in the tape scan settings*/;
			obj["Scanning", /*ignored*/ "MinDistOfTwoPts"] = "0.001000"/*m.;1.000000 [mm] this gives an offset from the tape in the direction of greater curvature to allow better surface measurements (minimum surface point distance)*/;
			obj["Scanning", /*ignored*/ "Do2ndScan"] = "true"/*ignored*/;
			obj["Scanning", /*ignored*/ "MaxScanLength"] = "10.000000"/*m.;(maximum allowable length of track scan in meters)*/;
			obj["Scanning", /*ignored*/ "MaxPointsPerSide"] = "10000"/*ignored*/;
			obj["Scanning", /*ignored*/ "PerpTermThresh"] = "0.010000" /*m.;used to be 0.00200 meters threshold for the cross perpendicular term considered in the weighted mean of Track for intersection check.*/;

			// Reflection
			obj["Reflection", /*ignored*/ "QBandWidth"] = "20.000000" /*percentage value adds and subtracts this percentage from the peak quality to find start and stop of band*/;
			obj["Reflection", /*ignored*/ "MinTapeIdentificationThreshold"] = "70.000000"/*minimum percentage of the maximum peak the quality must achieve to be tape*/;
			obj["Reflection", /*ignored*/ "QualityGapTapeToSurface"] = "20.000000"/*tape must be at least this much percentage greater than surface after stiching 10% is ok*/;
			obj["Reflection", /*ignored*/ "MaxEdgeDistToTape"] = "0.002000"/*changed from 2.5 to 2, 2.000000 [mm];*/;

			// Prediction
			obj["Prediction", /*ignored*/ "MaxSpaceOnLine"] = "0.020000"/*m.;maximum allowable distance between points for line estimation.*/;
			obj["Prediction", /*ignored*/ "MinSpaceOnLine"] = "0.002000"/*m.;0.001000 estimation not perfect for really small spacing 0.0005*/;
			obj["Prediction", /*ignored*/ "MaxChordHeight"] = "0.001000" /*m.;maximum height allowed in decision algorithm to continue to use previous line*/;
			obj["Prediction", /*ignored*/ "TrackDirectionToLeft"] = "true"/*ignored*/;
			obj["Prediction", /*ignored*/ "NumPtforLineFit"] = "2" /*not used; now uses mean smallest spacing before the current*/;

			// Intersection
			obj["Intersection", /*ignored*/ "MinLengthForAngle"] = "0.005000"/*ignored*/;
			obj["Intersection", /*ignored*/ "MaxLengthForAngle"] = "0.010000"/*ignored*/;
			obj["Intersection", /*ignored*/ "MinIntersectionAngle"] = "0.785398"/*ignored*/;
			obj["Intersection", /*ignored*/ "SkipInterSection"] = "true"/*ignored*/;
			obj["Intersection", /*ignored*/ "SkipInterSectionScanRatio"] = "1.800000"/*ignored*/;
			obj["Intersection", /*ignored*/ "SkipInterSectionEnableMinDist"] = "0.020000"/*ignored meters*/;

			// Compensation
			obj["Compensation", /*ignored*/ "TapeThickness"] = "0.000100"/*meters*/;

			// Interpolation
			obj["Interpolation", /*ignored*/ "NumBsplinePoint"] = "0" /*ignored*/;

			return obj;
		}

		private CfgGeneric LoadScanLinesTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.ScanLines, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"Scanlines\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			obj["DSP Parameters", /*ignored*/ "StackNum"] = "20" /*ignored*/;
			return obj;
		}

		private CfgGeneric LoadFastMetrologyTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.FastMetrology, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"fastmetrology\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			// Debug
			obj["Debug", /*ignored*/ "SaveCmdPoints"] = "false";
			obj["Debug", /*ignored*/ "SaveWayPoints"] = "false";
			obj["Debug", /*ignored*/ "SaveRawPoints"] = "false";
			obj["Debug", /*ignored*/ "SaveShortSegs"] = "false";
			obj["Debug", /*ignored*/ "SaveRangeStats"] = "false";
			obj["Debug", /*ignored*/ "SaveRangeData"] = "false";
			obj["Debug", /*ignored*/ "SaveDotProducts"] = "false";
			obj["Debug", /*ignored*/ "SaveRangeFitData"] = "false";

			// FastMetrologyTarget
			obj["FastMetrologyTarget", /*ignored*/ "LongSegmentTime"] = "0.030000"/*0.0250 timing of segment duration*/;
			obj["FastMetrologyTarget", /*ignored*/ "LongSegmentMaxVel"] = "30.000000"/*rad/s*/;
			obj["FastMetrologyTarget", /*ignored*/ "RotationAngle"] = "1.000000"/*ignored*/;
			obj["FastMetrologyTarget", /*ignored*/ "MinimumVelocity"] = "0.000100"/*Golden Go velocity*/;
			obj["FastMetrologyTarget", /*ignored*/ "CloseThreshSquared"] = "1e-009"/*not used*/;

			// FitStats
			obj["FitStats", /*ignored*/ "SpreadTolerance"] = "0.800000"/*used to align points with scan pattern*/;
			obj["FitStats", /*ignored*/ "ErrorTolerance"] = "0.000100"/*(is this rad) (was 0.0002) Wavelength deg 1.7453e-6 rad; 1e-05 worked well. 2e-6 too small, 5e-5 works pretty well*/;
			obj["FitStats", /*ignored*/ "MinPts"] = "7"/*minPts(was 6, maybe up it, try 9)*/;
			obj["FitStats", /*ignored*/ "PercentQToKeep"] = "90.000000" /*percentage of peak quality to keep*/;
			return obj;
		}

		private CfgGeneric LoadPlaneVectorIntersectionTarget()
		{
			// complete
			CfgGeneric obj = new CfgGeneric( ConfigType.PlaneVectorIntersection, _ver );
			// general
			obj[""/*ignored*/, "CfgName"] = "\"PVI\""/*freeform name*/;

			// other settings
			LoadBasicTargetSettings( ref obj );

			// PVI
			obj["PVI Target", /*ignored*/ "MaxIterations"] = "4";
			obj["PVI Target", /*ignored*/ "MinScanTimeOut"] = "5.000000" /*default scan timeout*/;
			obj["PVI Target", /*ignored*/ "ScanElevation"] = "true";

			// Tolerances
			obj["Tolerances", /*ignored*/ "AngleThreshold"] = "80.000000"/*this doesn't appear to really be used anywhere*/;
			obj["Tolerances", /*ignored*/ "Nom2MeasAngCheck"] = "80.000000"/*this doesn't appear to really be used anywhere*/;
			obj["Tolerances", /*ignored*/ "PercentFiltered"] = "30.000000"/*% of points allowable to be filtered for a plane to be estimated*/;
			obj["Tolerances", /*ignored*/ "RangeFilterMultiplier"] = "2.500000" /*multiplier for the fit error*/;
			obj["Tolerances", /*ignored*/ "RangeFilterRatio"] = "0.900000"/*ration for the fit error to be used to filter data*/;
			obj["Tolerances", /*ignored*/ "QualityFilter"] = "20.000000"/*tolerance that rejects points that are significantly lower in quality than the peak's*/;

			// User Input
			obj["User Input", /*ignored*/ "NumScanPts"] = "25" /*number of points in the scanbox*/;
			obj["User Input", /*ignored*/ "BoxDimension"] = "0.003000"/*the scan box size in meters*/;

			return obj;
		}

		#endregion
	}
}
