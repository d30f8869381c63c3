/*
 * Names the three kinds of backup: settings, log and logger.
 */
namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.Diagnostic_Tool
{
    internal enum BackupType { Settings, Log, Logger }
}
