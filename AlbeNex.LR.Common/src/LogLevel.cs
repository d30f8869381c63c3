/*
 * Ascending severity levels; MError.Log calls the matching logger method for each value.
 */
namespace AlbeNex.LR.Common
{
  internal enum LogLevel
  {
    Debug = 0,
    Info = 1,
    Warn = 2,
    Error = 3,
    Fatal = 4
  }
}
