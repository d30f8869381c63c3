/*
 * Base for settings views, whose properties map to config entries described by
 * ConfigEntryDescriptorAttribute. Property getters and setters call HelperGet and HelperSet, which
 * use the caller's property name to find the attribute by reflection and then read or write the
 * entry at its path.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.Common11.Settings
{
    internal abstract class SettingsViewBase
    {
        protected SettingsViewBase(IConfigRoot root)
        {
            Root = root;
        }

        public IConfigRoot Root { get; }

        /// <summary>
        /// Single throws if no property, or more than one, has the caller's name, and First throws
        /// if the property has no attribute; T must equal the declared EntryType exactly, so
        /// reading an int entry as double throws.
        /// </summary>
        protected T HelperGet<T>([CallerMemberName]string? propertyName = null)
        {
            ConfigEntryDescriptorAttribute attr = (ConfigEntryDescriptorAttribute)GetType().GetProperties().Single(x => x.Name == propertyName).GetCustomAttributes(typeof(ConfigEntryDescriptorAttribute)).First();
            if (attr is null)
                throw ExceptionHelper.Log(new ArgumentException("HelperGet called on property not decorated with ConfigEntryDescriptorAttribute - programmer fail."));
            if (typeof(T) != attr.EntryType)
                throw ExceptionHelper.Log(new ArgumentException($"Attempting to get entry {propertyName} as a {typeof(T).Name} but is a {attr.EntryType.Name}"));

            if (Root.TryGetDescendantEntry(attr.Path, out var entry))
            {
                return entry.GetValue<T>();
            }
            // A missing entry is logged as a warning, and the declared default is converted to
            // EntryType and returned without creating the entry.
            LogManager.GetLogger().Warn($"Config entry {attr.Path} was missing. Using default value {attr.DefaultValue}.");
            return (T)Convert.ChangeType(attr.DefaultValue, attr.EntryType);
        }

        /// <summary>
        /// Unlike HelperGet, no check compares T with EntryType.
        /// </summary>
        protected void HelperSet<T>(T value, [CallerMemberName]string? propertyName = null)
        {
            ConfigEntryDescriptorAttribute attr = (ConfigEntryDescriptorAttribute)GetType().GetProperties().Single(x => x.Name == propertyName).GetCustomAttributes(typeof(ConfigEntryDescriptorAttribute)).First();
            if (attr is null)
                throw ExceptionHelper.Log(new ArgumentException("HelperGet called on property not decorated with ConfigEntryDescriptorAttribute - programmer fail."));

            if (Root.TryGetDescendantEntry(attr.Path, out var entry))
            {
                entry.SetValue(value);
                // The change event is raised only when Root is the concrete ConfigRoot; other
                // IConfigRoot implementations get just SetValue.
                if (Root is ConfigRoot root)
                    root.RaiseEntryChanged(entry.Path);
                return;
            }
            // A missing entry throws instead of being created.
            throw ExceptionHelper.Log(new Exception($"Config entry {attr.Path} was missing. Cannot set value."));
        }
    }
}
