using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.Common11.Settings.Config
{
    /// <summary>
    /// Internal representation of ConfigNode which holds the JToken and internal Config Entries.
    /// </summary>
    internal class ConfigNode : ConfigBase, IConfigNode
    {
        #region Protected Constructor

        /// <summary>
        /// Constructor designed to be called from Root when constructed from JSON file
        /// or recursively from other nodes.
        /// </summary>
        /// <param name="token">JToken used to figure out structure</param>
        /// <param name="parent">parent node</param>
        protected ConfigNode(JToken token, ConfigNode parent)
        {
            // Parent is set before Parse so that children built during parsing can reach the
            // root's lock through this node.
            Parent = parent;
            Token = token;
            // Every node needs a Name because it is the key under which the parent stores it; a
            // token without one is rejected here.
            if (Token["Name"] == null)
            {
                throw ExceptionHelper.Log(new ArgumentNullException($"Name property missing from token {Token}."));
            }
            // A missing ReadLevel defaults to Normal; an unknown level name makes Enum.Parse throw
            // and the node is not built.
            ReadLevel = Enum.Parse<UserLevel>(Token["ReadLevel"]?.ToString() ?? "Normal");
            // Parsing is recursive, so constructing the root builds the whole tree in one pass.
            Parse();
        }

        /// <summary>
        /// Protected constructor for unittesting Root functionality
        /// </summary>
        /// <remarks>This is not very nice, but is sufficient for now.</remarks>
        protected ConfigNode()
        {
            // Gives the test node a minimal token with a Name and an empty Value array, so Parse
            // finds no children.
            Token = new JObject(new JProperty("Name", "Unknown"), new JProperty("Value", new JArray()));
        }
        #endregion

        #region Internal Constructor (runtime node creation)

        /// <summary>
        /// Constructor designed to support the creation of new nodes on the fly. This was
        /// impossible before, but since we recreate nodes dynamically now, we need it.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="name">Name of this node</param>
        /// <param name="description"></param>
        internal ConfigNode(ConfigNode parent, string name, string description = "")
        {
            Parent = parent;
            // A new node starts with an empty Value array, which marks it as a node; AddChildNode
            // and AddChildEntry append to this array.
            Token = new JObject(new JProperty("Name", name), new JProperty("Value", new JArray()));
            if (!string.IsNullOrWhiteSpace(description))
            {
                Token["Description"] = description;
            }
        }

        #endregion

        #region Public Functions

        /// <inheritdoc/>
        public bool HasChildNode(string child)
        {
            // All tree reads take the single lock owned by the root, so every node must be
            // reachable from a ConfigRoot or this cast fails.
            lock (((ConfigRoot)Root).SyncRoot)
            {
                return _nodes.ContainsKey(child);
            }
        }

        /// <inheritdoc/>
        public ConfigNode GetChildNode(string child)
        {
            lock (((ConfigRoot)Root).SyncRoot)
            {
                if (!_nodes.ContainsKey(child))
                {
                    throw ExceptionHelper.Log(new ArgumentException("Node " + Path + " does not have a child named " + child));
                }
                return _nodes[child];
            }
        }

        /// <summary>
        /// Add a child node which will create a node on the Config Tree.
        /// </summary>
        /// <param name="child">Name for the new child</param>
        public void AddChildNode(ConfigNode child)
        {
            // Adding a child updates both the lookup dictionary and the JSON array so the token
            // stays in sync for saving. This path takes no lock, and a duplicate name throws from
            // Dictionary.Add before the token is changed.
            _nodes.Add(child.Name, child);
            (Token["Value"] as JArray)!.Add(child.Token);
        }

        /// <inheritdoc/>
        public bool HasChildEntry(string entry)
        {
            lock (((ConfigRoot)Root).SyncRoot)
            {
                return _entries.ContainsKey(entry);
            }
        }

        /// <summary>
        /// Retrieve the child entry from this node if it exists.
        /// </summary>
        /// <param name="entry">name of entry in this node</param>
        /// <returns>a value corresponding to <paramref name="entry"/> if exists in node</returns>
        /// <exception cref="ArgumentException"> entry doesn't exist</exception>
        private ConfigEntry GetChildEntry(string entry)
        {
            lock (((ConfigRoot)Root).SyncRoot)
            {
                if (!_entries.ContainsKey(entry))
                {
                    throw ExceptionHelper.Log(new ArgumentException("Node " + Path + " does not have an entry named " + entry));
                }
                return _entries[entry];
            }
        }

        /// <summary>
        /// Add a child entry which will create an entry on the Config Tree.
        /// </summary>
        /// <param name="entry">Entry to add to the node</param>
        public void AddChildEntry(ConfigEntry entry)
        {
            // As with nodes, the entry goes into both the dictionary and the token's Value array;
            // a duplicate name throws before the token is touched.
            _entries.Add(entry.Name, entry);
            (Token["Value"] as JArray)!.Add(entry.Token);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Parse the JSON config structure. This expects a JArray on the Value property
        /// </summary>
        protected void Parse()
        {
            // Parse runs once per node; Reparse clears this flag to rebuild the children from the
            // token.
            if (_parsed) { return; }

            // if we are a terminal node, we won't have children tokens, so we are done
            // we SHOULD have a value property
            if (Token["Value"] is JArray arr)
            {
                foreach (var child in arr)
                {
                    // A child without a Name stops parsing, because names are the dictionary keys
                    // used for path lookup.
                    string name = child.Value<string>("Name") ?? throw ExceptionHelper.Log(new ArgumentNullException($"Name property missing from child token {child} on node {Path}."));

                    if (IsTokenAnEntry(child))
                    {
                        _entries.Add(name, new ConfigEntry(child, this));
                    }
                    else
                    {   // is itself a node
                        // Duplicate child names within one Value array make Dictionary.Add throw.
                        _nodes.Add(name, new ConfigNode(child, this));
                    }
                }
            }

            _parsed = true;
        }

        /// <summary>
        /// Rebuilds the dictionaries from the token after Merge appends raw tokens straight to the
        /// Value array.
        /// </summary>
        protected void Reparse()
        {
            _nodes.Clear();
            _entries.Clear();
            _parsed = false;
            Parse();
        }

        /// <summary>
        /// Determine if the JToken is a ConfigEntry (Setting) or a ConfigNode (Category)
        /// </summary>
        /// <remarks>This may not be the best way to determine if juggling nodes and entries, but its worked so far</remarks>
        /// <returns>true if the token represents a <see cref="ConfigEntry"/>, false otherwise.</returns>
        private static bool IsTokenAnEntry(JToken child)
        {
            // Classification rule: a scalar Value or an array of scalars is an entry; an array of
            // objects is a node. An empty array counts as a node, so an empty array setting cannot
            // be told apart from an empty group.
            switch (child["Value"])
            {
                case JArray arr:
                {
                    // Only the first element is checked; mixed arrays are classified by that
                    // element alone.
                    if (arr.Count == 0) { return false; };
                    return arr[0] switch
                    {
                        JValue _ => true,
                        JObject _ => false,
                        _ => throw new ArgumentException($"Value for child token {child["Name"]} is not an array or value")
                    };
                }
                case JValue _:
                {
                    return true;
                }
            }

            throw new ArgumentException($"Value for child token {child["Name"]} is not an array or value");
        }

        #endregion

        #region ConfigNode Implementation

        private bool _parsed;

        private readonly Dictionary<string, ConfigNode> _nodes = new Dictionary<string, ConfigNode>();
        private readonly Dictionary<string, ConfigEntry> _entries = new Dictionary<string, ConfigEntry>();

        /// <inheritdoc/>
        public UserLevel ReadLevel { get; }

        /// <inheritdoc/>
        public IReadOnlyDictionary<string, IConfigNode> Nodes
        {
            get
            {
                lock (((ConfigRoot)Root).SyncRoot)
                {
                    // Returns a copy taken under the lock, so callers can iterate without holding
                    // the lock while the tree changes.
                    return _nodes.Select(d => new KeyValuePair<string, IConfigNode>(d.Key, d.Value))
                    .ToDictionary(k => k.Key, k => k.Value);
                }
            }
        }

        /// <inheritdoc/>
        public IReadOnlyDictionary<string, IConfigEntry> Entries
        {
            get
            {
                lock (((ConfigRoot)Root).SyncRoot)
                {
                    return _entries.Select(d => new KeyValuePair<string, IConfigEntry>(d.Key, d.Value))
                        .ToDictionary(k => k.Key, k => k.Value);
                }
            }
        }

        /// <inheritdoc/>
        public IConfigEntry GetDescendantEntry(string[] path)
        {
            lock (((ConfigRoot)Root).SyncRoot)
            {
                // A path's first segment names this node itself, so "Root/A/B" reads entry B under
                // child node A.
                if (path.Length == 0)
                {
                    throw ExceptionHelper.Log(new ArgumentException("path cannot be empty"));
                }
                ConfigNode node = this;
                if (node.Name != path[0])
                {
                    throw ExceptionHelper.Log(new ArgumentException($"root of path does not match this configuration ('{node.Name}'!='{path[0]}')"));
                }
                // The walk stops one segment short; the last segment is looked up as an entry, not
                // a node. A one-segment path looks for an entry on this node named the same as the
                // node.
                for (int i = 1; i < path.Length - 1; ++i)
                {
                    node = node.GetChildNode(path[i]);
                }
                return node.GetChildEntry(path.Last());
            }
        }

        /// <inheritdoc/>
        public T GetValue<T>(string path, T defaultValue)
        {
            lock (((ConfigRoot)Root).SyncRoot)
            {
                // Falls back to the default only when the path is missing; a conversion failure in
                // GetValue still throws.
                if (TryGetDescendantEntry(path, out IConfigEntry? entry))
                {
                    return entry.GetValue<T>();
                }
            }
            // The warning is logged outside the lock so that logging never holds up other readers.
            LogManager.GetLogger().Warn("Unknown ConfigEntry Path: " + path);
            return defaultValue;
        }

        /// <inheritdoc/>
        public IConfigEntry GetDescendantEntry(string path)
        {
            // Paths use '/' as the separator, so names containing '/' cannot be reached by string
            // paths.
            return GetDescendantEntry(path.Split("/"));
        }

        /// <inheritdoc/>
        public bool TryGetDescendantEntry(string[] path, [NotNullWhen(true)] out IConfigEntry? entry)
        {
            lock (((ConfigRoot)Root).SyncRoot)
            {
                entry = null;
                if (path.Length == 0)
                {
                    return false;
                }
                ConfigNode node = this;
                if (node.Name != path[0])
                {
                    return false;
                }
                for (int i = 1; i < path.Length - 1; ++i)
                {
                    // This checks first instead of catching, because GetChildNode logs and throws
                    // on a missing child.
                    if (!node.HasChildNode(path[i])) { return false; }
                    node = node.GetChildNode(path[i]);
                }
                if (!node.HasChildEntry(path.Last())) { return false; }
                entry = node.GetChildEntry(path.Last());
                return true;
            }
        }

        /// <inheritdoc/>
        public bool TryGetDescendantEntry(string path, [NotNullWhen(true)] out IConfigEntry? entry)
        {
            // Splits on '/' the same way as GetDescendantEntry.
            return TryGetDescendantEntry(path.Split("/"), out entry);
        }

        /// <summary>
        /// Merges a source node into this node. Used in upgrades to merge a prior version of the ConfigNodes with new defaults.
        /// Entries in this node not found in the source will be added and marked inactive, if tampered with large problems could occur.
        /// Entries in the source that aren't found here (removed entries) are effectively removed because we no longer reference them.
        /// Also, value, description, and flag updates are handled here.
        /// </summary>
        /// <param name="source"/>
        /// <returns>True if the merge succeeds, false otherwise. Partial merge may be returned if false.</returns>
        public bool Merge(ConfigNode source)
        {
            // First check, require names match
            if (Name != source.Name)
            {
                LogManager.GetLogger().Error($@"During merge: current node name '{Path}' does not match the source node name '{source.Path}'");
                return false;
            }

            // There are additions since the old version.
            CheckForNewChildren(source);

            // Step 1: iterate entries in this node, if there is a missing entry, add it to the new node and mark inactive.
            foreach (var entry in source.Entries)
            {
                // Entries found only in the old source are kept, moved into this tree as inactive,
                // so their saved values survive the upgrade.
                if (!HasChildEntry(entry.Key))
                {
                    // Inactive is set on the source object before its token is appended, so the
                    // flag must be written into that token for the new tree to see it.
                    source.GetChildEntry(entry.Key).Inactive = true;
                    (Token["Value"] as JArray)?.Add(source.GetChildEntry(entry.Key).Token);
                    // Reparse rebuilds every child object from the tokens, so earlier references
                    // to children of this node become stale.
                    Reparse();
                    LogManager.GetLogger().Warn($@"'{entry.Value.Path}' entry was not found and is being added and marked as inactive.");
                    continue;
                }
                try
                {
                    // Old values overwrite the new defaults only when the types match and the copy
                    // passes; otherwise the default is kept without failing the merge.
                    if (CopyEntryValue(source.GetChildEntry(entry.Key), GetChildEntry(entry.Key)))
                    {
                        if (!GetChildEntry(entry.Key).IsInfoEquivalent(source.GetChildEntry(entry.Key)))
                        {
                            LogManager.GetLogger().Info($@"Updated information in entry '{entry.Value.Path}'.");
                        }
                    }
                }
                catch (Exception e)
                {
                    LogManager.GetLogger().Error($@"Unable to copy value for entry '{entry.Value.Path}': {e.Message}");
                    // Any exception stops the whole merge; entries and nodes already handled stay
                    // merged.
                    return false;
                }
            }

            // Step 2: iterate nodes in this node, if there is a missing node, add it to the new node and mark inactive.
            foreach (var node in source.Nodes)
            {
                if (!HasChildNode(node.Key))
                {
                    source.GetChildNode(node.Key).Inactive = true;
                    (Token["Value"] as JArray)?.Add(source.GetChildNode(node.Key).Token);
                    Reparse();
                    LogManager.GetLogger().Warn($@"'{node.Value.Path}' node was not found and is being added and marked as inactive.");
                    continue;
                }

                // Only logs description, level or flag differences; the new node's info is kept.
                if (!GetChildNode(node.Key).IsInfoEquivalent(source.GetChildNode(node.Key)))
                {
                    LogManager.GetLogger().Info($@"Updated information in node '{node.Value.Path}'.");
                }
                // Recursion fails the whole merge as soon as one subtree fails.
                if (!GetChildNode(node.Key).Merge(source.GetChildNode(node.Key)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Method used in merge to check if new children (entries or nodes) have been added since the old version of the config.
        /// </summary>
        /// <param name="source"></param>
        private void CheckForNewChildren(ConfigNode source)
        {
            // Log new entries
            foreach (var entry in Entries)
            {

                if (!source.HasChildEntry(entry.Key))
                {
                    // Entries are logged with the same "as new node" wording as nodes.
                    LogManager.GetLogger().Info("Added '" + entry.Value.Path + "' as new node.");
                }
            }

            // Log new nodes
            foreach (var node in Nodes)
            {
                if (!source.HasChildNode(node.Key))
                {
                    LogManager.GetLogger().Info("Added '" + node.Value.Path + "' as new node.");
                }
            }

        }

        /// <summary>
        /// Utility function to translate value from one node to another. This is used to support merging of the configs.
        /// </summary>
        /// <param name="from">node to copy values from</param>
        /// <param name="to">node to copy values to</param>
        /// <returns></returns>
        private static bool CopyEntryValue(ConfigEntry from, ConfigEntry to)
        {
            // If the types differ the old value is dropped and the new default stays.
            if (from.ValueType != to.ValueType)
            {
                return false;
            }

            try
            {
                // Only integer arrays are checked against the target's limits; doubles, strings,
                // bools and scalar values are copied unchecked.
                if (from.IsArray)
                {
                    if (from.IsTokenValueInteger)
                    {
                        // An out-of-range integer array keeps the default; the false result is not
                        // an error in Merge.
                        if (ValidationHelper.ValidateValues(from.GetValues<int>(), from.GetValues<int>().Count(), to.Limits, from.IsTokenValueInteger))
                        {
                            to.SetValues(from.GetValues<int>());
                        }
                        else
                        {
                            LogManager.GetLogger().Warn($@"An existing value is outside the limits, reverting to default values for '{to.Path}'.");
                            return false;
                        }
                    }
                    if (from.IsTokenValueDouble)
                    {
                        to.SetValues(from.GetValues<double>());
                    }
                    if (from.IsTokenValueString)
                    {
                        to.SetValues(from.GetValues<string>());
                    }
                    if (from.IsTokenValueBool)
                    {
                        to.SetValues(from.GetValues<bool>());
                    }
                }
                else
                {
                    if (from.IsTokenValueInteger)
                    {
                        to.SetValue(from.GetValue<int>());
                    }
                    if (from.IsTokenValueDouble)
                    {
                        to.SetValue(from.GetValue<double>());
                    }
                    if (from.IsTokenValueString)
                    {
                        to.SetValue(from.GetValue<string>());
                    }
                    if (from.IsTokenValueBool)
                    {
                        to.SetValue(from.GetValue<bool>());
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Simple equivalence test for NOT value elements. Used to determine if the merge is going to actually modify this node.
        /// Equals checks Path, which excludes value.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        private bool IsInfoEquivalent(ConfigNode other) =>
            (Description == other.Description && ReadLevel == other.ReadLevel && Inactive == other.Inactive);

        #endregion
    }
}
