/*
 * Moves files between the local computer and a remote unit over FTP through one FtpHelper. It
 * packs downloaded files into cabinet files, unpacks cabinets back onto the unit, and edits a few
 * settings files in place on the unit. BackupDirectory, CopyDirectory and Restore share the
 * _nFiles, _nCurFileNum, _nProgressSize and _nTotalSize counters, which their progress handlers
 * turn into LRCabProgressEventArgs for TransferProgress, so running two of them at once on one
 * instance would mix their counts. A restore can first check, over telnet and a /root listing,
 * that the cabinet's machine folder and the unit's OS suit each other. Credentials chosen by
 * SetupUsernamePassword stay on the worker until changed, and GetHostName picks its source file
 * from that username.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using AlbeNex.LR.CabinetLib;
using AlbeNex.LR.Common;
using System.IO;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using System.Globalization;

namespace AlbeNex.LR.FileTransfer
{
	/// <summary>
	/// Most public operations log at info level, wrap one FtpHelper call, let
	/// MUserCancelledException through unchanged and hand any other exception to MError with a
	/// message key and the paths involved.
	/// </summary>
	internal class LRFileUtility
	{
		#region Declarations

		private static readonly ILog log = LogManager.GetLogger();
		/// <summary>
		/// Holds the FTP connection settings. The address, credential and timeout properties below
		/// read and write straight through to it, and each transfer method hooks its own handler to
		/// its TransferProgress event for the length of the call.
		/// </summary>
		private FtpHelper _worker = new FtpHelper();

		/// <summary>
		/// Replaced with a new instance at the start of each GetInstallType call and filled in by
		/// GetInstallType_CabExtractOpen while that call extracts.
		/// </summary>
		private RestoreTypeHelper _installTypeHelper = new RestoreTypeHelper();

		/// <summary>
		/// Used only by Restore, to run uname on the unit when the version check is on.
		/// </summary>
		private TelnetHelper _telnetHelper = new TelnetHelper(100, 1);

		#endregion

		public LRFileUtility()
		{
		}

		#region Accessors

		public IPAddress LRAddress
		{
			// The worker keeps the address as a string; reading parses it back, so a null on the
			// worker gives null here.
			get { return Worker.IPAddress == null ? null : IPAddress.Parse(Worker.IPAddress); }
			set { Worker.IPAddress = value == null ? null : value.ToString(); }
		}

		public string FtpUsername
		{
			get { return Worker.Username; }
			set { Worker.Username = value; }
		}

		/// <summary>
		/// The number of seconds to wait on initial connect before timing out.
		/// </summary>
		public uint FtpConnectTimeout
		{
			get { return Worker.ConnectTimeout; }
			set { Worker.ConnectTimeout = value; }
		}

		private FtpHelper Worker
		{
			get { return _worker; }
		}

		/// <summary>
		/// Write-only: the password is kept only on the worker.
		/// </summary>
		public string FtpPassword
		{
			set { Worker.Password = value; }
		}

		/// <summary>
		/// Put in front of each cabinet entry name when a restore uploads it. It is joined with no
		/// separator added, so any trailing separator wanted must be part of this value.
		/// </summary>
		public string RestoreRootDirectory
		{
			get;
			set;
		} = string.Empty;

		#endregion

		#region Events

		/// <summary>
		/// Raised from the worker's progress during BackupFile, BackupDirectory, CopyDirectory and
		/// Restore. A handler can set Cancel on the args, and that choice is copied back onto the
		/// worker's event args.
		/// </summary>
		public event EventHandler<LRCabProgressEventArgs> TransferProgress;

		/// <summary>
		/// Raised once per extracted cabinet entry during Restore, before the upload, with the
		/// entry name and the local temp file. That temp file is deleted once the entry is handled,
		/// so a subscriber has to read or copy it inside the handler.
		/// </summary>
		public event EventHandler<RestoredFileAvailableEventArgs> RestoredFileAvailable;

		#endregion

		#region Methods

		/// <summary>
		/// Tries the anonymous login first and the root login second, keeping the first pair that
		/// can list /root. Returns false with both credentials blanked when neither works.
		/// </summary>
		internal bool SetupUsernamePassword()
		{
			if (AttemptUsernamePassword("ftp", "anonymous"))
				return true;
			if (AttemptUsernamePassword("root", "<root-password>"))
				return true;
			return false;
		}

		/// <summary>
		/// Listing /root is the probe that proves the pair. On any failure the username and
		/// password are reset to empty, so a rejected pair is not left on the worker.
		/// </summary>
		private bool AttemptUsernamePassword(string username, string password)
		{
			try
			{
				FtpUsername = username;
				FtpPassword = password;
				Worker.ListDirectory("/root", false);
				return true;
			}
			catch
			{
				FtpUsername = string.Empty;
				FtpPassword = string.Empty;
				return false;
			}
		}

		/// <summary>
		/// Back up a file on the MV200 to a LR cabinet file.
		/// </summary>
		public void BackupFile(string remoteFileName, string cabName)
		{
			// Downloads the remote file to a fresh temp file, then writes a cabinet holding that
			// one file with its remote path as the entry name.
			if (log.IsInfoEnabled)
				log.InfoFormat("Back up file '{0}' to '{1}'", remoteFileName, cabName);

			// Stays empty until GetTempFileName succeeds, so the finally block deletes only a temp
			// file that was actually created.
			string localFileName = string.Empty;
			// Subscribed before the download and removed in finally, so progress reaches
			// TransferProgress only for this call, even when it fails.
			Worker.TransferProgress += BackupFile_TransferProgress;
			try
			{
				localFileName = System.IO.Path.GetTempFileName();
				Worker.DownloadFile(remoteFileName, localFileName, overwrite: true);

				CabOut cabOut = new CabOut();
				cabOut.Open(cabName);
				// The remote path becomes the entry name, and Restore uploads each entry to the
				// store name it reports.
				cabOut.AddFile(localFileName, remoteFileName);
				cabOut.Close();
			}
			catch (MUserCancelledException e)
			{
				// Cancellation is rethrown as it is rather than wrapped in an UnableToBackupFile
				// error.
				throw e;
			}
			catch (Exception e)
			{
				MError.Cascade("UnableToBackupFile", e, "remoteFile", remoteFileName, "cabName", cabName);
			}
			finally
			{
				Worker.TransferProgress -= BackupFile_TransferProgress;
				if (localFileName != string.Empty)
					System.IO.File.Delete(localFileName);
			}

			if (log.IsInfoEnabled)
				log.Info("Back up file complete");
		}

		private void BackupFile_TransferProgress(object sender, LRFileTransferProgressEventArgs e)
		{
			// With no subscriber nothing is raised, and the worker's Cancel is left untouched.
			if (TransferProgress != null)
			{
				// A single-file backup has no overall counters, so only the worker's own file
				// progress is wrapped.
				var newArgs = new LRCabProgressEventArgs(e);
				TransferProgress(this, newArgs);

				if (log.IsInfoEnabled)
					log.InfoFormat("BackupFile Progress: {0} of {1} bytes transferred", e.CurrentFileProgress, e.CurrentFileSize);

				// Copies the subscriber's choice back onto the worker's args so the worker can see
				// a cancel request.
				e.Cancel = newArgs.Cancel;
			}
		}

		/// <summary>
		/// Number of non-directory entries in the current transfer; for Restore, the cabinet's file
		/// count.
		/// </summary>
		private int _nFiles;

		/// <summary>
		/// One-based index of the file being transferred; 0 before the first file starts.
		/// </summary>
		private int _nCurFileNum;

		/// <summary>
		/// Sum of the sizes of all files in the current transfer. Restore sets it to -1 because the
		/// extracted sizes are not known in advance.
		/// </summary>
		private int _nTotalSize;

		/// <summary>
		/// Bytes of the files already finished, not counting the file in progress.
		/// </summary>
		private int _nProgressSize;

		public void BackupDirectory(string remoteDirectory, string cabName, bool delete)
		{
			if (log.IsInfoEnabled)
				log.InfoFormat("Back up directory '{0}' to '{1}' (delete={2})", remoteDirectory, cabName, delete);

			// Checked before anything is subscribed or created, so a missing directory fails
			// without touching cabName.
			if (!Worker.DirectoryExists(remoteDirectory))
				MError.Throw("UnableToBackupDirectory", "Remote directory not found.", "remoteDirectory", remoteDirectory, "cabName", cabName);

			Worker.TransferProgress += BackupDirectory_TransferProgress;
			var cabOut = new CabOut();
			try
			{
				// Recursive listing. Directory entries in it are skipped for transfer but kept for
				// the delete step.
				var files = Worker.ListDirectory(remoteDirectory, recursive: true);

				_nFiles = 0;
				_nCurFileNum = 0;
				_nTotalSize = 0;
				_nProgressSize = 0;

				// The first pass only totals counts and sizes, so progress can show overall
				// figures from the first byte.
				foreach (var file in files)
				{
					if (!file.IsDirectory)
					{
						_nFiles++;
						_nTotalSize += file.Size;
					}
				}

				cabOut.Open(cabName);

				_nCurFileNum = 0;
				foreach (var file in files)
				{
					if (!file.IsDirectory)
					{
						_nCurFileNum++;
						// Each file gets its own temp file, which is deleted even when the
						// download or the add fails.
						string localFile = System.IO.Path.GetTempFileName();
						try
						{
							Worker.DownloadFile(file.FullName, localFile, overwrite: true);
							cabOut.AddFile(localFile, file.FullName);
						}
						finally
						{
							System.IO.File.Delete(localFile);
						}

						// Added only after the file is in the cabinet, so the handler's sum of
						// this value and the current file's progress never counts a finished file
						// twice.
						_nProgressSize += file.Size;
					}
				}
				// The cabinet is closed before any remote delete, so remote entries are removed
				// only once the whole cabinet was written without error.
				cabOut.Close();

				if (delete)
				{
					//files list is ordered in BFS. Delete in reverse to remove files prior to removing containing directory.
					files.Reverse();

					// Every entry, files and directories alike, goes through DeleteFile. A failure
					// on one is dismissed so the rest are still tried.
					foreach (var file in files)
					{
						try
						{
							Worker.DeleteFile(file.FullName);
						}
						catch (Exception e)
						{
							MError.Dismiss("Unable to delete remote file '" + file.FullName + "'", e);
						}
					}
				}
			}
			catch (MUserCancelledException e)
			{
				// On cancel or error the partial cabinet is closed and removed from disk, so no
				// incomplete backup is left at cabName.
				cabOut.Close();
				File.Delete(cabName);
				throw e;
			}
			catch (Exception e)
			{
				cabOut.Close();
				File.Delete(cabName);
				MError.Cascade("UnableToBackupDirectory", e, "remoteDirectory", remoteDirectory, "cabName", cabName);
			}
			finally
			{
				Worker.TransferProgress -= BackupDirectory_TransferProgress;
				cabOut.Close();
			}

			if (log.IsInfoEnabled)
				log.Info("Back up directory complete");
		}

		private void BackupDirectory_TransferProgress(object sender, LRFileTransferProgressEventArgs e)
		{
			if (TransferProgress != null)
			{
				// Overall progress is finished bytes plus the current file's bytes. For files of
				// 100 and 300 bytes, with the second at 50, this reports 150 of 400, file 2 of 2.
				var newArgs = new LRCabProgressEventArgs(e, _nCurFileNum, _nFiles, _nProgressSize + e.CurrentFileProgress, _nTotalSize);
				TransferProgress(this, newArgs);

				if (log.IsInfoEnabled)
					log.InfoFormat("BackupDirectory Progress: Overall: {0}/{1} File: {2} of {3} ({4}) {5}/{6}", newArgs.CabProgress, newArgs.CabSize, newArgs.CurrentFileNum, newArgs.TotalFileCount, newArgs.CurrentFileName, newArgs.CurrentFileProgress, newArgs.CurrentFileSize);

				e.Cancel = newArgs.Cancel;
			}
		}

		/// <summary>
		/// Copy a remote directory on the cabinet to the local computer.
		/// </summary>
		public void CopyDirectory(string remoteDirectory, string localDirectory, bool delete)
		{
			if (log.IsInfoEnabled)
				log.InfoFormat("Copy directory '{0}' to '{1}' (delete={2})", remoteDirectory, localDirectory, delete);

			// Creates the local directory if it is missing; only a failure to create it is
			// reported, as DirectoryDoesNotExist.
			if (!System.IO.Directory.Exists(localDirectory))
			{
				//This one doesn't need to get logged by MUI, because it is the callers responsibility
				//to ensure that the directory is created before calling this method or at the very worst,
				//it passes in a bad directory name, in which case, this will throw an exception below
				try
				{
					System.IO.Directory.CreateDirectory(localDirectory);
				}
				catch (Exception e)
				{
					MError.Cascade("DirectoryDoesNotExist", e, "directory", localDirectory);
				}
			}

			Worker.TransferProgress += CopyDirectory_TransferProgress;
			// Unlike the backups, errors here are not wrapped. They leave through the finally,
			// which only unsubscribes the handler.
			try
			{
				// Non-recursive: only files directly in remoteDirectory are copied, and
				// subdirectories are neither copied nor deleted.
				var files = Worker.ListDirectory(remoteDirectory, recursive: false);

				_nFiles = 0;
				_nCurFileNum = 0;
				_nTotalSize = 0;
				_nProgressSize = 0;

				foreach (var file in files)
				{
					if (!file.IsDirectory)
					{
						_nFiles++;
						_nTotalSize += file.Size;
					}
				}

				_nCurFileNum = 0;
				foreach (IFtpFileInfo file in files)
				{
					if (!file.IsDirectory)
					{
						_nCurFileNum++;
						// Each file keeps its remote name in localDirectory and overwrites any
						// local file of that name.
						var localFile = System.IO.Path.Combine(localDirectory, file.Name);
						Worker.DownloadFile(file.FullName, localFile, overwrite: true);
						_nProgressSize += file.Size;
					}
				}

				// Reached only after every download succeeded, since a download error leaves the
				// try; a failed copy therefore deletes nothing remotely.
				if (delete)
				{
					foreach (IFtpFileInfo file in files)
					{
						try
						{
							if (!file.IsDirectory)
							{
								Worker.DeleteFile(file.FullName);
							}
						}
						catch (Exception e)
						{
							MError.Dismiss("Unable to delete remote file '" + file.FullName + "'", e);
						}
					}
				}
			}
			finally
			{
				Worker.TransferProgress -= CopyDirectory_TransferProgress;
			}

			if (log.IsInfoEnabled)
				log.Info("Copy directory complete");
		}

		private void CopyDirectory_TransferProgress(object sender, LRFileTransferProgressEventArgs e)
		{
			if (TransferProgress != null)
			{
				// Same overall formula as BackupDirectory_TransferProgress, over the counters
				// CopyDirectory set.
				var newArgs = new LRCabProgressEventArgs(e, _nCurFileNum, _nFiles, _nProgressSize + e.CurrentFileProgress, _nTotalSize);
				TransferProgress(this, newArgs);

				if (log.IsInfoEnabled)
					log.InfoFormat("CopyDirectory Progress: Overall: {0}/{1} File: {2} of {3} ({4}) {5}/{6}", newArgs.CabProgress, newArgs.CabSize, newArgs.CurrentFileNum, newArgs.TotalFileCount, newArgs.CurrentFileName, newArgs.CurrentFileProgress, newArgs.CurrentFileSize);

				e.Cancel = newArgs.Cancel;
			}
		}

		public void Restore(string cabFile, bool checkVersion = true)
		{
			if (log.IsInfoEnabled)
				log.InfoFormat("Restore Cab File '{0}'", cabFile);

			//Ensure correct OS version is being used:
			OsType currentOs = OsType.Unknown;
			// With checkVersion false, both the telnet OS check and the folder and OS
			// compatibility checks are skipped, and currentOs stays Unknown.
			if (checkVersion)
			{
				//Telnet connect:
				if (!_telnetHelper.Connect(LRAddress))
				{
					MError.Throw("Unable to connect via telnet to verify remote OS.");
				}

				//Run uname:
				string output, error;
				// Output and error come back separately; a non-empty error stops the restore
				// before the cabinet is touched.
				output = _telnetHelper.UNameAll(out error);

				//Error is usually the invalid user name, password or message that we are in ftp/clradmin
				if (!string.IsNullOrEmpty(error))
				{
					MError.Throw("Unable to get OS version: " + error);
				}

				//Check the output:
				if (output.Contains("425"))
				{
					// The substrings are tested in order and the first match wins. Output holding
					// "6.5" but not "425" gives Qnx65, and output matching none of the four leaves
					// Unknown.
					currentOs = OsType.Qnx425;
				}
				else if (output.Contains("6.5"))
				{
					currentOs = OsType.Qnx65;
				}
				else if (output.Contains("6.6"))
				{
					currentOs = OsType.Qnx66;
				}
				else if (output.Contains("7.0"))
				{
					currentOs = OsType.Qnx70;
				}
			}

			// Checked after the telnet step, so a missing cabinet is reported only once the OS
			// query has run.
			if (!File.Exists(cabFile))
				throw new System.IO.FileNotFoundException("FileNotFound", cabFile);

			var embeddedDirectory = string.Empty;

			//Set attempted restore firmware type based off version of cab file name:
			if (checkVersion)
			{
				// GetEmbeddedDirectory returns, for example, "/root/mv300", which becomes "mv300"
				// here to compare with the lowercased RestoreType name. A null (no machine folder
				// on the unit) skips the folder check.
				embeddedDirectory = GetEmbeddedDirectory()?.Replace("/root/", "");
				// Runs a full extract pass over the cabinet to learn its machine folder before the
				// real extraction below.
				var installTypeHelper = GetInstallType(cabFile);
				
				//Go through machine install types:
                if (embeddedDirectory != null)
                {
                    if (embeddedDirectory != installTypeHelper.RestoreType.ToString().ToLower())
                    {
                        MError.Throw("Incompatible Restore, Cabinet File Folder: " + installTypeHelper.RestoreType.ToString().ToLower() + ", Current System Folder: " + embeddedDirectory);
                    }
                }

				//Go through os version immediately to avoid any reset of config files during reset
				if (installTypeHelper.RestoreType == RestoreType.Mv200) //Os 5.0 or 6.0
				{
					// Unknown, meaning no substring matched, passes for Mv200 and Mv300. It fails
					// for Mv300m, Mv300g and Mv400, which need a matched version.
					if (currentOs != OsType.Unknown && currentOs != OsType.Qnx65)
					{
						MError.Throw(string.Format("Incompatible Restore, Cabinet File Folder: {0} and OS: {1}", installTypeHelper.RestoreType.ToString().ToLower(), currentOs));
					}
				}

				if (installTypeHelper.RestoreType == RestoreType.Mv300) //Os 5.2 or 6.1
				{
					if (currentOs != OsType.Unknown && currentOs != OsType.Qnx65 && currentOs != OsType.Qnx66)
					{
						MError.Throw(string.Format("Incompatible Restore, Cabinet File Folder: {0} and OS: {1}", installTypeHelper.RestoreType.ToString().ToLower(), currentOs));
					}
				}

				if (installTypeHelper.RestoreType == RestoreType.Mv300m) //Os 5.2 or 6.1
				{
					if (currentOs != OsType.Qnx65 && currentOs != OsType.Qnx66)
					{
						MError.Throw(string.Format("Incompatible Restore, Cabinet File Folder: {0} and OS: {1}", installTypeHelper.RestoreType.ToString().ToLower(), currentOs));
					}
				}

				// Mv300g and Mv400 accept only Qnx70, while Mv300m above accepts Qnx65 or Qnx66.
				if (installTypeHelper.RestoreType == RestoreType.Mv300g || installTypeHelper.RestoreType == RestoreType.Mv400) // Os 7.0
				{
					if (currentOs != OsType.Qnx70)
					{
						MError.Throw(string.Format("Incompatible Restore, Cabinet File Folder: {0} and OS: {1}", installTypeHelper.RestoreType.ToString().ToLower(), currentOs));
					}
				}
			}

			CabIn cabIn = new CabIn();
			cabIn.Open(cabFile);
			// Counters are reset for this cabinet; _nCurFileNum is advanced in
			// Restore_CabExtractOpen as each entry starts.
			_nFiles = cabIn.GetNumFiles();
			_nCurFileNum = 0;
			_nProgressSize = 0;
			_nTotalSize = -1; // We don't know the total size until we have extracted all the files

			// The open handler gives each entry a temp file, the close handler uploads it, and the
			// worker's progress during that upload feeds TransferProgress.
			cabIn.ExtractOpen += new ExtractOpenHandler(Restore_CabExtractOpen);
			cabIn.ExtractClose += new ExtractCloseHandler(Restore_CabExtractClose);
			Worker.TransferProgress += new EventHandler<LRFileTransferProgressEventArgs>(Restore_TransferProgress);

			try
			{
				cabIn.Extract();
			}
			catch (MUserCancelledException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				MError.Cascade("RestoreFailed", e, "cabFile", cabFile, "ipAddress", LRAddress.ToString());
			}
			finally
			{
				cabIn.Close();
				Worker.TransferProgress -= Restore_TransferProgress;
			}
		}

		/// <summary>
		/// Extracts the cabinet with only an open handler attached, so
		/// GetInstallType_CabExtractOpen inspects each entry's path, then returns the fresh helper
		/// it filled in. If no entry names a machine folder, RestoreType keeps whatever value a new
		/// RestoreTypeHelper starts with.
		/// </summary>
		public RestoreTypeHelper GetInstallType(string cabFile)
		{
			_installTypeHelper = new RestoreTypeHelper();

			if (log.IsInfoEnabled)
				log.InfoFormat("Restore Cab File '{0}'", cabFile);

			if (!File.Exists(cabFile))
				throw new System.IO.FileNotFoundException("FileNotFound", cabFile);

			CabIn cabIn = new CabIn();
			cabIn.Open(cabFile);

			cabIn.ExtractOpen += new ExtractOpenHandler(GetInstallType_CabExtractOpen);

			try
			{
				cabIn.Extract();
			}
			catch (MUserCancelledException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				MError.Cascade("RestoreFailed", e, "cabFile", cabFile, "ipAddress", LRAddress.ToString());
			}
			finally
			{
				cabIn.Close();
			}

			return _installTypeHelper;
		}

		private void GetInstallType_CabExtractOpen(object sender, ExtractOpenHandlerEventArgs args)
		{
			// The entry name is split on '/', so a segment must equal a folder name exactly;
			// "mv300m" matches only the mv300m test, not the "mv300" one.
			var pathList = GetQnxPathFileList(args.StoreName);

			// HasSettings is assigned on every entry, so the value left after extraction is that
			// of the last entry reported.
			_installTypeHelper.HasSettings = pathList.Contains("settings") && !pathList.Contains("temp.txt");//temp.txt is tmp file so it does not trigger settings in each system folder.

			// The tests run in this order and each match overwrites RestoreType. Within one entry,
			// mv200 beats mv300, which beats mv300m, mv300g and mv400; across entries, the last
			// matching entry decides.
			if (pathList.Contains("mv400"))
			{
				_installTypeHelper.RestoreType = RestoreType.Mv400;
			}

			if (pathList.Contains("mv300g"))
			{
				_installTypeHelper.RestoreType = RestoreType.Mv300g;
			}

			if (pathList.Contains("mv300m"))
			{
				_installTypeHelper.RestoreType = RestoreType.Mv300m;
			}

			if (pathList.Contains("mv300"))
			{
				_installTypeHelper.RestoreType = RestoreType.Mv300;
			}

			if (pathList.Contains("mv200"))
			{
				_installTypeHelper.RestoreType = RestoreType.Mv200;
			}
		}

		private void Restore_TransferProgress(object sender, LRFileTransferProgressEventArgs e)
		{
			if (TransferProgress != null)
			{
				// During a restore the total passed here is -1, as set in Restore.
				var newArgs = new LRCabProgressEventArgs(e, _nCurFileNum, _nFiles, _nProgressSize + e.CurrentFileProgress, _nTotalSize);
				TransferProgress(this, newArgs);

				if (log.IsInfoEnabled)
					log.InfoFormat("Restore Progress: Overall: {0}/{1} File: {2} of {3} ({4}) {5}/{6}", newArgs.CabProgress, newArgs.CabSize, newArgs.CurrentFileNum, newArgs.TotalFileCount, newArgs.CurrentFileName, newArgs.CurrentFileProgress, newArgs.CurrentFileSize);

				e.Cancel = newArgs.Cancel;
			}
		}

		private void Restore_CabExtractOpen(object sender, ExtractOpenHandlerEventArgs args)
		{
			// Each entry is given a fresh temp file as its FileName, which Restore_CabExtractClose
			// later uploads and deletes.
			args.FileName = System.IO.Path.GetTempFileName();
			_nCurFileNum++;
		}

		private void Restore_CabExtractClose(object sender, ExtractCloseHandlerEventArgs args)
		{
			try
			{
				if (RestoredFileAvailable != null)
					RestoredFileAvailable(this, new RestoredFileAvailableEventArgs(args.StoreName, args.FileName));

				try
				{
					//Do not upload these (note log checks for settings, backup does have settings):
					var pathList = GetQnxPathFileList(args.StoreName);
					// An entry is uploaded unless a path segment is log, logger, MCMDB.db or
					// LastActiveMcmIdFile, and a temp.txt segment forces the upload even then. For
					// example, "mv300/log/a.txt" is skipped and "mv300/log/temp.txt" is uploaded.
					if (!(
							(pathList.Contains("log")) ||
							(pathList.Contains("logger")) ||
							(pathList.Contains("MCMDB.db")) ||
							(pathList.Contains("LastActiveMcmIdFile"))
						) ||
						(pathList.Contains("temp.txt")))
					{
						// The target is RestoreRootDirectory, with null treated as empty, followed
						// directly by the entry name.
						Worker.UploadFile(args.FileName, (RestoreRootDirectory ?? string.Empty) + args.StoreName);
					}
				}
				catch (MUserCancelledException e)
				{
					MError.Dismiss("User cancelled UploadFile", e);
					// A cancel during upload is not rethrown; setting args.Exception is how the
					// cancel is passed on to the extraction.
					args.Exception = e;
				}
				catch (Exception e)
				{
					// A connection failure or I/O error is not retried. It is rethrown, caught by
					// the outer catch and handed to the extraction through args.Exception.
					if (e.InnerException != null)
					{
						if ((e.InnerException.Message.ToLower().Contains("unable to connect")) || (e.InnerException is System.IO.IOException))
						{
							throw e.Cascade("Unable to connect");
						}
					}

					#region HACK FIX FOR EARLIER MV200 VERSIONS
					if (log.IsInfoEnabled)
						log.InfoFormat("UploadFileFailed on first attempt. Directory might not exist. Destination='{0}'", args.StoreName);

					MError.Dismiss("First attempt failed, going to retry", e);
					// The retry creates each missing directory level of the target path, with the
					// RestoreRootDirectory prefix, and uploads again.
					string retryTarget = (RestoreRootDirectory ?? string.Empty) + args.StoreName;
					// For example, with an empty RestoreRootDirectory and entry "mv300/bin/a.cfg",
					// the parts are "mv300" and "bin", so "/mv300/" and then "/mv300/bin/" are
					// created if missing before the second upload.
					string[] retryDirs = System.IO.Path.GetDirectoryName(retryTarget).Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
					string retryDir = "/";
					for (int i = 0; i < retryDirs.Length; i++)
					{
						retryDir += retryDirs[i] + "/";
						if (!LRDirectoryExists(retryDir))
						{
							Worker.CreateDirectory(retryDir);
						}
					}
					// A failure here goes to the outer catch, so this second attempt is the last
					// one.
					Worker.UploadFile(args.FileName, retryTarget);
					if (log.IsInfoEnabled)
						log.InfoFormat("Second attempt at uploading {0} was successful", args.StoreName);
					#endregion HACK FIX
				}

				// Reached after a successful upload, a skipped entry or a cancel, so each of those
				// temp files is removed once handled.
				if (System.IO.File.Exists(args.FileName))
					System.IO.File.Delete(args.FileName);
			}
			catch (Exception e)
			{
				MError.Dismiss("Exception in extract callback. Passing on to terminate cab extraction", e);
				args.Exception = e;
			}
		}

		private List<string> GetQnxPathFileList(string file)
		{
			// Splits only on '/', so an entry name using '\' stays one segment.
			return file.Split('/').ToList();
		}

		public void BackupHostsFile(string destinationFileName)
		{
			if (log.IsInfoEnabled)
				log.InfoFormat("BackupHostsFile to '{0}'", destinationFileName);

			try
			{
				// Fixed remote path; GetHostName reads this file when logged in as ftp.
				Worker.DownloadFile("/root/etc/hosts", destinationFileName, overwrite: true);
			}
			catch (MUserCancelledException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				MError.Cascade("BackupHostsFileFailed", e, "destinationFileName", destinationFileName);
			}
		}

		/// <summary>
		/// Lists /root for the machine folders mv200, mv300, mv300m, mv300g and mv400, and returns
		/// the one found as "/root/" plus its name without a trailing slash, or null when none is
		/// present. Finding more than one is an error rather than a choice, so the if-chain below
		/// sees at most one flag set.
		/// </summary>
		public string GetEmbeddedDirectory()
		{
			if (log.IsInfoEnabled)
				log.InfoFormat("GetEmbeddedDirectory");

			try
			{
				//Get list of directories from root:
				var files = Worker.ListDirectory("/root", recursive: false);

				//Initialize:
				bool has200 = false;
				bool has300 = false;
				bool has300m = false;
				bool has300g = false;
				bool has400 = false;
				int numDirectoryFound = 0;

				//Look for any machine directories:
				foreach (var file in files)
				{
					//Only look at directories:
					if (file.IsDirectory)
					{
						// The match is exact and case-sensitive, so a folder named "MV300" is not
						// counted.
						switch (file.Name)
						{
							case "mv200":
								has200 = true;
								numDirectoryFound++;
								break;
							case "mv300":
								has300 = true;
								numDirectoryFound++;
								break;
							case "mv300m":
								has300m = true;
								numDirectoryFound++;
								break;
							case "mv300g":
								has300g = true;
								numDirectoryFound++;
								break;
							case "mv400":
								has400 = true;
								numDirectoryFound++;
								break;
						}
					}
				}

				if (numDirectoryFound > 1)
				{
					// Thrown inside the try, so it reaches the general catch below and is cascaded
					// as GetEmbeddedDirectoryFailed.
					MError.Throw("MultipleFirmwareVersionsInstalled");
				}

				//Determine, sort of hierarchal:
				if (has200)
				{
					log.InfoFormat("Embedded directory is /root/mv200/");
					return "/root/mv200";
				}
				else if (has300)
				{
					log.InfoFormat("Embedded directory is /root/mv300/");
					return "/root/mv300";
				}
				else if (has300m)
				{
					log.InfoFormat("Embedded directory is /root/mv300m/");
					return "/root/mv300m";
				}
				else if (has300g)
				{
					log.InfoFormat("Embedded directory is /root/mv300g/");
					return "/root/mv300g";
				}
				else if (has400)
				{
					log.InfoFormat("Embedded directory is /root/mv400/");
					return "/root/mv400";
				}

				log.InfoFormat("No firmware installed");
			}
			catch (MUserCancelledException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				MError.Cascade("GetEmbeddedDirectoryFailed", e);
			}
			// Reached when no machine folder exists.
			return null;
		}

		public List<IFtpFileInfo> ListDirectory(string path, bool recursive)
		{
			if (log.IsInfoEnabled)
				log.InfoFormat("ListDirectory '{0}'", path);

			try
			{
				return Worker.ListDirectory(path, recursive);
			}
			catch (MUserCancelledException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				MError.Cascade("ListDirectoryFailed", e, "path", path);
			}

			return null;
		}

		/// <summary>
		/// Retrieve the hostname for a given IP Address.
		/// </summary>
		public static string ParseHostName(string hostsFile, string ipAddress)
		{
			// Only null is rejected here; an empty or unknown address finds no line and returns
			// null.
			if (ipAddress == null)
				MError.Throw("InvalidInput", "function", "ParseHostName", "param", "ipAddress", "value", "<null>");

			using (StreamReader sr = new StreamReader(hostsFile))
			{
				string hostLine = "";
				while ((hostLine = sr.ReadLine()) != null)
				{
					hostLine = hostLine.Trim();
					// Only lines whose first non-blank character is a digit are looked at, which
					// skips comment and blank lines. For a line "A  B C" whose A equals ipAddress,
					// the result is B, the first name after the address; later aliases are
					// ignored.
					if (hostLine.Length > 0 && "0123456789".Contains(Convert.ToString(hostLine[0])))
					{
						string[] hostSplit = hostLine.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
						if (hostSplit.Length > 1)
						{
							// The first match wins, and the comparison is exact text, so the
							// address must be written the same way as in the file.
							if (ipAddress == hostSplit[0])
							{
								return hostSplit[1];
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Downloads a network file from the unit to a temp file and pulls the host name out of it.
		/// An exception, a null from ParseHostName or a net.cfg without a matching line all end in
		/// "Unknown".
		/// </summary>
		public string GetHostName()
		{
			const string netCfgFileUnix = "/etc/net.cfg";
			string localFileName = System.IO.Path.GetTempFileName();
			try
			{
				//Using Linux OS?
				if (FtpUsername == "ftp")
				{
					// The branch rests on the username on the worker, so it depends on
					// SetupUsernamePassword, or a caller, having set it first.
					BackupHostsFile(localFileName);
					var hostname = ParseHostName(localFileName, LRAddress.ToString());
					return hostname ?? "Unknown";
				}
				else //QNX OS?
				{
					BackupLRFile(netCfgFileUnix, localFileName);
					// The outer ReadLine consumes and discards the first line, and the inner loop
					// then reads all the rest. Split() with no arguments keeps empty entries, so a
					// line like "hostname X" must have exactly one whitespace character between
					// the two words and nothing after them.
					using (StreamReader sr = new StreamReader(localFileName))
					{
						string hostLine = string.Empty;

						//The first line is skipped:
						while ((hostLine = sr.ReadLine()) != null)
						{
							//Read a line from the file
							while ((hostLine = sr.ReadLine()) != null)
							{
								//Split the line at every whitespace character.
								string[] fileSplit = hostLine.Split();

								//Check if line is not empty or null, and if no whitespace choice was made 
								if (fileSplit.Length == 2)
								{
									//// Check if "hostname" String is present.
									if (fileSplit[0] == "hostname")
									{
										return fileSplit[1];
									}
								}
							}
						}
					}
				}
			}
			catch (System.Exception e)
			{
				MError.Dismiss("Unable to retrieve hostname.", e);
				return "Unknown";
			}
			finally
			{
				try
				{
					// A cleanup failure is only dismissed, so it never replaces a host name
					// already returned.
					File.Delete(localFileName);
				}
				catch (Exception e)
				{
					MError.Dismiss("Unable to delete downloaded hosts file (" + localFileName + ")", e);
				}
			}

			// Reached when net.cfg holds no matching hostname line after its first line.
			return "Unknown";
		}

		/// <summary>
		/// Downloads one remote file to a local path, overwriting any existing file there.
		/// </summary>
		public void BackupLRFile(string sourceFileName, string destinationFileName)
		{
			if (log.IsInfoEnabled)
				log.InfoFormat("BackupFile '{0}' to '{1}'", sourceFileName, destinationFileName);

			try
			{
				Worker.DownloadFile(sourceFileName, destinationFileName, overwrite: true);
			}
			catch (MUserCancelledException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				MError.Cascade("BackupFileFailed", e, "sourceFileName", sourceFileName, "destinationFileName", destinationFileName);
			}
		}

		/// <summary>
		/// Uploads once. On failure other than a connection error, it creates each missing remote
		/// directory level and uploads one more time.
		/// </summary>
		public void RestoreLRFile(string sourceFileName, string destinationFileName)
		{
			if (log.IsInfoEnabled)
				log.InfoFormat("RestoreFile '{0}' to '{1}'", sourceFileName, destinationFileName);

			try
			{
				Worker.UploadFile(sourceFileName, destinationFileName);
			}
			catch (MUserCancelledException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				try
				{
					if (e.InnerException != null)
					{
						if ((e.InnerException.Message.ToLower().Contains("unable to connect")) || (e.InnerException is System.IO.IOException))
						{
							throw e.Cascade("Unable to connect");
						}
					}


					// For example, on Windows GetDirectoryName of "/root/mv300/bin/a.cfg" gives
					// "\root\mv300\bin", whose split starts with an empty part. Starting at 1
					// skips that part and builds "/root/", "/root/mv300/" and "/root/mv300/bin/".
					string[] directories = System.IO.Path.GetDirectoryName(destinationFileName).Split('\\');
					string dir = "/";
					for (int i = 1; i < directories.Length; i++)
					{
						dir += directories[i] + "/";
						if (!LRDirectoryExists(dir))
						{
							Worker.CreateDirectory(dir);
						}
					}

					Worker.UploadFile(sourceFileName, destinationFileName);
				}
				catch (Exception e2)
				{

					// Any failure in the connection check, directory creation or second upload is
					// reported as RestoreFileFailed, including the rethrown connection error.
					MError.Cascade("RestoreFileFailed", e2, "sourceFileName", sourceFileName, "destinationFileName", destinationFileName);
				}
			}
		}

		/// <summary>
		/// Any error other than a cancel is dismissed and read as "does not exist", so false can
		/// also mean the check itself failed.
		/// </summary>
		public bool LRFileExists(string fileName)
		{
			if (log.IsInfoEnabled)
				log.InfoFormat("LRFileExists '{0}'", fileName);

			try
			{
				return Worker.FileExists(fileName);
			}
			catch (MUserCancelledException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				MError.Dismiss(e);
				return false;
			}
		}

		/// <summary>
		/// Same rule as LRFileExists: errors other than a cancel give false.
		/// </summary>
		public bool LRDirectoryExists(string directory)
		{
			if (log.IsInfoEnabled)
				log.InfoFormat("LRDirectoryExists '{0}'", directory);

			try
			{
				return Worker.DirectoryExists(directory);
			}
			catch (MUserCancelledException e)
			{
				throw e;
			}
			catch (Exception e)
			{
				MError.Dismiss(e);
				return false;
			}
		}

		/// <summary>
		/// Points the G3 Load Files section of dspparms.cfg at the highest-numbered DDC, DSP and
		/// waveform files in the machine folder's bin directory, and uploads the file only if a
		/// value changed. Returns quietly when there is no machine folder, the folder is outside
		/// the mv300 and mv400 family, or the settings folder or dspparms.cfg is missing.
		/// </summary>
		public void UpdateG3LoadFileSettings()
		{
			string ddcPath = string.Empty;
			// -1 and 0 mark "none found yet", which the check after the scan turns into
			// MissingG3LoadFiles.
			int ddcVersion = -1;
			string dspPath = string.Empty;
			int dspVersion = -1;
			string waveformPath = string.Empty;
			uint waveformVersion = 0;
			string loaderTempFile = System.IO.Path.GetTempFileName();

			try
			{
				var embeddedDir = GetEmbeddedDirectory();
				if (embeddedDir == null)
				{
					return;
				}
				// Contains("mv300") also lets mv300m and mv300g through.
				if ((!embeddedDir.ToLower().Contains("mv300")) && (!embeddedDir.ToLower().Contains("mv400")))
				{
					return;
				}

				if ((!Worker.FileExists(embeddedDir + "/bin/settings")) || (!Worker.FileExists(embeddedDir + "/bin/settings/dspparms.cfg")))
				{
					return;
				}

				// Only the top level of bin is listed.
				var files = Worker.ListDirectory(embeddedDir + "/bin", false);

				List<string> fileList = new List<string>();
				foreach (var item in files)
				{
					// Only names containing .rbf or .hex are considered; names keep their original
					// case and are lowered only for matching.
					if (item.Name.ToLower().Contains(".rbf") || item.Name.ToLower().Contains(".hex"))
					{
						fileList.Add(item.Name);
					}
				}

				//Determine the latest versions:
				foreach (var file in fileList)
				{
					var lowerfile = file.ToLower();
					if (lowerfile.Contains("ddc_fpga_ver"))
					{
						int ddcV;
						// For example, "DDC_FPGA_Ver12.rbf" lowers to "ddc_fpga_ver12.rbf", strips
						// to "12" and parses to 12. A name with anything else left over fails
						// TryParse and is ignored.
						if (int.TryParse(lowerfile.Replace("ddc_fpga_ver", string.Empty).Replace(".rbf", string.Empty), out ddcV))
						{
							if (ddcV > ddcVersion)
							{
								ddcVersion = ddcV;
								ddcPath = file;
							}
						}
					}
					else if (lowerfile.Contains("g3rangedsp_n"))
					{
						int dspV;
						// For example, "G3RangeDSP_N5.hex" strips to "5" and parses to 5.
						if (int.TryParse(lowerfile.Replace("g3rangedsp_n", string.Empty).Replace(".hex", string.Empty), out dspV))
						{
							if (dspV > dspVersion)
							{
								dspVersion = dspV;
								dspPath = file;
							}
						}
					}
					else if (embeddedDir == "/root/mv300")
					{
						uint waveformV;
						// On mv300 the number after "waveform_b" is decimal, so "waveform_b7.rbf"
						// gives 7. A waveform name is reached only if it holds neither the ddc nor
						// the dsp prefix, which are tested first.
						if (lowerfile.Contains("waveform_b"))
						{
							if (uint.TryParse(lowerfile.Replace("waveform_b", string.Empty).Replace(".rbf", string.Empty), out waveformV))
							{
								if (waveformV > waveformVersion)
								{
									waveformVersion = waveformV;
									waveformPath = file;
								}
							}
						}
					}
					//MV300M/G/400
					else if (embeddedDir == "/root/mv300m" ||
						 embeddedDir == "/root/mv300g" ||
						 embeddedDir == "/root/mv400")
					{
						uint waveformV;
						// On mv300m, mv300g and mv400 the number after "waveform-" is hex:
						// "waveform-1a.rbf" gives 26, so it outranks "waveform-19", which gives
						// 25.
						if (lowerfile.Contains("waveform-") &&
							uint.TryParse(lowerfile.Replace("waveform-", string.Empty).Replace(".rbf", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out waveformV))
						{
							if (waveformV > waveformVersion)
							{
								waveformVersion = waveformV;
								waveformPath = file;
							}
						}

					}
				}

				// A missing file type throws inside the try and so comes out cascaded as
				// UnableToVerifyG3LoadFileSettings.
				if ((ddcVersion == -1) || (dspVersion == -1) || (waveformVersion == 0))
				{
					MError.Throw("MissingG3LoadFiles");
				}

				CfgGeneric cfgFile;

				// Downloaded only after all three files are found, so a missing load file leaves
				// dspparms.cfg untouched.
				Worker.DownloadFile(embeddedDir + "/bin/settings/dspparms.cfg", loaderTempFile, overwrite: true);
				using (StreamReader sr = new StreamReader(loaderTempFile))
				{
					string loaderContent = sr.ReadToEnd();

					// Parsed as a CFG_DSPPARMS config under a fixed firmware version object,
					// whatever the unit's folder.
					cfgFile = new CfgGeneric(ConfigType.CFG_DSPPARMS, new FirmwareVersion(ScannerType.MV200, 6u, 0u, 0u, FirmwareReleaseType.Beta));
					if (!cfgFile.FromString(loaderContent))
					{
						MError.Throw("ErrorParsingConfigFile");
					}
				}

				bool hasChanged = false;
				// Values are stored in double quotes, and each is compared in that quoted form, so
				// an unchanged value does not count as a change.
				if (cfgFile["G3 Load Files", "DDC_FPGA_File"] != "\"" + ddcPath + "\"")
				{
					cfgFile["G3 Load Files", "DDC_FPGA_File"] = "\"" + ddcPath + "\"";
					hasChanged = true;
				}
				if (cfgFile["G3 Load Files", "Waveform_FPGA_File"] != "\"" + waveformPath + "\"")
				{
					cfgFile["G3 Load Files", "Waveform_FPGA_File"] = "\"" + waveformPath + "\"";
					hasChanged = true;
				}
				if (cfgFile["G3 Load Files", "DSP_Hex_File"] != "\"" + dspPath + "\"")
				{
					cfgFile["G3 Load Files", "DSP_Hex_File"] = "\"" + dspPath + "\"";
					hasChanged = true;
				}

				if (hasChanged)
				{
					// The edited config overwrites the temp file it was read from, and that file
					// is uploaded back to the same remote path.
					string fileContents = cfgFile.ToString(true, false);
					using (StreamWriter sw = new StreamWriter(loaderTempFile, append: false))
					{
						sw.Write(fileContents);
					}
					Worker.UploadFile(loaderTempFile, embeddedDir + "/bin/settings/dspparms.cfg");
				}

				return;
			}
			catch (Exception e)
			{
				MError.Cascade("UnableToVerifyG3LoadFileSettings", e);
			}
			finally
			{
				// Runs on every exit, including the early returns, since the temp file is created
				// before the try.
				if (System.IO.File.Exists(loaderTempFile))
				{
					System.IO.File.Delete(loaderTempFile);
				}
			}
		}

		/// <summary>
		/// Rewrites ADC/AirPressure in environment.cfg for folders whose name contains mv300, which
		/// excludes mv400. The rewrite and upload happen only when the first number is exactly
		/// 0.18310547.
		/// </summary>
		public void ForceG3PressureScale()
		{
			string tmpPath = System.IO.Path.GetTempFileName();
			try
			{
				var embeddedDir = GetEmbeddedDirectory();
				if ((embeddedDir == null) || (!embeddedDir.ToLower().Contains("mv300")))
				{
					return;
				}

				if ((!Worker.FileExists(embeddedDir + "/bin/settings")) || (!Worker.FileExists(embeddedDir + "/bin/settings/environment.cfg")))
				{
					return;
				}

				//Downnload file:
				Worker.DownloadFile(embeddedDir + "/bin/settings/environment.cfg", tmpPath, overwrite: true);

				CfgGeneric cfgFile;
				using (StreamReader sr = new StreamReader(tmpPath))
				{
					string fileContent = sr.ReadToEnd();
					cfgFile = new CfgGeneric(ConfigType.CFG_ENVIRONMENT, new FirmwareVersion(ScannerType.MV200, 6u, 0u, 0u, FirmwareReleaseType.Beta));
					if (!cfgFile.FromString(fileContent))
					{
						MError.Throw("ErrorParsingConfigFile");
					}
				}

				bool hasChanged = false;
				// Only a value with exactly two comma-separated parts is touched; the second part
				// is not checked.
				var pressureSplit = cfgFile["ADC", "AirPressure"].Split(',');
				double firstV = 0;
				if ((pressureSplit.Length == 2) && (double.TryParse(pressureSplit[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out firstV)) && firstV == 0.18310547)
				{
					// Whether the literal 0.18310547 compares equal depends on double.TryParse
					// producing exactly that double. TryParse here uses the invariant culture, as
					// does the write of the new value.
					cfgFile["ADC", "AirPressure"] = 375d.ToString("F9", CultureInfo.InvariantCulture) + "," + 762.5.ToString("F9", CultureInfo.InvariantCulture);
					// The value written above reads "375.000000000,762.500000000", both numbers
					// with nine decimals.
					hasChanged = true;
				}

				if (hasChanged)
				{
					string fileContents = cfgFile.ToString(true, false);
					using (StreamWriter sw = new StreamWriter(tmpPath, append: false))
					{
						sw.Write(fileContents);
					}
					Worker.UploadFile(tmpPath, embeddedDir + "/bin/settings/environment.cfg");
				}

				return;
			}
			catch (Exception e)
			{
				MError.Cascade("UnableToVerifyG3PressureSetting", e);
			}
			finally
			{
				if (System.IO.File.Exists(tmpPath))
				{
					System.IO.File.Delete(tmpPath);
				}
			}
		}

		/// <summary>
		/// Recreates the netinfo folder under the machine folder's bin/settings and copies the
		/// unit's network files into it. For mv300 these are hosts, install.1 and every tcpip.*
		/// file; for mv300m, mv300g and mv400 it is net.cfg.
		/// </summary>
		public void CopyG3NetworkInfo()
		{
			string tmpPath = string.Empty;

			// This call, DeleteNetworkInfo and CreateDirectory run outside the try, so an error
			// creating the folder is not dismissed like the copy errors below. A null folder makes
			// the concatenated path "/bin/settings/netinfo".
			var embeddedDir = GetEmbeddedDirectory();

			//Delete old version:
			DeleteNetworkInfo();

			//Create directory again:
			Worker.CreateDirectory(embeddedDir + "/bin/settings/netinfo");

			try
			{
				// The folder comparisons are exact, so any other folder copies nothing but still
				// ends with an empty netinfo folder.
				if (embeddedDir == "/root/mv300")
				{
					//hosts:
					tmpPath = System.IO.Path.GetTempFileName();
					Worker.DownloadFile("/root/etc/hosts", tmpPath, overwrite: true);
					Worker.UploadFile(tmpPath, embeddedDir + "/bin/settings/netinfo/hosts");
					// Each temp file is deleted right after its upload. tmpPath still names it,
					// and the finally deletes only an existing file, which covers a copy that
					// failed midway.
					System.IO.File.Delete(tmpPath);

					//install.1:
					tmpPath = System.IO.Path.GetTempFileName();
					Worker.DownloadFile("/root/boot/build/install.1", tmpPath, overwrite: true);
					Worker.UploadFile(tmpPath, embeddedDir + "/bin/settings/netinfo/install.1");
					System.IO.File.Delete(tmpPath);

					//All the tcpip.xx files:
					var files = Worker.ListDirectory("/root/etc/config/bin", recursive: false);
					foreach (var file in files)
					{
						// Contains is case-sensitive and matches "tcpip." anywhere in the name.
						if (file.Name.Contains("tcpip."))
						{
							tmpPath = System.IO.Path.GetTempFileName();
							Worker.DownloadFile(file.FullName, tmpPath, overwrite: true);
							Worker.UploadFile(tmpPath, embeddedDir + "/bin/settings/netinfo/" + file.Name);
							System.IO.File.Delete(tmpPath);
						}
					}
				}

				//Check if embedded dir is a host machine:
				//This gets all the host info from the host machine and copies it to our embedded settings:
				if (embeddedDir == "/root/mv300m" ||
					embeddedDir == "/root/mv300g" ||
					embeddedDir == "/root/mv400")
				{
					tmpPath = System.IO.Path.GetTempFileName();
					Worker.DownloadFile("/etc/net.cfg", tmpPath, overwrite: true);
					Worker.UploadFile(tmpPath, embeddedDir + "/bin/settings/netinfo/net.cfg");
					System.IO.File.Delete(tmpPath);
				}
			}
			catch (Exception e)
			{
				// The backup goes on without the network info; the failure is logged.
				MError.Dismiss("Unable to copy the network info", e);
			}
			finally
			{
				if (System.IO.File.Exists(tmpPath))
				{
					System.IO.File.Delete(tmpPath);
				}
			}

			return;
		}

		/// <summary>
		/// Empties the netinfo folder one level deep and removes it. Any failure, including a
		/// folder that does not exist yet, is dismissed so CopyG3NetworkInfo can go on.
		/// </summary>
		public void DeleteNetworkInfo()
		{
			try
			{
				var embeddedDir = GetEmbeddedDirectory();

				//Delete network info nested directory:
				var files = Worker.ListDirectory(embeddedDir + "/bin/settings/netinfo", recursive: false);
				foreach (var file in files)
				{
					Worker.DeleteFile(file.FullName);
				}
				Worker.DeleteDirectory(embeddedDir + "/bin/settings/netinfo");
			}
			catch (Exception e)
			{
				MError.Dismiss("Unable to delete network info directory.", e);
			}

			return;
		}
		/// <summary>
		/// Failures are dismissed, so callers are not told whether the file was removed.
		/// </summary>
		public void DeleteFile(string file)
		{
			try
			{
				Worker.DeleteFile(file);
			}
			catch (Exception e)
			{
				MError.Dismiss("Unable to delete remote file '" + file + "'.", e);
			}
		}

		/// <summary>
		/// Uploads every file in localDirectory and its subdirectories to the same relative paths
		/// under remoteDirectory. Unlike most methods here, errors are neither wrapped nor
		/// dismissed.
		/// </summary>
		public void RestoreDirectory_NoCatch(string localDirectory, string remoteDirectory, bool recursive)
		{
			foreach (string file in Directory.GetFiles(localDirectory).ToList())
			{
				// For example, localDirectory "C:\bk", file "C:\bk\a.cfg" and remoteDirectory
				// "/root/mv300" give "/root/mv300/a.cfg".
				string remoteFileName = string.Format("{0}{1}", remoteDirectory, file.Replace(localDirectory, string.Empty).Replace('\\', '/'));
				try
				{
					Worker.UploadFile(file, remoteFileName);
				}
				catch (Exception e)
				{
					if (e.InnerException != null)
					{
						if ((e.InnerException.Message.ToLower().Contains("unable to connect")) || (e.InnerException is System.IO.IOException))
						{
							throw e.Cascade("Unable to connect");
						}
					}

					// Same retry as RestoreLRFile: connection failures are rethrown; otherwise
					// each missing directory level is created and the upload is tried once more,
					// and a second failure propagates.
					string[] directories = System.IO.Path.GetDirectoryName(remoteFileName).Split('\\');
					string dir = "/";
					for (int i = 1; i < directories.Length; i++)
					{
						dir += directories[i] + "/";
						if (!LRDirectoryExists(dir))
						{
							Worker.CreateDirectory(dir);
						}
					}

					Worker.UploadFile(file, remoteFileName);
				}
			}
			// Subdirectories are handled after all files at this level, each mapped the same way
			// and walked depth-first.
			foreach (string dir in Directory.GetDirectories(localDirectory).ToList())
			{
				string remoteDir = string.Format("{0}{1}", remoteDirectory, dir.Replace(localDirectory, string.Empty).Replace('\\', '/'));
				RestoreDirectory_NoCatch(dir, remoteDir, recursive: true);
			}
		}
		#endregion
	}
}
