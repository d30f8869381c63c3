/*
 * Base for settings holders: keeps the current config root and re-raises its ConfigEntryChanged
 * events as its own, so listeners subscribe once and keep receiving events after a root swap.
 */
using System;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
    internal abstract class SettingsBase
    {
        public IConfigRoot Root { get; protected set; }

        protected SettingsBase(IConfigRoot root)
        {
            Root = root;
            Root.ConfigEntryChanged += Root_ConfigEntryChanged;
        }

        public event EventHandler<ConfigEntryChangedEventArgs>? ConfigEntryChanged;

        /// <summary>
        /// Unsubscribes before replacing Root so the old root stops forwarding, then calls OnReset
        /// last, once Root already refers to the new root.
        /// </summary>
        public void Reset(IConfigRoot root)
        {
            Root.ConfigEntryChanged -= Root_ConfigEntryChanged;

            Root = root;
            Root.ConfigEntryChanged += Root_ConfigEntryChanged;

            OnReset();
        }

        protected virtual void OnReset()
        {
        }

        protected void Root_ConfigEntryChanged(object? sender, ConfigEntryChangedEventArgs args)
        {
            // The original sender is passed on unchanged, so handlers see the root rather than
            // this holder.
            ConfigEntryChanged?.Invoke(sender, args);
        }
    }
}
