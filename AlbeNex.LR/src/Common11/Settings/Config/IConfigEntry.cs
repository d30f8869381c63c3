using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace AlbeNex.LR.Common11.Settings.Config;

internal interface IConfigEntry
{
    #region Properties

    /// <summary>
    /// Indicates whether this configuration entry represents an array.
    /// </summary>
    bool IsArray { get; }

    /// <summary>
    /// Indicates whether this configuration entry represents an enumeration type.
    /// </summary>
    bool IsEnum { get; }

    /// <summary>
    /// Data item type <seealso cref="ConfigItemType"/>
    /// </summary>
    Type ValueType { get; }

    /// <summary>
    /// Configuration entry name
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Configuration entry description supplied via the ConfigDef
    /// </summary>
    string Description { get; }

    /// <summary>
    /// True if this config entry is inactive
    /// </summary>
    bool Inactive { get; }

    /// <summary>
    /// Minimum user level required in order to read this entry
    /// </summary>
    UserLevel ReadLevel { get; }

    /// <summary>
    /// Metadata
    /// </summary>
    ConfigEntryMetaData ConfigEntryMetaData { get; }

    IConfigNode Root { get; }

    /// <summary>
    /// Period-separated path of this entry, in the same form that IConfigNode lookups take.
    /// </summary>
    string Path { get; }

    #endregion

    #region Methods

    /// <summary>
    /// Reads this entry's single value; use GetValues for entries where IsArray is true.
    /// </summary>
    T GetValue<T>();

    IEnumerable<T> GetValues<T>();

    /// <summary>
    /// Changing a value is meant to be reported through the root's ConfigEntryChanged event.
    /// </summary>
    void SetValue<T>(T value);

    void SetValues<T>(IEnumerable<T> values);

    #endregion
}
