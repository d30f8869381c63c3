using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace AlbeNex.LR.Common11.Settings.Config;
internal interface IConfigNode
{
    #region Properties

    /// <summary>
    /// The configuration node name
    /// </summary>
    string Name { get; }

    /// <summary>
    /// This composite node's user level
    /// </summary>
    UserLevel ReadLevel { get; }

    /// <summary>
    /// The path representing this node or entry based upon key
    /// </summary>
    string Path { get; }

    string Description { get; }

    bool Inactive { get; }

    #endregion

    #region Methods

    /// <summary>
    /// The path is period-separated, with or without a leading period, as in GetValue; use
    /// TryGetDescendantEntry when the entry may be missing.
    /// </summary>
    IConfigEntry GetDescendantEntry(string path);

    /// <summary>
    /// Takes the path already split into its name segments, so no period parsing is needed.
    /// </summary>
    IConfigEntry GetDescendantEntry(string[] path);

    /// <summary>
    /// Lookup the <paramref name="path"/> in the config entries and return the config value as type
    /// <typeparamref name="T"/>.  If the value does not exists, return the default value.
    /// <para>The path separator is periods (.) and doesn't have to start with a period.  The following
    /// paths are equal: '.Device.Data.BaudRate' and 'Device.Data.BaudRate'.</para>
    /// </summary>
    /// <typeparam name="T">The type to convert the config entry value to.</typeparam>
    /// <param name="path">The path of the config entry to lookup.</param>
    /// <param name="defaultValue">The value to be returned if the config entry value does not exist or can't be
    /// converted into the given type.  Passing null in and T being an object type will use the value in the ConfigDef.</param>
    /// <returns>The config entry value or the default value when not found or not convertible into type <typeparamref name="T"/>.</returns>
    T GetValue<T>(string path, T defaultValue = default);

    /// <summary>
    /// Returns false and leaves entry null when no entry matches the path; the NotNullWhen
    /// attribute lets callers use entry without a null check once true is returned.
    /// </summary>
    bool TryGetDescendantEntry(string path, [NotNullWhen(true)] out IConfigEntry? entry);

    bool TryGetDescendantEntry(string[] path, [NotNullWhen(true)] out IConfigEntry? entry);

    #endregion

    #region Indexers

    /// <summary>
    /// Child nodes keyed by name, alongside the leaf entries in Entries.
    /// </summary>
    IReadOnlyDictionary<string, IConfigNode> Nodes { get; }

    IReadOnlyDictionary<string, IConfigEntry> Entries { get; }

    /// <summary>
    /// Topmost node of the tree that holds this node.
    /// </summary>
    IConfigNode Root { get; }

    #endregion
}
