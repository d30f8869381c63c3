/*
 * Declares a configuration object addressed by section and entry name: the indexer reads and
 * writes entry text, HasEntry, GetEntryType and GetEntryNames inspect entries, and FromString
 * loads from a string or TextReader, returning a bool with ParsingError alongside.
 */
using AlbeNex.LR.Common;
using AlbeNex.LR.MathLib;
using System;
using System.IO;


namespace AlbeNex.LR.Core
{
    internal interface ICfgGeneric
    {
        ConfigType ConfigType { [System.Diagnostics.DebuggerStepThrough]get; }
        FirmwareVersion FirmwareVersion { [System.Diagnostics.DebuggerStepThrough]get; }
        bool ForcedNotReadOnly { [System.Diagnostics.DebuggerStepThrough]get; [System.Diagnostics.DebuggerStepThrough]set; }

        string this[string strSection, string strEntry] { get; set; }
        bool HasEntry(string strSection, string strEntry);
        Type GetEntryType(string strSection, string strEntry);
        string[][] GetEntryNames();

        bool FromString(string str);
        bool FromString(TextReader sr);
        string ParsingError { [System.Diagnostics.DebuggerStepThrough]get; }

        new string ToString();
        string ToString(bool onlyParsedEntries, bool addNullToEnd);
    }

    /// <summary>
    /// Adds GetEntryDoubleType, which also returns the entry's ConfigValueType as an out value.
    /// </summary>
    internal interface ICfgGenericInternal : ICfgGeneric
    {
        CfgEntryDoubleType GetEntryDoubleType(string strSection, string strEntry, out ConfigValueType configValueType);
    }
}
