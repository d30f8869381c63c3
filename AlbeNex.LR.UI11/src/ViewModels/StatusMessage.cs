/*
 * Holds one immutable status line for display, with time, level, category and text. The time
 * defaults to the local current time.
 */
using System;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.UI11.ViewModels;

internal class StatusMessage: IStatusMessage
{
    public StatusMessage(string message, string category, LogLevel logLevel = LogLevel.Info, DateTime? time = null)
    {
        Time = time ?? DateTime.Now;
        Level = logLevel;
        Category = category;
        Message = message;
    }

    /// <summary>
    /// Shows the time in 24-hour form with milliseconds, left-aligned in a field of at least nine
    /// characters.
    /// </summary>
    public string DisplayTime => $"{Time,-9:HH:mm:ss.fff}";

    public string DisplayMessage => Message;

    public DateTime Time { get; }
    public LogLevel Level { get; }

    public string Category { get; }
    public string Message { get; }
}
