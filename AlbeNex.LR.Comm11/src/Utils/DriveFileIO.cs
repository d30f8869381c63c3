/*
 * Reads and writes DriveFile objects as JSON through FileIO, with a per-host backup file under the
 * application data folder. Export writes that backup by default and ImportBackup reads it back.
 * Export swallows errors and reports them only through its return value, whereas both import paths
 * log and rethrow them as InvalidOperationException.
 */
using System;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Utils;

internal class DriveFileIO
{
    public DriveFileIO(Controller controller)
    {
        this.Controller = controller;
    }

    private Controller Controller { get; }


    /// <summary>
    /// Returns true only when the file exists after writing; any exception is logged and yields
    /// false.
    /// </summary>
    public bool Export(DriveFile driveFile, string? filePath = null)
    {
        // Use given path or the backup path by default
        filePath ??= PathHelper.LrLogFileName("LastDriveFile", ".json", PathHelper.LrFilePath.ApplicationData, Controller.HostName);
        try
        {
            return FileIO.Save(filePath, driveFile);
        }
        catch (Exception e)
        {
            LogManager.GetLogger().Error("DriveFileIO::Export() : " + e.Message);  // do not fail the rest of the action
        }
        return false;
    }

    public static DriveFile Import(string filePath)
    {
        try
        {
            return FileIO.Load<DriveFile>(filePath)!;
        }
        catch (Exception e)
        {
            LogManager.GetLogger().Error("DriveFileIO::Import() : " + e.Message);
            throw new InvalidOperationException("Drive file could not be imported: " + e.Message);
        }
    }

    /// <summary>
    /// Reads the same host-specific path that Export uses when no path is given.
    /// </summary>
    public DriveFile ImportBackup()
    {
        string filePath = PathHelper.LrLogFileName("LastDriveFile", ".json", PathHelper.LrFilePath.ApplicationData, Controller.HostName);
        try
        {
            return FileIO.Load<DriveFile>(filePath)!;
        }
        catch (Exception e)
        {
            LogManager.GetLogger().Error("DriveFileIO::Import() : " + e.Message);
            throw new InvalidOperationException("Drive file could not be imported: " + e.Message);
        }
    }
}
