/*
 * Builds a view-model tree over configuration nodes for settings tabs. NamedConfigNode values name
 * root nodes, and RootNode resolves one of them to its IConfigNode from the controller or the
 * application context. ConfigNodeVM wraps a node and mirrors its visible children and entries into
 * observable collections. Visible means a read level no higher than the current user level and not
 * inactive. RefreshChildren updates these collections in place, and DisposeSubtree releases entry
 * view models recursively.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.UI11.ViewModels
{
    /// <summary>
    /// Defines preset root tab names.
    /// </summary>
    [Flags]
    internal enum NamedConfigNode
    {
        /// <summary>
        /// Each value is its own bit, so several roots can be combined with |.
        /// </summary>
        ApplicationSettings = 1,
        FirmwareSettings = 2,
        ScannerInfo = 4,
        DesktopSettings = 8,
        Tuning = 16
    }

    internal static class NamedConfigNodeExtensions
    {
        public static IConfigNode RootNode(this NamedConfigNode node, Controller controller)
        {
            // Only single flags match a case; a combined value such as ApplicationSettings |
            // FirmwareSettings falls through to the exception.
            switch(node)
            {
                case NamedConfigNode.ApplicationSettings:
                    return controller.DesktopSettings.Root;
                case NamedConfigNode.FirmwareSettings:
                    return controller.FirmwareSettings.Root;
                case NamedConfigNode.ScannerInfo:
                    return controller.ScannerInfo.Root;
                case NamedConfigNode.DesktopSettings:
                    return Context.Instance.ApplicationSettings.Root;
                case NamedConfigNode.Tuning:
                    return controller.FirmwareSettings.Root.Nodes["Tuning"];
            }
            throw new System.Diagnostics.UnreachableException("Unknown root node for DesktopSettings");
        }

        public static bool IsFromFirmware(this NamedConfigNode node)
        {
            // Every value except DesktopSettings, combinations included, counts as from firmware.
            return node != NamedConfigNode.DesktopSettings;
        }
    }

    
    /// <summary>
    /// View model for a generic config node. Provides top level properties for trees, entries, and the one list of those it can have.
    /// </summary>
    internal class ConfigNodeVM: ObservableObject
    {
        // level one have names, others only have sparse labels.
        public ObservableCollection<ConfigNodeVM> Nodes { get; set; } = new();
        public ObservableCollection<ConfigEntryVM> Entries { get; set; } = new();
        
        public ConfigNodeVM(IConfigNode configNode)
        {
            // The null check runs before RefreshChildren, and since RefreshChildren constructs
            // child view models, the whole visible subtree is built here.
            ConfigNode = configNode ?? throw ExceptionHelper.Log(new System.ArgumentException("config node cannot be null")); 
            RefreshChildren();
        }
        
        public IConfigNode ConfigNode { get; }
        public string Name => ConfigNode.Name;

        /// <summary>
        /// Merge used INPLACE to propagate changes without completely refreshing.
        /// </summary>
        internal bool RefreshChildren()
        {
            //
            // get up to date lists
            //
            // Merge has to be both forward and back directional walk, otherwise TreeView is confused and hangs or collapses.
            // Without the 'image' of removes that came before it the inserted items land at the end.
            //

            var nodeList = ConfigNode.Nodes.Values.Where(n => (int)n.ReadLevel <= (int)Context.Instance.CurrentUserLevel && !n.Inactive).ToList();
            // Walked backwards so RemoveAt does not shift items not yet visited; a kept child that
            // refreshes to nothing visible is removed as well.
            for(int i = this.Nodes.Count - 1; i >= 0; --i)
            {
                var vm = Nodes[i];
                if (!nodeList.Contains(vm.ConfigNode))
                {
                    vm.DisposeSubtree();
                    this.Nodes.RemoveAt(i);
                }
                else
                {
                    if (!vm.RefreshChildren())
                        this.Nodes.RemoveAt(i);
                }
            }
            // j is the insert position just after the last surviving node seen, which keeps new
            // nodes in nodeList order. Example: with Nodes [A, C] and nodeList [A, B, C], A at 0
            // sets j=1, B is inserted at 1 making j=2, then C is found at 2 and sets j=3.
            int j = 0;
            foreach(var node in nodeList)
            {
                var existing = this.Nodes.FirstOrDefault(n => n.ConfigNode == node);
                if (existing != null)
                {
                    j = this.Nodes.IndexOf(existing) + 1;
                }
                else
                {
                    var nvm = new ConfigNodeVM(node);
                    // A new node with nothing visible is not added.
                    if (nvm.Nodes.Count > 0 || nvm.Entries.Count > 0)
                    {
                        this.Nodes.Insert(Math.Min(j, this.Nodes.Count), nvm);
                        j++;
                    }
                }
            }

            // Entries use the same visibility rule as nodes.
            var entryList = ConfigNode.Entries.Values.Where(n => (int)n.ReadLevel <= (int)Context.Instance.CurrentUserLevel && !n.Inactive).ToList();
            for(int i=this.Entries.Count -1; i >= 0; --i)
            {
                if (!entryList.Contains(this.Entries[i].ConfigEntry))
                {
                    this.Entries[i].Dispose();
                    this.Entries.RemoveAt(i);
                }
            }
            j = 0;
            foreach(var entry in entryList)
            {
                var existing = Entries.FirstOrDefault(e => e.ConfigEntry == entry);
                if (existing != null)
                {
                    // Kept entries refresh their user-level-dependent state, since the level may
                    // have changed.
                    existing.RefreshUserLevelDependentState();
                    j = Entries.IndexOf(existing) + 1;
                    continue;
                }
                this.Entries.Insert(Math.Min(j, Entries.Count), new ConfigEntryVM(entry));
                j++;
            }

            // A false result makes the parent drop this node from its own Nodes.
            return ((Nodes.Count > 0) || (Entries.Count > 0));
        }

        /// <summary>
        /// Replacement for IDisposable since there is no destructor.
        /// </summary>
        internal void DisposeSubtree()
        {
            // Only disposes; both collections are left populated.
            foreach (var entry in Entries)
            {
                entry.Dispose();
            }
            foreach (var node in Nodes)
            {
                node.DisposeSubtree();
            }
        }

        public bool IsFromFirmware
        {
            // Judged by path prefix, apart from the enum method of the same name.
            get => (!ConfigNode.Path.StartsWith("Application"));
        }
    }
}
