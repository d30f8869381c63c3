/*
 * A generic configuration store addressed by section and entry names, read and written as strings,
 * loaded from text (reporting a parse error) and written back to text.
 */
using System;

namespace AlbeNex.LR.Core
{
	public interface ICfgGeneric
	{
		ConfigType ConfigType { get; }
		FirmwareVersion FirmwareVersion { get; }

		// "read only" is a generic property
		bool ForcedNotReadOnly { get; set; }

		// indexers
		string this[string strSection, string strEntry] { get; set; }

		// accessing section/entry names and types
		Type GetEntryType(string strSection, string strEntry);
		string[][] GetEntryNames();

		// import/export
		bool FromString(string str);
		bool FromString(System.IO.TextReader sr);
		string ParsingError { get; }
		String ToString();
		String ToString(bool onlyParsedEntries, bool addNullToEnd);
	}

	/// <summary>
	/// Internal extension that also reports an entry's double type, returning its value type
	/// through an out parameter.
	/// </summary>
	interface ICfgGenericInternal : ICfgGeneric
	{
		CfgEntryDoubleType GetEntryDoubleType(string strSection, string strEntry, out ConfigValueType configValueType);
	}
}
