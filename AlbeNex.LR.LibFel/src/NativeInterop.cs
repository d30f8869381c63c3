/*
 * Converts native character pointers to strings, forwarding non-blank, trimmed log messages to the
 * shared log handler, and reads a setting descriptor's type from its leading int.
 */
namespace LibFel
{
    using AlbeNex.LR.LibFel;
    #region NameSpaces

    using System;
    #endregion

    // Functions
    internal class NativeInterop
    {
        internal static unsafe void RaiseLogMessage(char* logName, int severity, char* message)
        {
            string text;
            if (message == null) { text = null; } else { text = new string(message); }
            // Null or whitespace-only messages are dropped before the name is converted.
            if (!string.IsNullOrWhiteSpace(text))
            {
                string name;
                if (logName == null) { name = null; } else { name = new string(logName); }
                LogHandler.Instance().RaiseOnLogMessage(name, (LogLevel)severity, text.Trim());
            }
        }

        /// <summary>
        /// Descriptor must be non-null; its first int becomes the enum value.
        /// </summary>
        internal static unsafe libfel.win32_support.FeatureSettingType GetSettingType(libfel.win32_support.SettingDescriptor* descriptor) { return (libfel.win32_support.FeatureSettingType)(*(int*)descriptor); }
    }
}
