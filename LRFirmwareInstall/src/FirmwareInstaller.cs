/*
 * Installs firmware on an LR instrument from the command line, or only checks that an address can
 * be reached, and reports the outcome through the process exit code. Main hands the arguments to
 * DoIt, which runs ParseArgs and then either VerifyIP or InstallFirmware. InstallFirmware
 * validates the address and the cab files, asks the worker for the embedded directory to choose
 * one of four cab files, and streams it with Restore. Progress, restored-file and Ctrl+C events
 * feed back into the instance fields, which is how a console cancel reaches the running restore.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using AlbeNex.LR.Common;
using AlbeNex.LR.CabinetLib;
using AlbeNex.LR.FileTransfer;


/// <summary>
/// Command-line installer for LR firmware
/// </summary>
namespace LRFirmwareInstall
{
  //ENUM
  internal enum InstallerAction
  {
    InstallFirmware = 1,
    VerifyConnection = 2
  }
  internal class FirmwareInstaller
  {

    #region main code

    /// <summary>
    /// Shared by InstallFirmware and RestoredFileAvailable; its address and credentials must be set
    /// before any transfer call.
    /// </summary>
    LRFileUtility _worker = new LRFileUtility();

    InstallerAction _action = InstallerAction.InstallFirmware;
    bool _silent = false;
    /// <summary>
    /// Filled by ParseArgs from the first argument that does not start with a dash.
    /// </summary>
    string _ipAddr;
    /// <summary>
    /// The four cab paths are only read when the action is InstallFirmware, and ParseArgs takes
    /// them in this order.
    /// </summary>
    string _cabFileMV300;
    string _cabFileMV300M;
    string _cabFileMV300G;
    string _cabFileMV400;


    private FirmwareInstaller()
    {
    }


    static void Main(string[] args)
    {
      FirmwareInstaller f = new FirmwareInstaller();
      f.DoIt(args);
    }


    /// <summary>
    /// Nothing runs when ParseArgs fails; it has already printed usage and left the exit code at 1.
    /// </summary>
    void DoIt(string[] args)
    {
      if (!ParseArgs(args)) return;
      switch (_action)
      {
        case InstallerAction.InstallFirmware:
          InstallFirmware();
          break;
        case InstallerAction.VerifyConnection:
          VerifyIP();
          break;
        default:
          break;
      }
    }

    //Display the correct usage information
    void Usage()
    {
      Console.WriteLine("Usage: LRFirmwareInstall.exe [options] LR-IP-Address [Firmware-Cab-File-MV300] [Firmware-Cab-File-MV300M] [Firmware-Cab-File-MV300G] [Firmware-Cab-File-MV400]");
      Console.WriteLine("  options:");
      Console.WriteLine("     -Action:InstallFirmware or -a:i (default) - installs firmware, requires LR-IP-Address and Firmware-Cab-File to be specified");
      Console.WriteLine("     -Action:VerifyConnectoin or -a:v  verifies the supplied IP address is valid and can be reached, requires LR-IP-Address");
      Console.WriteLine("     -Silent or -s  - do not write any output to console (exit code of process is only response)");
      Console.WriteLine("  examples:");
      Console.WriteLine("     LRFirmwareInstall.exe 192.168.0.10 \"MVI 6.07.01 Release.cab\" \"G3 Embedded 8.02.06 Release.cab\" \"G3 Embedded 9.00.00 Release.cab\" \"G4 Embedded 10.03.01 Alpha.cab\"");
      Console.WriteLine("       (installs firmware in the usual manner)");
      Console.WriteLine("     LRFirmwareInstall.exe -a:v -s 192.168.0.10");
      Console.WriteLine("       (silently verifies a connection can be made to the specified address, exits with code 0 if success, 1 if fail"); 
    }

    //Parse command-line arguments
    bool ParseArgs(string[] args)
    {
      // exit code in case of errors:
      Environment.ExitCode = 1;


      // Options must come before the address: the first argument without a leading dash ends the
      // loop, and i then points at the address.
      int i;
      for (i = 0; i < args.Length; ++i)
      {
        string[] aside;
        if (!(args[i].StartsWith("-"))) break;
        // For "-a:v", Substring gives "a:v" and Split gives ["a","v"]; a bare "-" or "-:" gives no
        // entries and falls to usage.
        aside = args[i].Substring(1).Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
        if (aside.Length == 0)
        {
          Usage();
          return false;
        }
        // Only the first letter of each part is checked, so "-Action:Verify..." and "-a:v" select
        // the same case.
        switch (aside[0].ToLower()[0])
        {
          case 'a':
            if (aside.Length < 2)
            {
              Usage();
              return false;
            }
            switch (aside[1].ToLower()[0])
            {
              case 'i':
                _action = InstallerAction.InstallFirmware;
                break;
              case 'v':
                _action = InstallerAction.VerifyConnection;
                break;
              default:
                Usage();
                return false;
            }
            break;

          case 's':
            _silent = true;
            break;

          default:
            Usage();
            return false;
        }
      }
      // Any arguments past those consumed here are ignored.
      if (i < args.Length)
      {
        _ipAddr = args[i];
        i ++;
      }
      else
      {
        Usage();
        return false;
      }

      // Install needs all four cab paths; VerifyConnection stops after the address.
      if (_action == InstallerAction.InstallFirmware)
      {
        if (i < args.Length)
        {
          _cabFileMV300 = args[i];
          i++;
        }
        else
        {
          Usage();
          return false;
        }

        if (i < args.Length)
        {
          _cabFileMV300M = args[i];
          i++;
        }
        else
        {
          Usage();
          return false;
        }

        if (i < args.Length)
        {
          _cabFileMV300G = args[i];
          i++;
        }
        else
        {
          Usage();
          return false;
        }

        if (i < args.Length)
        {
          _cabFileMV400 = args[i];
          i++;
        }
        else
        {
          Usage();
          return false;
        }
      }

      // on successful parsing, set exit code
      Environment.ExitCode = 0;

      // The exit code was preset to 1 above, so every early return leaves it at failure.
      return true;
    }



    //check to the specified ip address
    void VerifyIP()
    {
      // ValidateIP prints its own failure message, so only success is reported here.
      bool valid = ValidateIP();
      if (valid) WriteLine("IP Address verified.");
      // set the environment exit code: 0 proper completion, 1 error
      Environment.ExitCode = valid ? 0 : 1;
    }


    //install firmware on instrument
    void InstallFirmware()
    {
      // Set up the exit code, assume an error:
      Environment.ExitCode = 1;
 
      //Check the IP address
      if (!ValidateIP() || !ValidateCab()) return;

      //get the embedded directory
      WriteLine("Gathering information...");
      // The address already passed ValidateIP, so Parse cannot fail on its format here.
      _worker.LRAddress = IPAddress.Parse(_ipAddr);
      _worker.SetupUsernamePassword();


      // Handlers are attached only for the duration of the restore and removed in the finally
      // block, even on the early return for an unknown hardware type.
      _worker.TransferProgress += new EventHandler<LRCabProgressEventArgs>(OnRestoreProgress);
      _worker.RestoredFileAvailable += new EventHandler<RestoredFileAvailableEventArgs>(RestoredFileAvailable);
      Console.CancelKeyPress += new ConsoleCancelEventHandler(Console_CancelKeyPress);


      try
      {
        //Start the Restore process
        WriteLine("Uploading Firmware...");
        string cabFile = null;
        string embeddedDir = _worker.GetEmbeddedDirectory();
        // The checks go from most to least specific because "mv300" is a substring of "mv300g" and
        // "mv300m"; a directory such as "MV300G_x" would otherwise match the plain MV300 case.
        if (embeddedDir != null && ( embeddedDir.ToLower().Contains("mv400")))
        {
          cabFile = _cabFileMV400;
          WriteLine("  MV400 Firmware Image File: '{0}'", Path.GetFileName(_cabFileMV400));
        }
        else if (embeddedDir != null && (embeddedDir.ToLower().Contains("mv300g")))
        {
          cabFile = _cabFileMV300G;
          WriteLine("  MV300 Firmware Image File: '{0}'", Path.GetFileName(_cabFileMV300G));
        }
        else if (embeddedDir != null && (embeddedDir.ToLower().Contains("mv300m")))
        {
          cabFile = _cabFileMV300M;
          WriteLine("  MV300 Firmware Image File: '{0}'", Path.GetFileName(_cabFileMV300M));
        }
        else if (embeddedDir != null && (embeddedDir.ToLower().Contains("mv300")))
        {
          cabFile = _cabFileMV300;
          WriteLine("  MV200 Firmware Image File: '{0}'", Path.GetFileName(_cabFileMV300));
        }
        else
        {
          // Leaves the exit code at 1.
          WriteLine("Firmware install aborted: Cannot determine hardware type!");
          return;
        }
        WriteLine("  Uploading to LR: '{0}'", _ipAddr);

        // Starting at -1 makes the first progress event print, since file numbers reported by the
        // worker will differ from it.
        _currentFileNum = -1;
        // While this is true, Ctrl+C sets Cancel on the console event so the process stays alive
        // for the worker to stop at its next progress report.
        _processing = true;

        // These steps run in order after the cab is restored; an exception from any of them skips
        // the ones after it and goes to the catch blocks with exit code still 1.
        _worker.Restore(cabFile, true);
        
        _worker.UpdateG3LoadFileSettings();
        _worker.ForceG3PressureScale();

        //delete network info since new firmware was just installed
        _worker.DeleteNetworkInfo();

        WriteLine("Finished upload!");

        // upload success, all done (we have to exit in main.)
        Environment.ExitCode = 0;
        // Success is the only path that sets the exit code to 0; the finally block still runs
        // after this return.
        return;
      }


      //catch and report any errors
      catch (MUserCancelledException)
      {
        WriteLine("User cancelled. Upload aborted.");
      }
      catch (Exception ex)
      {
        WriteLine("Restore failed. Error was:");
        WriteLine("{0}", MError.GetFullMessage(ex));
      }
      finally
      {
        _worker.TransferProgress -= new EventHandler<LRCabProgressEventArgs>(OnRestoreProgress);
        _worker.RestoredFileAvailable -= new EventHandler<RestoredFileAvailableEventArgs>(RestoredFileAvailable);
        Console.CancelKeyPress -= new ConsoleCancelEventHandler(Console_CancelKeyPress);
        _processing = false;
      }
    }



    /// <summary>
    /// Called by the worker for each restored file; it can remove the stored file from the
    /// instrument or copy a release-notes file to the local machine.
    /// </summary>
    void RestoredFileAvailable(object sender, RestoredFileAvailableEventArgs e)
    {
      //Check for embedded executables, delete if found
      if (EmbeddedExecutableList.Contains(e.StoredName)) _worker.DeleteFile(e.StoredName);

      //Check for release notes, open if found
      if (e.StoredName.Contains("release.doc"))
      {
        try
        {
          //copy the release notes file
          string destdir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
          // The notes go under the per-user local application data folder.
          destdir = Path.Combine(destdir, @"Contoso Instruments\Laser Radar\Application");
          string destFile;
          try
          {
            Directory.CreateDirectory(destdir);
          }
          catch (Exception dirException)
          {
            WriteLine("Cannot create dir '{0}': {1}", destdir, dirException.Message);
            // With an empty directory, Path.Combine below yields just the file name, so the copy
            // lands in the current working directory.
            destdir = "";
          }
          destFile = Path.Combine(destdir, "LREmbeddedReleaseNotes.txt");
          // File.Copy without the overwrite flag throws if the target exists, so any old copy is
          // removed first.
          if (File.Exists(destFile))
          {
            File.Delete(destFile);
          }
          // Any failure in copying or opening is caught below and only reported, so it does not
          // escape the event handler.
          File.Copy(e.TempRestoredFileName, destFile);
          //and open the file
          Process.Start(destFile);
        }
        catch (Exception ex)
        {
          //catch but print message
          WriteLine("Could not show embedded release notes file: {0}", ex.Message);
        }
      }
    }


    //when the user hits Ctrl+C in the console
    void Console_CancelKeyPress(object sender, ConsoleCancelEventArgs e)
    {
      // Ctrl+Break prints a message and sets Cancel, without touching the _cancel flag.
      if (e.SpecialKey == ConsoleSpecialKey.ControlBreak)
      {
        WriteLine("Upload terminating immediately.");
        e.Cancel = true;
        return;
      }

      if (e.SpecialKey == ConsoleSpecialKey.ControlC)
      {
        // The restore sees this flag only through OnRestoreProgress, so cancelling takes effect at
        // the next progress report.
        _cancel = true;
        // Outside a restore, Cancel stays false and the process ends as it normally would on
        // Ctrl+C.
        e.Cancel = _processing;
        WriteLine("Cancelling upload. Cleaning up, please wait...");
      }
    }


    /// <summary>
    /// Last file number printed, so each file gets one "Installing file" line however many progress
    /// reports it produces.
    /// </summary>
    int _currentFileNum;

    bool _processing = false;
    bool _cancel = false;

    //when the worker reports restore progress
    void OnRestoreProgress(object sender, LRCabProgressEventArgs e)
    {
      
      // For example, reports for file 3, 3, 3, then 4 print two lines.
      if (_currentFileNum != e.CurrentFileNum)
      {
        WriteLine("Installing file {0} of {1} '{2}' ({3} bytes)", e.CurrentFileNum, e.TotalFileCount,
          Path.GetFileName(e.CurrentFileName), e.CurrentFileSize);
      }
      _currentFileNum = e.CurrentFileNum;

      // Passing the flag back on every report is how a Ctrl+C stops the worker.
      e.Cancel = _cancel;
    }


    #endregion


    #region Private methods
    
    //Check if IP is valid
    private bool ValidateIP()
    {
      IPAddress ip;
      //check if valid format
      if (!(IPAddress.TryParse(_ipAddr, out ip)))
      {
        WriteLine("FIRMWARE INSTALL FAIL: Invalid IP Address was supplied. Aborting.");
        return false; //invalid format
      }
      //check that ip is available
      try
      {
        // A ping is sent only after TryParse succeeds; a non-success reply and any exception from
        // Send are both treated as unreachable.
        Ping sender = new Ping();
        PingReply reply = sender.Send(ip);
        if (reply.Status != IPStatus.Success)
        {
          WriteLine("FIRMWARE INSTALL FAIL: Could not reach IP Address. Aborting.");
          return false; //cannot ping ip
        }
      }
      catch (Exception)
      {
        WriteLine("FIRMWARE INSTALL FAIL: Could not reach IP Address. Aborting.");
        return false; //cannot ping ip
      }
      return true;
    }

    //Check if CAB is valid
    private bool ValidateCab()
    {
      // All four files must exist even though only the one matching the hardware is uploaded.
      if (!File.Exists(_cabFileMV300) || !File.Exists(_cabFileMV300M) || !File.Exists(_cabFileMV300G) || !File.Exists(_cabFileMV400))
      {
        WriteLine("FIRMWARE INSTALL FAIL: Cab file not found. Aborting.");
        return false; //cab file not found
      }
      return true;
    }

    //write line to console (if not silent)
    private void WriteLine(string str, params object[] arg)
    {
      // Silent mode suppresses every message sent through here; Usage writes to the console
      // directly and is not affected.
      if (_silent) return;
      Console.WriteLine(str, arg);
    }

    #endregion


  }
}
