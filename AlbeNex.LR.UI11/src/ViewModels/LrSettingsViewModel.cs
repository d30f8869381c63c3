/*
 * Shows a tree of configuration root nodes and lets the user edit, apply or discard the entries of
 * the selected node. Roots come from the flag mask given to the constructor, and firmware roots
 * are present only while the controller is connected; CheckConnectionState adds and removes them
 * on navigation and on every controller state change. Selecting a node moves one PropertyChanged
 * handler from the old node's entries to the new node's entries. Each entry change then re-raises
 * the derived flags, which are computed on every read. A user level change that arrives while the
 * node is being edited or is dirty is held back until apply or discard.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.UI11.ViewModels;

internal partial class LrSettingsViewModel : ControllerViewModel, INavigationAware
{
    /// <summary>
    /// Default mask for the constructor; combining the four flags shows every kind of root.
    /// </summary>
    private const NamedConfigNode AllRootNodes = NamedConfigNode.ApplicationSettings | NamedConfigNode.FirmwareSettings | NamedConfigNode.DesktopSettings | NamedConfigNode.ScannerInfo;

    /// <summary>
    /// Tested bit by bit against each enum value in AddApplicableRootNodes to choose which roots
    /// appear.
    /// </summary>
    private readonly NamedConfigNode _namedConfigNodes;
    private ConfigNodeVM _selectedNode;
    /// <summary>
    /// Set instead of rebuilding when the level changes mid-edit;
    /// ApplyPendingUserLevelRefreshIfUnblocked clears it and runs the deferred rebuild once.
    /// </summary>
    private bool _pendingUserLevelRefresh;

    /// <summary>
    /// Written as a side effect of reading HasError, so it is current only after HasError has been
    /// evaluated.
    /// </summary>
    public string DisplayError { get; set; } = "";

    public LrSettingsViewModel(NamedConfigNode nodes = AllRootNodes)
    {
        _namedConfigNodes = nodes;
    }

    private ObservableCollection<ConfigNodeVM> _rootNodesVM = [];
    public ObservableCollection<ConfigNodeVM> RootNodesVM
    {
        get => _rootNodesVM;
        set => SetProperty(ref _rootNodesVM, value);
    }

    public ConfigNodeVM SelectedNode
    {
        get => _selectedNode;
        set
        {
            if (_selectedNode == value)
                return;
            // The handler is removed from the outgoing entries before the field changes and added
            // to the incoming ones after it, so it stays attached only to the current selection's
            // entries.
            OnSelectedNodeChanging(value);
            _selectedNode = value;
            OnPropertyChanged(nameof(SelectedNode));
            OnSelectedNodeChanged(value);
        }
    }

    /// <summary>
    /// Reads SelectedNode, which still holds the outgoing node at this point.
    /// </summary>
    private void OnSelectedNodeChanging(ConfigNodeVM newNode)
    {
        if (SelectedNode is null)
            return;
        foreach (var entry in SelectedNode.Entries)
            entry.PropertyChanged -= Entry_PropertyChanged;
    }

    /// <summary>
    /// Reads SelectedNode, which the setter has already assigned, so the newly selected entries are
    /// the ones hooked.
    /// </summary>
    private void OnSelectedNodeChanged(ConfigNodeVM node)
    {
        if (SelectedNode is null)
            return;
        foreach (var entry in SelectedNode.Entries)
            entry.PropertyChanged += Entry_PropertyChanged;
    }

    private void Entry_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // None of these properties is stored, so each one must be re-announced for bindings to
        // read the new entry state.
        OnPropertyChanged(nameof(HasError));
        OnPropertyChanged(nameof(DisplayError));
        OnPropertyChanged(nameof(ApplyEnabled));
        OnPropertyChanged(nameof(IsDirty));
        OnPropertyChanged(nameof(IsEditing));
        OnPropertyChanged(nameof(IsNodeChangeBlocked));
    }

    public bool IsEditing
    {
        get
        {
            return SelectedNode is not null 
                ? SelectedNode.Entries.Any(static entry => entry.IsEditing)
                : false;
        }
    }

    public bool IsNodeChangeBlocked => IsEditing || IsDirty;

    public bool IsDirty
    {
        get
        {
            // True only with a changed entry and either a live connection or an entry whose path
            // contains "Application". Example: while disconnected, a modified firmware entry alone
            // gives false, so Apply stays disabled.
            return SelectedNode is not null
                ? (SelectedNode.Entries.Any(static entry => entry.ValueState != ConfigEntryVM.EntryState.Unchanged) &&
                   (Controller.IsConnected ||
                    SelectedNode.Entries.Any(static entry => entry.Path.Contains("Application"))))
                : false;
        }
    }

    public bool HasError
    {
        get
        {
            var errorMessages = new List<string>();
            bool error = false;
            if (SelectedNode is null)
                return false;
            foreach (var entry in SelectedNode.Entries)
            {
                // An entry counts as erroneous when it is Invalid or has any non-empty message,
                // even if its state is not Invalid.
                if (entry.ValueState == ConfigEntryVM.EntryState.Invalid || entry.ErrorMessage != string.Empty)
                {
                    errorMessages.Add(entry.Name + ": " + entry.ErrorMessage);
                    error = true;
                }
            }
            // Example: entries A and B failing with "x" and "y" give "A: x\nB: y"; one failure
            // gives "A: x"; none gives an empty string.
            DisplayError = errorMessages.Count > 1 ? string.Join("\n", errorMessages.ToArray()) : string.Join("", errorMessages.ToArray());
            return error;
        }
    }

    public bool ApplyEnabled
    {
        get => IsDirty && IsValid;
    }

    private bool IsValid
    {
        get
        {
            // With no selection this is false, so ApplyEnabled is false too.
            return SelectedNode is not null ?
                 SelectedNode.Entries.All(static entry => entry.ValueState != ConfigEntryVM.EntryState.Invalid) 
                : false;
        }
    }

    public void OnNavigatedTo(object? parameter)
    {
        OnActivated();
        // Builds the roots before subscribing, so a level change cannot trigger a rebuild of an
        // empty tree.
        CheckConnectionState();
        AlbeNex.LR.Comm11.Context.Instance.OnUserLevelChanged += Context_OnUserLevelChanged;
    }

    public void OnNavigatedFrom()
    {
        // Unsubscribing here keeps the singleton context from calling this view model after the
        // page is left.
        AlbeNex.LR.Comm11.Context.Instance.OnUserLevelChanged -= Context_OnUserLevelChanged;
        AlbeNex.LR.Comm11.Context.Instance.SaveApplicationSettings(false);
        OnDeactivated();
    }

    private void Context_OnUserLevelChanged(object? sender, AlbeNex.LR.Common11.Utils.ValueChangedEventArgs<AlbeNex.LR.Common11.Settings.Config.UserLevel> e)
    {
        // Rebuilding now would replace the entries the user is editing, so the refresh is only
        // recorded.
        if (IsNodeChangeBlocked)
        {
            _pendingUserLevelRefresh = true;
            return;
        }
        RebuildRootNodes();
    }

    // Refreshes every root node's subtree. If the previously selected node is no longer part of
    // the tree, reselect its equivalent by path, falling back to the nearest remaining ancestor.
    private void RebuildRootNodes()
    {
        // Kept because the refresh may replace child node objects, leaving the selection detached.
        ConfigNodeVM previous = SelectedNode;

        // The selected node's entries are unhooked around the refresh and hooked again after it,
        // so entries it gains or loses with the new level gain or lose the handler too.
        OnSelectedNodeChanging(null);
        foreach (var rootVm in RootNodesVM)
        {
            rootVm.RefreshChildren();
        }

        // Reselection runs only when the old node object is gone, so a surviving selection keeps
        // its entries.
        if (previous is not null && !IsInTree(previous))
        {
            // Goes through the setter, which hooks the found node's entries; if nothing matches,
            // the selection becomes null.
            SelectedNode = FindNodeByPathOrAncestor(previous.ConfigNode.Path);
        }
        else
        {
            // SelectedNode still equals previous here, so this re-hooks the entries of the same
            // selection.
            OnSelectedNodeChanged(previous);
        }
    }

    private bool IsInTree(ConfigNodeVM target)
    {
        return RootNodesVM.Any(root => IsInTree(root, target));
    }

    private static bool IsInTree(ConfigNodeVM node, ConfigNodeVM target)
    {
        // Matches by object identity, not by path, searching depth-first through Nodes.
        return ReferenceEquals(node, target) || node.Nodes.Any(child => IsInTree(child, target));
    }

    private ConfigNodeVM FindNodeByPathOrAncestor(string path)
    {
        string currentPath = path;
        while (!string.IsNullOrEmpty(currentPath))
        {
            var found = FindNodeByPath(RootNodesVM, currentPath);
            if (found is not null)
            {
                return found;
            }

            int lastSeparator = currentPath.LastIndexOf('/');
            // Example: "A/B/C" tries "A/B/C", then "A/B", then "A"; an empty path ends the loop
            // and null is returned.
            currentPath = lastSeparator >= 0 ? currentPath.Substring(0, lastSeparator) : string.Empty;
        }
        return null;
    }

    private static ConfigNodeVM FindNodeByPath(IEnumerable<ConfigNodeVM> nodes, string path)
    {
        foreach (var node in nodes)
        {
            // Depth-first pre-order search, so the first node in tree order with that path is
            // returned.
            if (node.ConfigNode.Path == path)
            {
                return node;
            }
            var found = FindNodeByPath(node.Nodes, path);
            if (found is not null)
            {
                return found;
            }
        }
        return null;
    }

    private void ApplyPendingUserLevelRefreshIfUnblocked()
    {
        if (_pendingUserLevelRefresh && !IsNodeChangeBlocked)
        {
            _pendingUserLevelRefresh = false;
            RebuildRootNodes();
        }
    }

    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        OnParentStateChanged(oldState, newState);
    }

    internal void OnParentStateChanged(DeviceState oldState, DeviceState newState)
    {
        CheckConnectionState();
    }

    private void CheckConnectionState()
    {
        try
        {
            // IsDirty depends on Controller.IsConnected, so both flags are re-raised on every
            // state change.
            OnPropertyChanged(nameof(IsDirty));
            OnPropertyChanged(nameof(ApplyEnabled));
            // Adding runs on every call; AddRootNode's duplicate check prevents a root from
            // appearing twice.
            AddApplicableRootNodes();
            if (!Controller.IsConnected)
            {
                for (int i = 0 ; i  < RootNodesVM.Count ; i++)
                {
                    if (RootNodesVM[i].IsFromFirmware)
                    {
                        RootNodesVM[i].DisposeSubtree();
                        // Decrementing i after removal makes the loop check the element that
                        // shifted into the freed slot.
                        RootNodesVM.RemoveAt(i--);
                    }
                }
            }
        }
        catch (Exception e)
        {
            e.Dismiss("Unable to add or remove device root nodes");
            // On any failure the whole tree is disposed and emptied rather than left partly
            // updated.
            foreach (var rootVm in RootNodesVM)
            {
                rootVm.DisposeSubtree();
            }
            RootNodesVM.Clear();
        }
    }

    private void AddApplicableRootNodes()
    {
        foreach (var node in (NamedConfigNode[])Enum.GetValues(typeof(NamedConfigNode)))
        {
            if ((_namedConfigNodes & node) != 0)
            {
                // While disconnected, firmware roots are skipped, which matches their removal in
                // CheckConnectionState.
                if (Controller.IsConnected || !node.IsFromFirmware())
                {
                    AddRootNode(node);
                }
            }
        }
    }

    private void AddRootNode(NamedConfigNode node)
    {
        try
        {
            var newRoot = node.RootNode(Controller);
            // A root whose underlying config node object is already shown is not added again.
            if (RootNodesVM.FirstOrDefault(rn => ReferenceEquals(rn.ConfigNode, newRoot)) is null)
            {
                RootNodesVM.Add(new ConfigNodeVM(newRoot));
            }
        }
        catch (Exception e)
        {
            // Failing to build one root does not prevent the remaining roots from being added.
            e.Dismiss("Unable to add root node to LrSettingsViewModel.RootNodesVM");
        }
    }

    [RelayCommand]
    private async Task ApplyChanges()
    {
        bool applicationSettingsFlag = false;
        Dictionary<string,object> dict = [];
        bool success = false;
        if (SelectedNode is not null)
        {
            foreach (var entry in SelectedNode.Entries)
            {
                if (entry.IsChanged)
                {
                    if (entry.IsApplicationEntry)
                    {
                        applicationSettingsFlag = true;
                    }
                    // Changed values are keyed by entry path for a single request.
                    dict[entry.Path] = entry.GetChangedValue();
                }
            }
        }
        // If any changed entry is an application entry, no device request is sent for the whole
        // batch.
        if (!applicationSettingsFlag)
        {
            try
            {
                var response = await Controller.SetConfigAsync(new SetConfigRequest(dict));

                success = response.Success;
            }
            catch (Exception e)
            {
                e.Dismiss("Error applying settings changes");
                success = false;
            }
        }
        // Entry states are refreshed only after a successful request or in the application branch;
        // after a failure, entries stay changed so the user can retry.
        if (success || applicationSettingsFlag)
        {
            if (SelectedNode is not null)
            {
                foreach(var entry in SelectedNode.Entries)
                {
                    entry.UpdateValueState();
                }
            }
        }
        OnPropertyChanged(nameof(ApplyEnabled));
        OnPropertyChanged(nameof(IsDirty));

        // Applying may leave the node clean, which releases a level refresh that was held back
        // during the edit.
        ApplyPendingUserLevelRefreshIfUnblocked();

        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task DiscardChanges()
    {
        if (SelectedNode is not null)
        {
            foreach (var entry in SelectedNode.Entries)
            {
                // Only entries that differ from their stored state are reverted.
                if (entry.ValueState != ConfigEntryVM.EntryState.Unchanged)
                {
                    entry.DiscardChanges();
                }
            }
            // Cleared directly; the HasError notification below recomputes it from the reverted
            // entries.
            DisplayError = "";
            OnPropertyChanged(nameof(HasError));
            OnPropertyChanged(nameof(DisplayError));
            OnPropertyChanged(nameof(IsDirty));
            OnPropertyChanged(nameof(ApplyEnabled));
        }

        ApplyPendingUserLevelRefreshIfUnblocked();

        await Task.CompletedTask;
    }
}
