/*
 * A config node that adds entry-change events and merging from another root.
 */
using System;

namespace AlbeNex.LR.Common11.Settings.Config;
internal interface IConfigRoot : IConfigNode
{
    event EventHandler<ConfigEntryChangedEventArgs> ConfigEntryChanged;

    bool Merge(ConfigNode existingRoot);
}
