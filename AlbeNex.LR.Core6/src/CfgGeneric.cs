/*
 * Holds one configuration file as a set of named entries, each keyed by section and entry name,
 * and converts it between text and an editable property view. Init asks CfgLoaderEntryMap for a
 * loader chosen by ConfigType and FirmwareVersion, and that loader fills the entry dictionary and
 * the ordered list. FromString re-runs Init and then writes parsed values only into entries the
 * loader defined, marking each written key for output. ToString writes entries back in load order,
 * by default only those marked. The ICustomTypeDescriptor part exposes each non-hidden entry as a
 * property, converting doubles to standard units on read and back on write.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

namespace AlbeNex.LR.Core6
{
 /// <summary>
  /// Class for Machine Parts configuration file. This file is a container
  /// of some configuration files.
  /// </summary>
  internal class CfgGeneric : AlbeNex.LR.Core.ICfgGeneric, AlbeNex.LR.Core.ICfgGenericInternal, ICustomTypeDescriptor
  {
    #region Internal sub-class
    /// <summary>
    /// One configuration entry. The constructor guesses Typ from the raw text, but LoadEntity
    /// overwrites Typ and the other attributes right after construction.
    /// </summary>
    internal class CfgEntry
    {
        /// <summary>
        /// Unit class of a double entry; StandardizedValue and the property Converter use it to
        /// pick a conversion factor.
        /// </summary>
        public enum doubleType
        {
            Linear,
            Angular,
            Time,
            UnknownPerLinear,
            Unknown
        }

        /// <summary>
        /// Number of the entry's section in order of first appearance during loading, starting at
        /// 1; it is shared by all entries of a section and shown in the property Category.
        /// </summary>
        internal int SectionPrefix;
        internal string Section;
        internal string Entry;

        internal string ConfigStrValue;
        internal string EditableEntry { get; set; } = "";
        internal string Comment;
        internal string FormatSpecifier;
        internal doubleType DoubleValueType;
        internal bool Hidden;
        internal bool ReadOnly;
        internal AlbeNex.LR.Core.ConfigValueType ConfigValueType;
        /// <summary>
        /// Type checks run in a fixed order and the first one that matches sets _typ. Quoted text
        /// is tested before bool, and real before int, so "1.5" becomes double and "12" becomes
        /// int. A value that no check accepts leaves _typ null. Exceptions, for example Int64.Parse
        /// on "+-", are swallowed with the same result.
        /// </summary>
        internal CfgEntry(string s, string e, string v, string c, int sp)
        {
        Section = s;
        Entry = e;
        ConfigStrValue = v;
        Comment = c;
        SectionPrefix = sp;
        DoubleValueType = doubleType.Unknown;
        Hidden = false;
        ReadOnly = false;

        ConfigValueType = AlbeNex.LR.Core.ConfigValueType.Unknown;
        if (v == "")
        {
            _typ = typeof(string);
            return;
        }
        try
        {
            bool found = CheckStringEntry(v);
            if (!found)
            found = CheckBoolEntry(v);
            if (!found)
            found = CheckRealEntry(v);
            if (!found)
            found = CheckIntEntry(v);
            if (!found)
            found = CheckStringArrayEntry(v);
            if (!found)
            found = CheckBoolArrayEntry(v);
            if (!found)
            found = CheckRealArrayEntry(v);
            if (!found)
            found = CheckIntArrayEntry(v);
        }
        catch (Exception)
        {
        }
        }
        /// <summary>
        /// CopyInit copies only entries with this flag set, and DisplayName shows EditableEntry
        /// instead of Entry only when it is set.
        /// </summary>
        internal bool Editable { get; set; }

        private Type _typ;
        internal Type Typ
        {
        get { return _typ; }
        set { _typ = value; }
        }

        /// <summary>
        /// Returns the stored text converted to standard units for doubles. Angular entries go from
        /// degrees to radians, so "180" gives "3.14159…". Linear entries of class Linear are
        /// multiplied by 25.4/1000, so "1000" gives "25.4". Class UnknownPerLinear is multiplied by
        /// 1000/25.4, so "25.4" gives "1000". Every other case returns the raw text unchanged.
        /// </summary>
        internal object StandardizedValue
        {
        get
        {
            if (Typ == typeof(double))
            {
            if (ConfigValueType == AlbeNex.LR.Core.ConfigValueType.Unknown)
                return this.ConfigStrValue;
            else if (ConfigValueType == AlbeNex.LR.Core.ConfigValueType.Angular)
            {
                // double.Parse throws on text that is not a number.
                double temp = double.Parse(this.ConfigStrValue, System.Globalization.CultureInfo.InvariantCulture) * Math.PI / 180;
                return temp.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (ConfigValueType == AlbeNex.LR.Core.ConfigValueType.Linear)
            {
                if (DoubleValueType == doubleType.Linear)
                {
                double temp = double.Parse(this.ConfigStrValue, System.Globalization.CultureInfo.InvariantCulture) * 25.4 / 1000;
                return temp.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (DoubleValueType == doubleType.UnknownPerLinear)
                {
                double temp = double.Parse(this.ConfigStrValue, System.Globalization.CultureInfo.InvariantCulture) * 1000 / 25.4;
                return temp.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            }
            return this.ConfigStrValue;
        }
        // Reverses the getter's conversion, so setting π on an Angular entry stores "180". A value
        // whose runtime type differs from Typ is ignored. When Typ is null, the value's ToString()
        // is stored and the type test after it cannot match.
        set
        {
            if (Typ == null)
                this.ConfigStrValue = value.ToString();
            if (value.GetType() == Typ)
            {
            if (Typ == typeof(double))
            {
                double temp = (double)value;
                if (ConfigValueType == AlbeNex.LR.Core.ConfigValueType.Angular)
                temp *= 180 / Math.PI;
                else if (ConfigValueType == AlbeNex.LR.Core.ConfigValueType.Linear)
                {
                if (DoubleValueType == doubleType.Linear)
                    temp *= 1000 / 25.4;
                else if (DoubleValueType == doubleType.UnknownPerLinear)
                    temp *= 25.4 / 1000;
                }
                this.ConfigStrValue = temp.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (Typ == typeof(string))
                this.ConfigStrValue = (string)value;
            else if (Typ == typeof(int))
                this.ConfigStrValue = ((int)value).ToString();
            else if (Typ == typeof(UInt32))
                this.ConfigStrValue = ((UInt32)value).ToString();
            else if (Typ == typeof(bool))
                this.ConfigStrValue = value.ToString();
            else if (Typ == typeof(double[]))
                this.ConfigStrValue = "";
            else if (Typ == typeof(string[]))
                this.ConfigStrValue = "";
            else if (Typ == typeof(int[]))
                this.ConfigStrValue = "";
            else if (Typ == typeof(bool[]))
                this.ConfigStrValue = "";
            }
        }
        }

        private bool CheckStringEntry(string str)
        {
        // A value counts as a string only when quoted at both ends with no `",` between the
        // quotes, so "\"a\",\"b\"" is rejected. The quotes stay in ConfigStrValue.
        if (str.Length >= 2 && str[0] == '\"' && str[str.Length - 1] == '\"')
        {
            if (str.IndexOf("\",", 1, str.Length - 2) >= 0)
            return false;
            else
            {
            _typ = typeof(string);
            return true;
            }
        }
        else
            return false;
        }

        /// <summary>
        /// Accepts TRUE/YES/ON and FALSE/NO/OFF in any case and rewrites ConfigStrValue to "true"
        /// or "false".
        /// </summary>
        private bool CheckBoolEntry(string str)
        {
        string str2 = str.ToUpper();
        if (str2 == "TRUE" || str2 == "YES" || str2 == "ON")
        {
            this.Typ = typeof(bool);
            ConfigStrValue = "true";
        }
        else if (str2 == "FALSE" || str2 == "NO" || str2 == "OFF")
        {
            this.Typ = typeof(bool);
            ConfigStrValue = "false";
        }
        else
            return false;
        return true;
        }

        /// <summary>
        /// Checks characters only, not their order, and requires at least one dot. "1e5" therefore
        /// fails here, then also fails the int check because of the 'e'.
        /// </summary>
        private bool CheckRealEntry(string str)
        {
        bool hasDot = false;
        foreach (char ch in str)
        {
            if (Char.IsDigit(ch) == false &&
            ch != '+' && ch != '-' &&
            ch != '.' && ch != 'E' && ch != 'e')
            return false;
            if (ch == '.')
            hasDot = true;
        }
        if (hasDot == false)
            return false;
        this.Typ = typeof(double);
        return true;
        }

        /// <summary>
        /// Both bounds are exclusive. "42" gives int and "3000000000" gives UInt32. Int32.MaxValue
        /// itself becomes UInt32, while Int32.MinValue and UInt32.MaxValue return true with Typ
        /// left unchanged. A number too large for Int64 throws, and the constructor swallows the
        /// exception.
        /// </summary>
        private bool CheckIntEntry(string str)
        {
        foreach (char ch in str)
        {
            if (Char.IsDigit(ch) == false && ch != '+' && ch != '-')
            return false;
        }

        Int64 i = Int64.Parse(str);
        if (i < Int32.MaxValue && i > Int32.MinValue)
            Typ = typeof(int);
        else if (i < UInt32.MaxValue && i > 0)
            Typ = typeof(UInt32);

        return true;
        }

        private bool CheckStringArrayEntry(string str)
        {
        return false;
        }
        private bool CheckBoolArrayEntry(string str)
        {
        return false;
        }
        private bool CheckRealArrayEntry(string str)
        {
        return false;
        }
        private bool CheckIntArrayEntry(string str)
        {
        return false;
        }
    };

    #endregion

    #region Class members

    /// <summary>
    /// Minimum column width for entry names and values in ToString output.
    /// </summary>
    private const int c_nMinCfgEntryWidth = 24;

    /// <summary>
    /// Created anew by each FromString call; before the first parse AddError writes nothing and
    /// ParsingError is "".
    /// </summary>
    private StringBuilder _sbError;
    /// <summary>
    /// 1-based number of the line being parsed, used in error messages.
    /// </summary>
    private int _nCurLine;
    /// <summary>
    /// Output buffer and last written section name, reset by each ToString call.
    /// </summary>
    protected StringBuilder _sbOut;
    private AlbeNex.LR.Core.ConfigType _myType = (AlbeNex.LR.Core.ConfigType)(-1);
    private AlbeNex.LR.Core.FirmwareVersion _version;
    /// <summary>
    /// Highest SectionPrefix handed out so far; Init and CopyInit reset it because Clear does not.
    /// </summary>
    private int _lastSectionId;
    protected string _strCurSec = "";

    /// <summary>
    /// Key is section + "\n" + entry. The list keeps load order for output and GetEntryNames.
    /// Dictionary.Add in LoadEntity throws on a duplicate key.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, CfgEntry> _dictEntries = new System.Collections.Generic.Dictionary<string, CfgEntry>();
    private System.Collections.Generic.List<CfgEntry> _listEntries = new System.Collections.Generic.List<CfgEntry>();

    /// <summary>
    /// Used as a set of keys written through the indexer setter; ToString(true, …) outputs only
    /// these. The bool is always true.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, bool> _entriesToOutput = new System.Collections.Generic.Dictionary<string, bool>();
    private bool _bForcedNotReadOnly;
    #endregion

    #region Constructors
    /// <summary>
    /// Builds the entry set through Init, which reports an error when no loader exists for this
    /// type and version.
    /// </summary>
    public CfgGeneric(AlbeNex.LR.Core.ConfigType typ, AlbeNex.LR.Core.FirmwareVersion ver)
    {
        _myType = typ;
        _version = ver;
        Init();
    }

    /// <summary>
    /// Copies only the editable entries of cfg. Since no key is marked for output, ToString() on
    /// the copy writes no entries until values are set through the indexer.
    /// </summary>
    public CfgGeneric(CfgGeneric cfg)
    {
        _myType = cfg.ConfigType;
        _version = cfg.FirmwareVersion;
        CopyInit(cfg);
    }

    #endregion

    #region Properties
    [Browsable(false)]
    public AlbeNex.LR.Core.ConfigType ConfigType
    {
        get { return _myType; }
    }
    public AlbeNex.LR.Core.FirmwareVersion FirmwareVersion
    {
        get { return _version; }
    }
    /// <summary>
    /// The revision number of this assembly's version.
    /// </summary>
    public int Revision
    {
        get
        {
        System.Reflection.AssemblyName an =
            new System.Reflection.AssemblyName(this.GetType().Assembly.FullName);

        return an.Version.Revision;
        }
    }
    ///<summary>
    /// Indicates whether the generated configuration files allow for editing.
    /// Only a forced call to this can allow for editing on a "ReadOnly" data type
    ///</summary>
    public bool ForcedNotReadOnly
    {
        get { return _bForcedNotReadOnly; }
        // Setting true clears ReadOnly on current entries, and LoadEntity then loads later entries
        // as writable. Setting false restores no flags.
        set
        {
        _bForcedNotReadOnly = value;
        if (_bForcedNotReadOnly)
        {
            foreach (var entry in _listEntries)
            entry.ReadOnly = false;
        }
        }
    }
    #endregion

    #region Subscripts
    /// <summary>Subscript to access configuration entry values.</summary>
    /// <param name="strSection">section name (e.g "GENERAL")</param>
    /// <param name="strEntry">entry name (e.g "StylusLength")</param>
    public string this[string strSection, string strEntry]
    {
        // One trailing "\0" is stripped from the key. An unknown key is reported through
        // MError.Throw.
        get
        {
        string key = strSection + "\n" + strEntry;
        // need to remove potentially added null char
        if (key.EndsWith("\0"))
            key = key.Substring(0, key.Length - 1);

        if (!_dictEntries.ContainsKey(key))
        {
            AlbeNex.LR.Common.MError.Throw(
            "UnknownConfigFileEntry",
            new object[] { "config", this.ConfigType, "section", strSection, "entry", strEntry });
        }
        return (_dictEntries[key]).ConfigStrValue;
        }
        // Unknown keys are ignored silently, so parsed lines naming entries the loader did not
        // define are dropped without error. The raw string is stored without type detection, and
        // Typ stays as loaded.
        set
        {
        string key = strSection + "\n" + strEntry;
        // need to remove potentially added null char
        if (key.EndsWith("\0"))
            key = key.Substring(0, key.Length - 1);

        if (!_dictEntries.ContainsKey(key))
            return;

        (_dictEntries[key]).ConfigStrValue = value;

        if (!_entriesToOutput.ContainsKey(key)) _entriesToOutput.Add(key, true);
        }
    }

    /// <summary>
    /// Determines if configuration entry exists
    /// </summary>
    /// <param name="strSection">section name (e.g "SYSTEM")</param>
    /// <param name="strEntry">entry name (e.g "StylusLength")</param>
    public bool HasEntry(string strSection, string strEntry)
    {
        string key = strSection + "\n" + strEntry;
        // need to remove potentially added null char
        if (key.EndsWith("\0"))
        key = key.Substring(0, key.Length - 1);
        return _dictEntries.ContainsKey(key);
    }

    #endregion

    /// <summary>
    /// Get entry's converted to .NET type.
    /// </summary>
    /// <param name="strSection">The section name of entry.</param>
    /// <param name="strEntry">The entry name.</param>
    public System.Type GetEntryType(string strSection, string strEntry)
    {
        // Null for an unknown key, because GetEntry does not throw.
        CfgEntry e = GetEntry(strSection, strEntry);
        if (e == null) return null;
        return e.Typ;
    }

    /// <summary>
    /// Gets entry double type defined in CfgGeneric.CfgEntry.doubleType.
    /// Defined in CfgEntryDoubleType as of CMM Lib Version 10.6
    /// </summary>
    /// <param name="strSection">The section name of entry.</param>
    /// <param name="strEntry">The entry name.</param>
    /// <returns>Double type</returns>
    public AlbeNex.LR.Core.CfgEntryDoubleType GetEntryDoubleType(string strSection, string strEntry, out AlbeNex.LR.Core.ConfigValueType configValueType)
    {
        // The out value is set before any return, so callers get Unknown for missing and
        // non-double entries.
        configValueType = AlbeNex.LR.Core.ConfigValueType.Unknown; // this should be the normal behavior for non-double
        CfgEntry e = GetEntry(strSection, strEntry);
        if (e == null || GetEntryType(strSection, strEntry) != typeof(double))
            return AlbeNex.LR.Core.CfgEntryDoubleType.Unknown;

        configValueType = e.ConfigValueType;
        switch (e.DoubleValueType)
        {
        case CfgEntry.doubleType.Angular:
            return AlbeNex.LR.Core.CfgEntryDoubleType.Angular;

        case CfgEntry.doubleType.Linear:
            return AlbeNex.LR.Core.CfgEntryDoubleType.Linear;

        case CfgEntry.doubleType.Time:
            return AlbeNex.LR.Core.CfgEntryDoubleType.Time;

        case CfgEntry.doubleType.Unknown:
            return AlbeNex.LR.Core.CfgEntryDoubleType.Unknown;

        case CfgEntry.doubleType.UnknownPerLinear:
            return AlbeNex.LR.Core.CfgEntryDoubleType.UnknownPerLinear;

        default:
            return AlbeNex.LR.Core.CfgEntryDoubleType.Unknown;
        }
    }

    /// <summary>
    /// Unlike the indexer, this does not strip a trailing "\0" from the key.
    /// </summary>
    internal CfgEntry GetEntry(string strSection, string strEntry)
    {
        string key = strSection + "\n" + strEntry;
        if (_dictEntries.ContainsKey(key))
        return _dictEntries[key];
        return null;
    }

    /// <summary>
    /// Returns {section, entry} pairs in load order, hidden entries included.
    /// </summary>
    public string[][] GetEntryNames()
    {
        string[][] arr = new string[_listEntries.Count][];
        for (int i = 0; i < _listEntries.Count; ++i)
        {
        CfgEntry e = _listEntries[i];
        arr[i] = new string[2];
        arr[i][0] = e.Section;
        arr[i][1] = e.Entry;
        }
        return arr;
    }
    /// <summary>
    /// Removes entries and output marks but leaves _lastSectionId unchanged.
    /// </summary>
    internal void Clear()
    {
        _dictEntries.Clear();
        _listEntries.Clear();
        _entriesToOutput.Clear();
    }

    public bool FromString(string str)
    {
        StringReader sr = new StringReader(str);
        return FromString(sr);
    }

    #region Static Cfg Loader
    /// <summary>
    /// The CMM specific initialization
    /// </summary>
    internal void Init()
    {
        // The loader receives this object and fills it. Any earlier values and output marks are
        // discarded first.
        Clear();
        _lastSectionId = 0;
        // get the specified machine config load method

        CfgLoaderEntryMap.LoadEntryHandler loader =
        CfgLoaderEntryMap.GetLoaderMethod(ConfigType, FirmwareVersion);

        if (loader == null)
        {
        AlbeNex.LR.Common.MError.Throw(
            "NoConfigFileDefinitionFound",
            new object[] { "config", ConfigType, "firmwareVersion", FirmwareVersion });
        }

        loader(this);
    }

    /// <summary>
    /// The CMM specific initialization from another configuration
    /// </summary>
    internal void CopyInit(CfgGeneric cfg)
    {
        // Only Editable entries of cfg are loaded, so reading any other key on this object reports
        // an unknown entry. Section numbers are reassigned in the order sections first appear
        // among the copied entries.
        Clear();
        _lastSectionId = 0;

        var editableEntriesList = cfg._listEntries.Where(it => it.Editable).ToList();

        foreach (CfgEntry ce in editableEntriesList)
        {
        LoadEntity(ce.Section, ce.Entry,
                ce.ConfigStrValue, ce.Comment, ce.Typ, ce.DoubleValueType,
                ce.Hidden, ce.ReadOnly, ce.ConfigValueType, ce.FormatSpecifier, ce.Editable, ce.EditableEntry);
        }
    }

    /// <summary>
    /// Copies the source configuration to this one, which shouldn't have
    /// been set from an external source.
    /// This method just synchronizes the current configuration with the
    /// source configuration.
    /// </summary>
    public void SyncCopy(CfgGeneric cfg)
    {
        // _dictEntries[key] throws KeyNotFoundException for a key this object lacks, so every
        // entry of cfg must already exist here. Changed values are not marked for output.
        foreach (var cme in cfg._listEntries)
        {
        string key = cme.Section + "\n" + cme.Entry;
        CfgEntry sce = _dictEntries[key];
        if (sce != null && sce.ConfigStrValue != cme.ConfigStrValue)
            sce.ConfigStrValue = cme.ConfigStrValue;
        }
    }

    /// <summary>
    /// Init runs first, so entries the text does not mention return to loader defaults. Lines are
    /// read with 1-based numbering for errors.
    /// </summary>
    public virtual bool FromString(TextReader sr)
    {
        Init();
        _sbError = new StringBuilder();
        _nCurLine = 0;
        string strSection = "";
        string strW;

        while ((strW = sr.ReadLine()) != null)
        {
        _nCurLine++;
        if (strW.Length == 0)
            continue;
        // Skips lines starting with a control character left by the writer, such as the trailing
        // "\0\0" from ToString.
        if (strW[0] == '\r' || strW[0] == '\n' || strW[0] == '\0')
            continue;

        // "[X]" sets the section for following lines; "[]" selects the empty section.
        if (strW.StartsWith("[") && strW.EndsWith("]"))
            strSection = strW.Substring(1, strW.Length - 2);
        else
        {
            // A line needs a space or tab between name and value. When there is none, idx is -1
            // and the line is recorded as a parsing error.
            int idx = strW.IndexOfAny(new char[] { ' ', '\t' });
            if (idx < 0)
            {
                AddError("No value separator found: " + strW);
                continue;
            }
            // For "StylusLength 12.5 // mm", the entry is "StylusLength". The value text after the
            // first space is trimmed to "12.5 // mm", then split at "//" into value "12.5" and
            // comment "// mm".
            string strEntry = strW.Substring(0, idx), strCmt = "";
            string strValue = strW.Substring(idx);
            strValue = strValue.Trim();

            idx = strValue.IndexOf("//", 0);
            if (idx >= 0)
            {
            strCmt = strValue.Substring(idx);
            strValue = strValue.Substring(0, idx);
            strValue = strValue.Trim();
            }
            else
            {
            // Without "//", the value ends at its first space, even inside quotes. So "A 1 2"
            // gives value "1" and comment "2".
            idx = strValue.IndexOf(" ", 0);
            if (idx >= 0)
            {
                strCmt = strValue.Substring(idx);
                strValue = strValue.Substring(0, idx);
            }
            }

            strEntry = strEntry.Trim();
            strValue = strValue.Trim();
            strCmt = strCmt.Trim();
            OnEntryParsed(strSection, strEntry, strValue, strCmt);
        }
        }
        // AddError is the only writer to _sbError, so a line without a separator fails the parse.
        return ParsingError.Length == 0;
    }

    /// <summary>
    /// Holds the accumulated "Line n: …" messages from the last parse, or "" before any parse.
    /// </summary>
    [Browsable(false)]
    public string ParsingError
    {
        get
        {
        if (_sbError != null)
            return _sbError.ToString();
        return "";
        }
    }

    private void AddError(string str)
    {
        if (_sbError != null)
        _sbError.AppendFormat("Line {0}: {1}\n", _nCurLine, str);
    }
    /// <summary>
    /// Called by base class if new entry was parsed.
    /// Convenient function for overriding to set derived properties
    /// without the need to know how the entry is represented internally.
    /// </summary>
    /// <param name="strEntry">Entry name.</param>
    /// <param name="strValue">Entry value.</param>
    internal protected virtual void OnEntryParsed(
        string strSection, string strEntry, string strValue, string strComment)
    {
        // Writing through the indexer drops unknown entries and marks known ones for output. An
        // override that skips this call leaves its entries unmarked.
        this[strSection, strEntry] = strValue;
    }

    /// <summary>
    /// Reuses the SectionPrefix of the first loaded entry with the same section, or else takes the
    /// next number. Loading GENERAL, SYSTEM, GENERAL gives 1, 2, 1.
    /// </summary>
    internal void LoadEntity(
        string strSection, string strEntry, string strValue, string strComment, Type type,
        CfgEntry.doubleType dType, bool hidden, bool readonlytype, AlbeNex.LR.Core.ConfigValueType valueType,
        string formatSpecifier = null, bool editable = false, string editableEntry = "")
    {
        int sct = 0;
        foreach (var ce in _listEntries)
        {
        if (ce.Section == strSection)
        {
            sct = ce.SectionPrefix;
            break;
        }
        }
        if (sct == 0)
        {
        sct = this._lastSectionId + 1;
        this._lastSectionId = sct;
        }

        string key = strSection + "\n" + strEntry;
        // The constructor's type guess may rewrite the text, for example "YES" to "true". Typ and
        // ConfigStrValue are therefore set again below from the arguments.
        _dictEntries.Add(key, new CfgEntry(strSection, strEntry, strValue, strComment, sct));
        var cetemp = _dictEntries[key];
        // When ForcedNotReadOnly is on, the read-only argument is overridden.
        cetemp.ReadOnly = this._bForcedNotReadOnly ? false : readonlytype;
        cetemp.Hidden = hidden;
        cetemp.DoubleValueType = dType;

        cetemp.Typ = type;
        cetemp.ConfigValueType = valueType;
        cetemp.FormatSpecifier = formatSpecifier;
        cetemp.Comment = strComment;
        cetemp.Editable = editable;
        cetemp.EditableEntry = editableEntry;
        cetemp.ConfigStrValue = strValue;

        _listEntries.Add(cetemp);
    }

    // Short form used by the loaders: the seventh argument is the read-only flag.
    internal void LoadEntity(string strSection, string strEntry, string strValue, string strComment, Type type,
        CfgEntry.doubleType dType = CfgEntry.doubleType.Unknown, bool readonlytype = false)
    {
        // Uses ConfigValueType.Unknown, so StandardizedValue returns such double entries
        // unconverted.
        LoadEntity(strSection, strEntry, strValue, strComment, type, dType, false, readonlytype, AlbeNex.LR.Core.ConfigValueType.Unknown);
    }

    // Named form used by the loaders: wrapped command is the hidden flag, promptable the read-only flag.
    internal void LoadEntity(string inGroupName, string inName, string inFormat, string inPromptName, Type inType,
        CfgEntry.doubleType inClass, bool inWrappedCommand, bool inPromptable)
    {
        // Uses ConfigValueType.Unknown, so StandardizedValue returns these double entries
        // unconverted.
        LoadEntity(inGroupName, inName, inFormat, inPromptName, inType, inClass, inWrappedCommand, inPromptable, AlbeNex.LR.Core.ConfigValueType.Unknown);
    }

    internal void LoadEntity(string inGroupName, string inName, string inFormat, string inPromptName, Type inType,
        CfgEntry.doubleType inClass, bool inWrappedCommand, bool inPromptable,
        AlbeNex.LR.Core.ConfigValueType inValueType)
    {
        // Passes no format specifier, not editable, and an empty editable name.
        LoadEntity(inGroupName, inName, inFormat, inPromptName, inType, inClass, inWrappedCommand, inPromptable, inValueType, null, false, "");
    }

    internal void LoadEntity(string inGroupName, string inName, string inFormat, string inPromptName, Type inType,
        CfgEntry.doubleType inClass, bool inWrappedCommand, bool inPromptable,
        AlbeNex.LR.Core.ConfigValueType inValueType, string inFormatSpecifier, bool inEditable)
    {
        // Passes an empty editable name.
        LoadEntity(inGroupName, inName, inFormat, inPromptName, inType, inClass, inWrappedCommand, inPromptable, inValueType, inFormatSpecifier, inEditable, "");
    }

    #endregion

    /// <summary>
    /// Writes only entries set through the indexer and ends with two "\0" characters.
    /// </summary>
    public override string ToString()
    {
        return ToString(true, true);
    }

    /// <summary>
    /// Entries are written in load order, and a section header is emitted whenever the section
    /// changes. A section whose entries were loaded apart therefore gets more than one header. The
    /// text always ends with "\n", followed by two '\0' when requested.
    /// </summary>
    public string ToString(bool onlyParsedEntries, bool addNullToEnd)
    {
        _sbOut = new StringBuilder();
        _strCurSec = "";

        foreach (var ce in _listEntries)
        {
        if (onlyParsedEntries && !_entriesToOutput.ContainsKey(ce.Section + "\n" + ce.Entry))
            continue;
        string str = ce.ConfigStrValue;
        OutputEntryInternal(ce.Section, ce.Entry, str, ce.Comment);
        }
        _sbOut.Append('\n', 1);
        if (addNullToEnd)
        _sbOut.Append('\0', 2);

        return _sbOut.ToString();
    }

    private void OutputEntryInternal(string strSection, string strEntry, string strValue, string strComment)
    {
        // Each header is preceded by a blank line. Resetting _strCurSec in ToString ensures the
        // first entry always gets one.
        if (_strCurSec != strSection)
        {
        _sbOut.Append("\n");
        _sbOut.AppendFormat("[{0}]\n", strSection);
        _strCurSec = strSection;
        }

        // check if the comment is in proper format
        string strCmt = strComment;
        // A non-empty comment without "//" gets "// " prepended, and empty comments stay empty.
        if (strComment.StartsWith("//") == false
        && strComment.Length > 0)
        {
        strCmt = "// " + strComment;
        }

        // Names and values are padded to c_nMinCfgEntryWidth. Longer ones push the columns
        // right and are not cut.
        _sbOut.AppendFormat("{0,-" + c_nMinCfgEntryWidth + "} {1,-" + c_nMinCfgEntryWidth + "} {2}\n",
        strEntry, strValue, strCmt);
    }

    #region "ICustomTypeDescriptor Interface"

    public AttributeCollection GetAttributes()
    {
        // Passing true to TypeDescriptor ignores this custom descriptor, which avoids calling back
        // into this class.
        return TypeDescriptor.GetAttributes(this, true);
    }

    public string GetClassName()
    {
        return TypeDescriptor.GetClassName(this, true);
    }

    public string GetComponentName()
    {
        return TypeDescriptor.GetComponentName(this, true);
    }

    public TypeConverter GetConverter()
    {
        return TypeDescriptor.GetConverter(this, true);
    }

    public EventDescriptor GetDefaultEvent()
    {
        return TypeDescriptor.GetDefaultEvent(this, true);
    }

    public PropertyDescriptor GetDefaultProperty()
    {
        // No entry is marked as the default property.
        return null;
    }

    public object GetEditor(Type editorBaseType)
    {
        return TypeDescriptor.GetEditor(this, editorBaseType, true);
    }

    public EventDescriptorCollection GetEvents(Attribute[] attributes)
    {
        return TypeDescriptor.GetEvents(this, attributes, true);
    }

    public EventDescriptorCollection GetEvents()
    {
        return TypeDescriptor.GetEvents(this, true);
    }

    /// <summary>
    /// Builds one descriptor per non-hidden entry, in dictionary order. The attributes are passed
    /// to each descriptor and not used as a filter.
    /// </summary>
    public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
    {
        System.Collections.Generic.List<PropertyDescriptor> props = new System.Collections.Generic.List<PropertyDescriptor>();
        foreach (var ent in this._dictEntries.Values)
        {
        if (ent.Hidden)
            continue;

        props.Add(new CustomPropertyDescriptor(ent, attributes));
        }
        return new PropertyDescriptorCollection(props.ToArray());
    }

    public PropertyDescriptorCollection GetProperties()
    {
        // This overload returns the class's own reflected properties, not the entries.
        return TypeDescriptor.GetProperties(this, true);
    }

    public object GetPropertyOwner(PropertyDescriptor pd)
    {
        return this;
    }
    #endregion

    #region "private class"
    /// <summary>
    /// Serves as a custom PropertyDescriptor for properties that hold a value of a CfgEntry.
    /// </summary>
    private class CustomPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The descriptor name is the entry name alone, so entries with equal names in different
        /// sections share a name.
        /// </summary>
        public CfgEntry Entry;

        public CustomPropertyDescriptor(CfgEntry entry, Attribute[] attrs)
        : base(entry.Entry, attrs)
        {
        Entry = entry;
        }

        public override bool CanResetValue(object component) { return false; }

        public override Type ComponentType
        {
        get { return null; }
        }

        /// <summary>
        /// Converts the standardized text to Typ with the invariant culture; an Angular "90" yields
        /// 1.5707…. If conversion fails, including when Typ is null, the entry is made read-only
        /// and a message string is returned.
        /// </summary>
        public override object GetValue(object component)
        {
        string strToConvert = (string)Entry.StandardizedValue;
        try
        {
            return Convert.ChangeType(strToConvert, Entry.Typ, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch
        {
            Entry.ReadOnly = true;
            return "Value Not Settable";
        }
        }

        public override string Description
        {
        get
        {
            // Shows the comment without its leading "//".
            if (this.Entry.Comment.StartsWith("//"))
            return this.Entry.Comment.Substring(2).Trim();
            return this.Entry.Comment;
        }
        }

        public override string Category
        {
        get
        {
            // The section number is right-aligned to two characters, so section 3 "GENERAL" gives
            // " 3. GENERAL". Alphabetical sorting then keeps load order up to 99 sections, and the
            // empty section shows as "<General>".
            return string.Format("{0,2:d}", this.Entry.SectionPrefix) + ". " + (this.Entry.Section.Length > 0 ? this.Entry.Section : "<General>");
        }
        }

        public override string DisplayName
        {
        get
        {
            var entry = this.Entry;
            // A non-empty EditableEntry replaces the entry name only when the entry is Editable.
            if (entry.Editable && this.Entry.EditableEntry != "")
            return this.Entry.EditableEntry;
            return this.Entry.Entry;
        }
        }

        public override bool IsReadOnly
        {
        // GetValue can switch this to true after a failed conversion.
        get { return Entry.ReadOnly; }
        }

        /// <summary>
        /// Does nothing, consistent with CanResetValue returning false.
        /// </summary>
        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
        return false;
        }

        public override void SetValue(object component, object value)
        {
        // Only values whose runtime type equals Typ are stored, through StandardizedValue, which
        // reverses the unit conversion. The key is not marked for output.
        if (Entry.Typ == value.GetType())
            Entry.StandardizedValue = value;
        }

        public override Type PropertyType
        {
        get
        {
            // Entries without a detected or loaded type are shown as strings.
            if (Entry.Typ == null)
            return typeof(string);
            return Entry.Typ;
        }
        }

        public override System.ComponentModel.TypeConverter Converter
        {
        get
        {
            // Doubles get a converter built from DisplayFormat.TheInstance with a format and a
            // factor. FormatSpecifier, when set, replaces the whole "F"+precision string, because
            // ?? binds looser than +.
            if (Entry.Typ == typeof(double))
            {
            string format = "F";
            double conversion = 1.0;
            var display = AlbeNex.LR.Core.DisplayFormat.TheInstance;
            if (Entry.DoubleValueType == CfgEntry.doubleType.Angular)
            {
                conversion = display.AngularConversionToUserUnits;
                format = Entry.FormatSpecifier ?? "F" + display.AngularPrecision;
            }
            else if (Entry.DoubleValueType == CfgEntry.doubleType.Linear)
            {
                conversion = display.LinearConversionToUserUnits;
                format = Entry.FormatSpecifier ?? "F" + display.LinearPrecision;
            }
            else if (Entry.DoubleValueType == CfgEntry.doubleType.UnknownPerLinear)
            {
                // Uses the reciprocal of the linear factor: a linear factor of 2 gives 0.5 here.
                conversion = 1.0 / display.LinearConversionToUserUnits;
                format = Entry.FormatSpecifier ?? "F" + display.LinearPrecision;
            }
            else
                format = Entry.FormatSpecifier ?? "F" + display.LinearPrecision;
            return new AlbeNex.LR.Core.DoubleFormatterConverter(format, conversion);
            }
            return base.Converter;
        }
        }
    }
    #endregion
  }

}
