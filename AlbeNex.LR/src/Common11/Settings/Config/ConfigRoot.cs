using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Common11.Settings.Config
{
    /// <summary>
    /// A specialization of ConfigNode that provides a few functions that aren't needed internally
    /// </summary>
    internal class ConfigRoot : ConfigNode, IConfigRoot
    {
        #region Constructors

        /// <summary>
        /// The root passes a null parent; Root resolution depends on this to stop at the top.
        /// </summary>
        public ConfigRoot(JToken token) : base(token, null)
        {
        }

        /// <summary>
        /// Constructor for constructing at runtime. Useful for constructing
        /// a new tree and building nodes using <see cref="ConfigNode.AddChildNode(ConfigNode)"/>
        /// and <see cref="ConfigNode.AddChildEntry(ConfigEntry)"/>.
        /// </summary>
        /// <param name="name">Name for the root - typical with 'Root'</param>
        /// <param name="description">Root description</param>
        internal ConfigRoot(string name, string description = "") : base(null!, name, description)
        {
        }

        /// <summary>
        /// Creates a ConfigRoot from a JSON string. Note, this does not support ValusChangedCallbacks.
        /// </summary>
        /// <param name="json">The JSON string.</param>
        /// <param name="rootName">The root name to use if json is invalid.</param>
        /// <param name="rootDescription">The root description to use if json is invalid.</param>
        /// <param name="settingsViewTypes">The types to use for initializing all nodes and entries.</param>
        public ConfigRoot(string json, string rootName, string rootDescription, IEnumerable<Type>? settingsViewTypes = null)
        {
            // This constructor runs the protected parameterless base, which sets a placeholder
            // token and parses nothing.
            Parent = null!;
            JToken? tok = null;
            try
            {
                if (json != string.Empty)
                {
                    // The parsed token is assigned to Token before Parse runs, so its children
                    // are loaded from it.
                    tok = ParseWithoutDateParsing(json);
                    Token = tok;
                    Parse();
                }
            }
            catch (Exception e)
            {
                // Invalid JSON is logged and dismissed, and the tree falls back to an empty root
                // built from rootName and rootDescription.
                ExceptionHelper.Dismiss(e, "JToken threw exception trying to parse string " + json + ". JsonException: " + e.Message);
                tok = null;
            }

            // An empty string takes this same fallback without logging anything.
            Token = tok ?? new JObject(new JProperty("Name", rootName), new JProperty("Description", rootDescription), new JProperty("Value", new JArray()));
            // Children parsed before a failure are dropped, so the tree matches the fallback token.
            if (tok == null) Reparse();
            // Missing nodes and entries described by attributes on the given types are added with
            // their defaults, after the token is settled.
            if (settingsViewTypes != null)
            {
                foreach (var type in settingsViewTypes)
                {
                    EnsureAllEntries(type);
                }
            }
            // This check runs last, so JSON that parses but lacks a Name is rejected only after
            // the attribute entries have been added.
            if (Token["Name"] == null)
            {
                throw ExceptionHelper.Log(new ArgumentNullException($"Name property missing from token {Token}."));
            }
        }

        /// <summary>
        /// Note: we use newtonsoft's library for parsing JSON elsewhere,
        /// https://github.com/JamesNK/Newtonsoft.Json/issues/862
        /// which is a known issue/bug/known difference between json.net's JsonSerializerSettings and JToken.Parse.
        /// Unfortunately, this bug is particularly nasty if we store a version in a field that employs PascalCase naming 😨
        /// The suggested behavior for forcing a string to remain a string rather than becoming a DateTime object,
        /// is to use the JsonTextReader with DateParseHandling.None
        /// We had a really odd (and hard to track down) bug with the ToolkitSettings that stemmed from the file
        /// containing {"SwitchNode":"IPv4"} because Switch is a valid PascalCase name (SwitchNode still didn't support it as an enum key)
        /// </summary>
        internal static JToken ParseWithoutDateParsing(string json)
        {
            // Date parsing is turned off so string values that look like dates or versions stay
            // strings instead of becoming DateTime.
            using var sr = new StringReader(json);
            using var reader = new JsonTextReader(sr) { DateParseHandling = DateParseHandling.None };
            return JToken.Load(reader);
        }
        #endregion

        #region ConfigRoot Implementation

        /// <summary>
        /// This is the one lock for the whole tree; every node locks on the root's instance.
        /// </summary>
        internal readonly object SyncRoot = new object();

        /// <inheritdoc/>
        public event EventHandler<ConfigEntryChangedEventArgs>? ConfigEntryChanged;
        internal void RaiseEntryChanged(string path)
        {
            ConfigEntryChanged?.Invoke(this, new ConfigEntryChangedEventArgs(path));
        }

        /// <summary>
        /// Ensures that all entries defined in a type exist, adding any that are missing.
        /// </summary>
        /// <param name="settingsViewType">The type that defines the config structure.</param>
        private void EnsureAllEntries(Type settingsViewType)
        {
            // Node attributes on the type run before entry attributes on its properties, so those
            // nodes get their descriptions before entries create any missing parents.
            foreach (ConfigNodeDescriptorAttribute nodeInfo in settingsViewType.GetCustomAttributes(typeof(ConfigNodeDescriptorAttribute)))
            {
                EnsureDescendantNodeExists(nodeInfo);
            }
            foreach (var property in settingsViewType.GetProperties())
            {
                foreach (ConfigEntryDescriptorAttribute entryInfo in property.GetCustomAttributes(typeof(ConfigEntryDescriptorAttribute)))
                {
                    EnsureDescendantEntryExists(entryInfo);
                }
            }
        }

        /// <summary>
        /// Ensures that a node exists as a descendant from this node.
        /// </summary>
        /// <param name="nodeInfo">The relative path and description of the node.</param>
        private void EnsureDescendantNodeExists(ConfigNodeDescriptorAttribute nodeInfo)
        {
            string[] path = nodeInfo.Path.Split("/");
            ConfigNode node = this;
            // The first path segment is taken to be the root and skipped without checking its
            // name.
            foreach (string nodeName in path.Skip(1))
            {
                if (node.HasChildNode(nodeName))
                {
                    node = node.GetChildNode(nodeName);
                }
                else
                {
                    var child = new ConfigNode(node, nodeName);
                    node.AddChildNode(child);
                    node = child;
                }
            }
            // The attribute description always replaces whatever description the JSON held.
            node.Description = nodeInfo.Description;
        }

        /// <summary>
        /// Ensures that an tree entry (leaf) exists as a descendant from this node.
        /// </summary>
        /// <param name="entryInfo">The relative path and description of the node.</param>
        private void EnsureDescendantEntryExists(ConfigEntryDescriptorAttribute entryInfo)
        {
            string[] path = entryInfo.Path.Split("/");
            ConfigNode node = this;
            // Only the middle segments are walked as nodes; the first is the root and the last is
            // the entry name, so "Root/A/B" creates node A and entry B.
            foreach (string nodeName in path.Skip(1).Take(path.Length - 2))
            {
                if (node.HasChildNode(nodeName))
                {
                    node = node.GetChildNode(nodeName);
                }
                else
                {
                    var child = new ConfigNode(node, nodeName);
                    node.AddChildNode(child);
                    node = child;
                }
            }

            // An existing entry keeps its saved value; only missing entries get attribute
            // defaults.
            if (node.HasChildEntry(path.Last()))
            {
                return;
            }

            var entry = new ConfigEntry(node, entryInfo);
            node.AddChildEntry(entry);
        }
        #endregion
    }
}
