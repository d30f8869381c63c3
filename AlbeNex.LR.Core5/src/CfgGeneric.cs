/*
 * Holds an ordered set of section and entry configuration values whose layout comes from a loader
 * chosen by config type and firmware version. The class parses INI-like text into that set, writes
 * it back out, and exposes the entries to a property grid. Init clears everything and runs the
 * loader, which calls LoadEntity to define each entry's type, section number and unit kind.
 * FromString calls Init first, so every parse starts from the loader's defaults. Parsed lines only
 * update entries the loader defined, and each key written through the indexer is remembered so
 * ToString can output just those.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.Core5 {
	internal class CfgGeneric : ICfgGenericInternal, ICfgGeneric, ICustomTypeDescriptor {
		/// <summary>
		/// Column width used to left-pad the entry name and the value on each written line.
		/// </summary>
		const int c_nMinCfgEntryWidth = 24;

		/// <summary>
		/// Together with _sbOut, this is working state for ToString and is reset at the start of
		/// each call.
		/// </summary>
		protected string _strCurSec = "";
		/// <summary>
		/// Stays null until the first FromString, so AddError discards any message sent before
		/// then.
		/// </summary>
		System.Text.StringBuilder _sbError = null;
		int _nCurLine = 0;
		protected System.Text.StringBuilder _sbOut;
		FirmwareVersion _version;
		/// <summary>
		/// The cast of -1 marks "no config type" until the constructor assigns one.
		/// </summary>
		ConfigType _myType = (ConfigType)(-1);
		/// <summary>
		/// Counts the sections numbered so far; Init resets it to 0, so the first section gets
		/// number 1.
		/// </summary>
		int _lastSectionId;
		bool _bForcedNotReadOnly = false;

		/// <summary>
		/// Holds one configuration value as text, together with the type, unit kind and display
		/// flags that drive conversion and grid editing.
		/// </summary>
		internal class CfgEntry {
			internal int SectionPrefix;
			internal string Section;
			internal string Entry;
			internal string ConfigStrValue;
			internal string Comment;
			internal CfgGeneric.CfgEntry.doubleType DoubleValueType;
			internal bool Hidden;
			internal bool ReadOnly;
			internal ConfigValueType ConfigValueType;

			#region private_fields (contain creation info for later dynamic creation)

			//Value holds a string token. It can hold any of the following:
			//String: "foo"
			//Integer: +10, 15, -3
			//Real or Double: +0.1234,8.5,-4e+2
			//Boolean: FALSE OFF NO, ON YES TRUE
			//String Array: "foo","bar","blah","",
			//Integer Array: 2,,1,6
			//Real Array: 3.4,1e-1,,1.6
			//Boolean Array: TRUE,FALSE,TRUE,FALSE

			private Type _typ;

			#endregion

			public enum doubleType {
				Linear,
				Angular,
				Time,
				UnknownPerLinear,
				Unknown
			}

			/// <summary>
			/// Guesses _typ from the text of v by trying the checks in order and stopping at the
			/// first match; an empty value is typed string. Text such as 1e5 matches nothing,
			/// because the real check needs a dot and the int check rejects 'e', so _typ stays
			/// null.
			/// </summary>
			internal CfgEntry(string s, string e, string v, string c, int sp) {
				Section = s;
				Entry = e;
				ConfigStrValue = v;
				Comment = c;
				SectionPrefix = sp;
				DoubleValueType = doubleType.Unknown;
				Hidden = false;
				ReadOnly = false;
				ConfigValueType = ConfigValueType.Millimeter;
				if (v == "") {
					_typ = typeof(string);
				}
				else {
					// Any exception raised by a check, such as long.Parse on "1-2" or on "-"
					// alone, is swallowed and leaves _typ null.
					try {
						bool ok = CheckStringEntry(v);

						if (!ok) ok = CheckBoolEntry(v);
						if (!ok) ok = CheckRealEntry(v);
						if (!ok) ok = CheckIntEntry(v);
						if (!ok) ok = CheckStringArrayEntry(v);
						if (!ok) ok = CheckBoolArrayEntry(v);
						if (!ok) ok = CheckRealArrayEntry(v);
						if (!ok) ok = CheckIntArrayEntry(v);
					}
					catch (Exception ) {
					}
				}
			}

			internal Type Typ {
				get {
					return _typ;
				}
				set {
					_typ = value; ;
                }
			}

			/// <summary>
			/// Converts the stored text into the unit the grid expects, and only double entries are
			/// converted. Millimeter passes through unchanged. Radian turns degrees into radians,
			/// so 180 becomes 3.14159…. Inch with Linear gives 1000 → 25.4, and Inch with
			/// UnknownPerLinear gives 25.4 → 1000. Every other case returns the text unchanged.
			/// </summary>
			internal Object StandardizedValue {
				get {
					if (_typ == typeof(double)) {
						if (ConfigValueType == ConfigValueType.Millimeter) {							
							return ConfigStrValue;
						} 
						else if (ConfigValueType == ConfigValueType.Radian) {
							double val = double.Parse(ConfigStrValue, CultureInfo.InvariantCulture);
							return (val * Math.PI / 180.0).ToString(CultureInfo.InvariantCulture);
						}
						else if (ConfigValueType == ConfigValueType.Inch) {
							if (DoubleValueType == doubleType.Linear) {
								double val = double.Parse(ConfigStrValue, CultureInfo.InvariantCulture);
								return (val * 25.4 / 1000.0).ToString(CultureInfo.InvariantCulture);
							} else if(DoubleValueType == doubleType.UnknownPerLinear){
								double val = double.Parse(ConfigStrValue, CultureInfo.InvariantCulture);
								return (val * 1000.0 / 25.4).ToString(CultureInfo.InvariantCulture);
							}
						}
					}
					return ConfigStrValue;
				}
				// Inverts the getter: radians go back to degrees, Inch Linear divides by 0.0254
				// (25.4 → 1000), and Inch UnknownPerLinear multiplies by 0.0254. A value whose
				// runtime type differs from _typ is ignored, and array types store an empty
				// string.
				set {
					if (_typ == null) {
						ConfigStrValue = value.ToString();
						return;
					}

					if (value.GetType() == _typ) {
						if (_typ == typeof(double)) {
							double val = (double)value;

							if (ConfigValueType == ConfigValueType.Radian) {
								val = val * 180.0 / Math.PI;
							}
							else if (ConfigValueType == ConfigValueType.Inch) {
								if (DoubleValueType == doubleType.Linear) {
									val = val / 0.0254;
								} else if (DoubleValueType == doubleType.UnknownPerLinear) {
									val = val * 0.0254;
								}
							}
							ConfigStrValue = val.ToString(CultureInfo.InvariantCulture);
						}
						else if (_typ == typeof(string))
							ConfigStrValue = (String)value;
						else if (_typ == typeof(int))
							ConfigStrValue = ((int)value).ToString();
						else if (_typ == typeof(uint))
							ConfigStrValue = ((uint)value).ToString();
						else if (_typ == typeof(bool))
							ConfigStrValue = value.ToString();
						else if (_typ == typeof(double[]))
							ConfigStrValue = "";
						else if (_typ == typeof(string[]))
							ConfigStrValue = "";
						else if (_typ == typeof(int[]))
							ConfigStrValue = "";
						else if (_typ == typeof(bool[]))
							ConfigStrValue = "";
					}
				}
			}



			private bool CheckStringEntry(string str) {
				//examples:
				//		"abcdef"->yes
				//		"foo","bar"->no
				//		"abc (comment)->no

				// two major tests for strings:
				// 1. beginning and end double quote chars
				// 2. that there only exists one string - no commas separating strings
				// Both tests test performed to protect against "..." * 2 strings
				// test #1
				int end = str.Length - 1;

				if (str.Length >= 2)	// min string with double quotes
					if (str[0] == '\"')
						if (str[end] == '\"') {
							// Searches indices 1 through Length-2 for a quote followed by a comma.
							// So "foo","bar" is rejected while "a,b" is accepted, and the accepted
							// text keeps its quotes.
							int checkForDblQuoteSeparationChar = str.IndexOf("\",", 1, str.Length - 2);
							if (checkForDblQuoteSeparationChar < 0) { //test #2 passed
								_typ = typeof(String);
								return true;
							}
							else
								return false;
						}
						else
							return false;
					else
						return false;
				else
					return false;

			}

			/// <summary>
			/// Matches case-insensitively and rewrites ConfigStrValue to lower-case true or false,
			/// so YES is stored as true.
			/// </summary>
			private bool CheckBoolEntry(string str) {
				string strUpper = str.ToUpper();
				if (strUpper == "TRUE" || strUpper == "YES" || strUpper == "ON") {
					_typ = typeof(bool);
					ConfigStrValue = "true";
				}
				else if (strUpper == "FALSE" || strUpper == "NO" || strUpper == "OFF") {
					_typ = typeof(bool);
					ConfigStrValue = "false";
				}
				else
					return false;

				return true;
			}

			/// <summary>
			/// Only the character set and the presence of a dot are checked: -4.0e+2 passes, but
			/// 4e+2 does not.
			/// </summary>
			private bool CheckRealEntry(string str) {
				bool isRealDouble = false;
				foreach (char chr in str)
					if (!char.IsDigit(chr) &&
						chr != '+' &&
						chr != '-' &&
						chr != '.' &&
						chr != 'E' &&
						chr != 'e') {
						return false;
					}

					else
						if (chr == '.')
						isRealDouble = true;

				if (isRealDouble == false) // must contain a .
					return false;

				_typ = typeof(double);
				return true;
			}

			private bool CheckIntEntry(string str) {
				foreach (char chr in str)
					if (!char.IsDigit(chr) &&
						chr != '+' &&
						chr != '-')
						return false;

				// A value strictly between int.MinValue and int.MaxValue becomes int. A value from
				// int.MaxValue up to uint.MaxValue-1, such as 3000000000, becomes uint. Anything
				// else, such as -2147483648, leaves _typ unset but still returns true.
				long val = long.Parse(str);
				if (val < int.MaxValue && val > int.MinValue)
					_typ = typeof(int);
				else if (val < uint.MaxValue && val > uint.MinValue)
					_typ = typeof(uint);

				return true;
			}

			private bool CheckStringArrayEntry(string str) {
				return false;
			}

			private bool CheckBoolArrayEntry(string str) {
				return false;
			}

			private bool CheckRealArrayEntry(string str) {
				return false;
			}

			private bool CheckIntArrayEntry(string str) {
				return false;
			}


		}

		/// <summary>
		/// The dictionary gives lookup by the key section + "\n" + entry. The list keeps loader
		/// order for output and for GetEntryNames. _entriesToOutput records the keys that were set
		/// through the indexer.
		/// </summary>
		Dictionary<string, CfgEntry> _dictEntries = new Dictionary<string, CfgEntry>();
		List<CfgEntry> _listEntries = new List<CfgEntry>();
		Dictionary<string, bool> _entriesToOutput = new Dictionary<string, bool>();

		/// <summary>
		/// Runs Init right away, so the loader's entries exist as soon as the object is built.
		/// </summary>
		public CfgGeneric(ConfigType typ, FirmwareVersion ver) {
			_myType = typ;
			_version = ver;

			Init();
		}

		[Browsable(false)]
		public ConfigType ConfigType {
			get { return _myType; }
		}

		public FirmwareVersion FirmwareVersion {
			get { return _version; }
		}

		public bool ForcedNotReadOnly {
			get {
				return _bForcedNotReadOnly;
			}
			// Setting this to true clears ReadOnly on every existing entry and makes later
			// LoadEntity calls ignore readonlytype. Setting it back to false does not restore the
			// earlier flags.
			set {
				_bForcedNotReadOnly = value;
				if (_bForcedNotReadOnly) {
					foreach (CfgEntry entry in _listEntries) {
						entry.ReadOnly = false;
					}
				}
			}
		}

		public string this[string strSection, string strEntry] {
			get {
				string strKey = strSection + "\n" + strEntry;
				// An unknown key is passed to MError.Throw with UnknownConfigFileEntry.
				if (!_dictEntries.ContainsKey(strKey))
					MError.Throw("UnknownConfigFileEntry",
						"config", ConfigType, "section", strSection, "entry", strEntry);
                
				return _dictEntries[strKey].ConfigStrValue;
			}
			set {
				string strKey = strSection + "\n" + strEntry;
				// Setting an unknown key is ignored, so file lines the loader did not define never
				// become entries. A known key is stored as raw text and marked for output even if
				// the value is unchanged.
				if (!_dictEntries.ContainsKey(strKey))
					return;

				_dictEntries[strKey].ConfigStrValue = value;
				if (!_entriesToOutput.ContainsKey(strKey)) {
					_entriesToOutput.Add(strKey, true);
				}
			}
		}

		public System.Type GetEntryType(string strSection, string strEntry) {
			CfgEntry ent = GetEntry(strSection, strEntry);
			if (ent == null)
				return null;

			return ent.Typ;
		}

		/// <summary>
		/// Reports a unit kind only for double-typed entries; valueType stays Millimeter when the
		/// entry is missing or is not a double.
		/// </summary>
		public CfgEntryDoubleType GetEntryDoubleType(string strSection, string strEntry, out ConfigValueType valueType) {
			valueType = ConfigValueType.Millimeter;
			CfgEntry ent = GetEntry(strSection, strEntry);
			if (ent == null || GetEntryType(strSection, strEntry) != typeof(double))
				return CfgEntryDoubleType.Unknown;

			valueType = ent.ConfigValueType;

			switch (ent.DoubleValueType) {
				case CfgEntry.doubleType.Angular:
					return CfgEntryDoubleType.Angular;
				case CfgEntry.doubleType.Linear:
					return CfgEntryDoubleType.Linear;
				case CfgEntry.doubleType.Time:
					return CfgEntryDoubleType.Time;
				case CfgEntry.doubleType.Unknown:
					return CfgEntryDoubleType.Unknown;
				case CfgEntry.doubleType.UnknownPerLinear:
					return CfgEntryDoubleType.UnknownPerLinear;
				default:
					return CfgEntryDoubleType.Unknown;
			}
		}

		public bool HasEntry(string strSection, string strEntry) {
			return _dictEntries.ContainsKey(strSection + "\n" + strEntry);
		}

		internal CfgEntry GetEntry(string strSection, string strEntry) {
			string strKey = strSection + "\n" + strEntry;
			if (_dictEntries.ContainsKey(strKey))
				return _dictEntries[strKey];
			return null;
		}

		/// <summary>
		/// Rows follow loader order, and each row holds the section name followed by the entry
		/// name.
		/// </summary>
		public string[][] GetEntryNames() {
			string[][] names = new string[_listEntries.Count][];

			int i = 0;
			foreach (CfgEntry ent in _listEntries) {
				names[i] = new string[2];
				names[i][0] = ent.Section;
				names[i][1] = ent.Entry;
				++i;
			}

			return names;
		}

		/// <summary>
		/// Does not reset _lastSectionId; Init does that.
		/// </summary>
		internal void Clear() {
			_dictEntries.Clear();
			_listEntries.Clear();
			_entriesToOutput.Clear();
		}

		public bool FromString(string str) {
			StringReader sr = new StringReader(str);
            return FromString(sr);
		}

		internal void Init() {
			// Clear has to run before the loader because LoadEntity uses Dictionary.Add, which
			// would throw on keys left from an earlier load.
			Clear();
            _lastSectionId = 0;

			CfgLoaderEntryMap.LoadEntryHandler loader = CfgLoaderEntryMap.GetLoaderMethod(ConfigType, FirmwareVersion);

			if (loader == null) {
				MError.Throw("NoConfigFileDefinitionFound", "config", ConfigType,
					"firmwareVersion", FirmwareVersion);
			}
			
			loader(this);
		}

		/// <summary>
		/// Because Init reloads the defaults first, values from any earlier parse or indexer set
		/// are discarded. The method returns true only when no line errors were recorded.
		/// </summary>
		public virtual bool FromString(TextReader sr) {
		    Init();

		    _sbError = new System.Text.StringBuilder();
			_nCurLine = 0;
			char[] splitter = { ' ', '\t' };
			string strSection = "";
			string strLine = "";
			while ((strLine = sr.ReadLine()) != null) {
				++_nCurLine;
				//Check for blank lines
				if (strLine.Length == 0)
					continue;

				// Skips a line that starts with a NUL character, such as the trailing NULs that
				// ToString can append.
				if (strLine[0] == 0)
					continue;

				// A line such as [Motion] sets the section for the lines that follow; entries that
				// appear before any header belong to the empty section.
				if (strLine.StartsWith("[") && strLine.EndsWith("]")) {
					strSection = strLine.Substring(1, strLine.Length - 2);
					continue; // continue and get the next line
				}
				//Split up the line into the three fields

				int i = strLine.IndexOfAny(splitter);
				// A line with no space or tab gives i of -1 and is recorded as a parsing error.
				if (i < 0) {
					AddError("No value separator found: " + strLine);
					continue;
				}
				// The entry name is the text before the first space or tab; the rest, once
				// trimmed, holds the value and the comment.
				string strEntry = strLine.Substring(0, i);
				string strValue = strLine.Substring(i);
				strValue = strValue.Trim();
				string strComment = "";

				// is any chars of an in line comment existing in the line?
				int j = strValue.IndexOf("//", 0);
				// When // is present, everything from it onward is the comment. Otherwise the
				// first space ends the value, so "Speed  12.5 fast" gives the value 12.5 and the
				// comment fast. A value containing spaces survives only when a // comment follows
				// it.
				if (j >= 0)
				{
					strComment = strValue.Substring(j);
					strValue = strValue.Substring(0, j);
					strValue = strValue.Trim();
				}
				else {
					j = strValue.IndexOf(" ", 0);
					if (j >= 0) {
						strComment = strValue.Substring(j);
						strValue = strValue.Substring(0, j);
					}
				}
				//Clean each field
				strEntry = strEntry.Trim();
				strValue = strValue.Trim();
				strComment = strComment.Trim();

				// The parsed comment is passed along, but the default handler stores only the
				// value, so the loader's comment is kept.
				OnEntryParsed(strSection, strEntry, strValue, strComment);
			} //End while

			return ParsingError.Length == 0;
		}

		[Browsable(false)]
		public string ParsingError {
			get {
				if (_sbError != null)
					return _sbError.ToString();
				return "";
			}
		}

		void AddError(string str) {
			if (_sbError != null)
				_sbError.AppendFormat("Line {0}: {1}\n", _nCurLine, str);
		}

		/// <summary>
		/// Called once for each parsed entry line. The default writes through the indexer, which
		/// drops unknown entries and marks known ones for output.
		/// </summary>
		protected internal virtual void OnEntryParsed(string strSection, string strEntry, string strValue, string strComment) {
			this[strSection, strEntry] = strValue;
		}

		/// <summary>
		/// The first entry of a new section gets the next section number, and later entries of that
		/// section reuse it. A duplicate section and entry pair makes Dictionary.Add throw.
		/// </summary>
		// Short forms used by the loaders: the trailing flags default to visible and writable.
		internal void LoadEntity(string strSection, string strEntry, string strValue, string strComment, Type type,
			CfgEntry.doubleType dType = CfgEntry.doubleType.Unknown, bool hidden = false, bool readonlytype = false) {
			LoadEntity(strSection, strEntry, strValue, strComment, type, dType, hidden, readonlytype, ConfigValueType.Unknown);
		}

		/// <summary>
		/// Sets a unit type while keeping the entry visible and writable.
		/// </summary>
		internal void LoadEntity(string strSection, string strEntry, string strValue, string strComment, Type type,
			CfgEntry.doubleType dType, ConfigValueType valueType) {
			LoadEntity(strSection, strEntry, strValue, strComment, type, dType, false, false, valueType);
		}

		internal void LoadEntity(string strSection, string strEntry, string strValue, string strComment, Type type, CfgEntry.doubleType dType, bool hidden, bool readonlytype, ConfigValueType valueType) {
			int sectionPrefix = 0;
			// Finds the section number by scanning for an earlier entry in the same section, so
			// entries of one section that are loaded apart still share a number.
			foreach (CfgEntry ent in _listEntries) {
				if (ent.Section == strSection) {
					sectionPrefix = ent.SectionPrefix;
					break;
				}
			}

			if (sectionPrefix == 0) {
				sectionPrefix = _lastSectionId + 1;
				_lastSectionId = sectionPrefix;
			}

			string strKey = strSection + "\n" + strEntry;
			// The CfgEntry constructor guesses a type from the text, but every field, Typ
			// included, is overwritten next, so the loader's type wins. A bool value such as YES
			// keeps its raw text because ConfigStrValue is reassigned as well.
			_dictEntries.Add(strKey, new CfgEntry(strSection, strEntry, strValue, strComment, sectionPrefix));

			CfgEntry upd = _dictEntries[strKey];
			upd.ReadOnly = (_bForcedNotReadOnly) ? false : readonlytype;
			upd.Hidden = hidden;
			upd.DoubleValueType = dType;
			upd.Typ = type;
			upd.ConfigValueType = valueType;
			upd.Comment = strComment;
			upd.ConfigStrValue = strValue;

			_listEntries.Add(upd);
		}

		public override string ToString() {
			return ToString(true, true);
		}

		/// <summary>
		/// onlyParsedEntries limits the output to keys set through the indexer since the last Init.
		/// ToString() passes true for both flags, so a freshly created object writes only a newline
		/// and two NULs.
		/// </summary>
		public string ToString(bool onlyParsedEntries, bool addNullToEnd) {
			_sbOut = new StringBuilder();
			_strCurSec = "";
			foreach (CfgEntry ent in _listEntries) {
				if (onlyParsedEntries && !_entriesToOutput.ContainsKey(ent.Section + "\n" + ent.Entry))
					continue;

			    string value = ent.ConfigStrValue;
				OutputEntryInternal(ent.Section, ent.Entry, value, ent.Comment);
			}

			_sbOut.Append('\n', 1);

			if (addNullToEnd)
			    _sbOut.Append('\0', 2);
			return _sbOut.ToString();
		}

		void OutputEntryInternal(string strSection, string strEntry, string strValue, string strComment) {
			// A section header, preceded by a blank line, is written whenever the section differs
			// from the previous entry's. Entries of one section that were loaded apart therefore
			// produce repeated headers.
			if( _strCurSec != strSection )
			{
				_sbOut.Append("\n");
				_sbOut.AppendFormat("[{0}]\n", strSection);
				_strCurSec = strSection;
			}

			string strFmtComment = strComment;
			// A comment without a leading // gets one, so a parsed comment fast comes out as "//
			// fast".
			if(!strComment.StartsWith("//") && (strComment.Length > 0))
				strFmtComment = "// " + strComment;
				_sbOut.AppendFormat("{0,-"+c_nMinCfgEntryWidth+"} {1,-"+c_nMinCfgEntryWidth+"} {2}\n", strEntry, strValue, strFmtComment);
		}

		//--------------------------------------------------------------------------------
		//  Custom type handling for Props
		//--------------------------------------------------------------------------------
		#region ICustomTypeDescriptor Members

		public AttributeCollection GetAttributes() {
			return TypeDescriptor.GetAttributes(this, true);
		}


		public string GetClassName() {
			return TypeDescriptor.GetClassName(this, true);
		}


		public string GetComponentName() {
			return TypeDescriptor.GetComponentName(this, true);
		}


		public TypeConverter GetConverter() {
			return TypeDescriptor.GetConverter(this, true);
		}


		public EventDescriptor GetDefaultEvent() {
			return TypeDescriptor.GetDefaultEvent(this, true);
		}


		public PropertyDescriptor GetDefaultProperty() {
			//We reference properties by string so we just return null
			// which means there is no property that is more default
			return null;
		}


		public object GetEditor(Type editorBaseType) {
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}


		public EventDescriptorCollection GetEvents(Attribute[] attributes) {
			return TypeDescriptor.GetEvents(this, attributes, true);
		}


		public EventDescriptorCollection GetEvents() {
			return TypeDescriptor.GetEvents(this, true);
		}


		/// <summary>
		/// Builds one descriptor per visible entry, each named after its entry and grouped by
		/// Category. The attributes are handed to each descriptor rather than used to filter. The
		/// parameterless overload below returns the class's own reflected properties instead.
		/// </summary>
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
			List<PropertyDescriptor> list = new List<PropertyDescriptor>();
			foreach (CfgEntry entry in _dictEntries.Values) {
				if (!entry.Hidden) {
					list.Add(new CustomPropertyDescriptor(entry, attributes));
				}
			}
			return new PropertyDescriptorCollection(list.ToArray());
		}


		public PropertyDescriptorCollection GetProperties() {
			return TypeDescriptor.GetProperties(this, true);
		}


		public object GetPropertyOwner(PropertyDescriptor pd) {
			return this;
		}

		#endregion

		/// <summary>
		/// Presents one CfgEntry as a grid property; the component arguments are not consulted,
		/// because each descriptor holds its own entry.
		/// </summary>
		private class CustomPropertyDescriptor : PropertyDescriptor {
			public CfgEntry Entry;

			public CustomPropertyDescriptor(CfgEntry entry, Attribute[] attrs)
				: base(entry.Entry, attrs) {
				Entry = entry;
			}


			public override bool CanResetValue(object component) {
				return false;
			}


			public override Type ComponentType {
				get { return null; }
			}


			/// <summary>
			/// Converts the unit-standardized text to the entry's type using invariant culture. If
			/// the conversion fails, as it does for a bool stored as YES or an entry with no type,
			/// the entry is marked read-only from then on and a placeholder string is shown.
			/// </summary>
			public override object GetValue(object component) {
				string val = (string)Entry.StandardizedValue;
				try {
					return Convert.ChangeType(val, Entry.Typ, CultureInfo.InvariantCulture);
				}
				catch {
					Entry.ReadOnly = true;
					return "Value Not Settable";
				}
			}


			public override string Description {
				get {
					if (Entry.Comment.StartsWith("//"))
						return Entry.Comment.Substring(2).Trim();
					else
						return Entry.Comment;
				}
			}


			public override string Category {
				get {
					// Pads the section number to two characters, for example " 3. Motion", so
					// alphabetical category sorting follows load order for up to 99 sections. The
					// empty section is shown as <General>.
					return String.Format("{0,2:d}", Entry.SectionPrefix) + ". " + ((Entry.Section.Length > 0) ? Entry.Section : "<General>");
				}
			}


			public override string DisplayName {
				get {
					return Entry.Entry;
				}
			}


			public override bool IsReadOnly {
				get {
					return Entry.ReadOnly;
				}
			}


			public override void ResetValue(object component) { }


			public override bool ShouldSerializeValue(object component) {
				return false;
			}


			/// <summary>
			/// A value of a different runtime type is dropped. A matching value goes through the
			/// StandardizedValue setter, which converts units back. Unlike the indexer, these edits
			/// do not mark the entry for ToString(true, …) output.
			/// </summary>
			public override void SetValue(object component, object value) {
				if (Entry.Typ == value.GetType()) {
					Entry.StandardizedValue = value;
				}
			}


			public override Type PropertyType {
				get {
					if(Entry.Typ == null)
						return typeof(string);
						
					return Entry.Typ;
				}
			}

			/// <summary>
			/// For doubles, chooses a scale factor and a decimal count from DisplayFormat by unit
			/// kind. UnknownPerLinear uses the reciprocal of the linear factor, and any other kind
			/// keeps a factor of 1 with linear precision. Entries that are not doubles use the
			/// default converter.
			/// </summary>
			public override TypeConverter Converter {
				get {
					if (Entry.Typ == typeof(double)) {
						string strFormat = "F";
						double dConversion = 1.0;
                        if (Entry.DoubleValueType == CfgEntry.doubleType.Angular) {
                            dConversion = DisplayFormat.TheInstance.AngularConversionToUserUnits;
                            strFormat = "F" + DisplayFormat.TheInstance.AngularPrecision;
                        }
                        else if (Entry.DoubleValueType == CfgEntry.doubleType.Linear) {
                            dConversion = DisplayFormat.TheInstance.LinearConversionToUserUnits;
                            strFormat = "F" + DisplayFormat.TheInstance.LinearPrecision;
                        }
						else if (Entry.DoubleValueType == CfgEntry.doubleType.UnknownPerLinear) {
							dConversion = 1.0 / DisplayFormat.TheInstance.LinearConversionToUserUnits;
							strFormat = "F" + DisplayFormat.TheInstance.LinearPrecision;
						}
						else {
							strFormat = "F" + DisplayFormat.TheInstance.LinearPrecision;
                        }
						return new DoubleFormatterConverter(strFormat, dConversion);
					}
					return base.Converter;
				}
			}
		}
	}
}
