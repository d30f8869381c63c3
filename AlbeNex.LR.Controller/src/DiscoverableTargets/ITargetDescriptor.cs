using System;
using System.Drawing;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
    /// <summary>
    /// Interface used to describe a ITarget object.  There is no limit besides RAM on the number of concurrently-alive ITarget implementaitons allowed to exist in the system at once, for the same target type implementation, say.
    /// </summary>
    internal interface ITargetDescriptor
    {
        /// <summary>
        /// Returns the nonlocalized (English-only) target name.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }
        /// <summary>
        /// Returns the localized (that is, non-English) name for the target.
        /// </summary>
        /// <value>The name of the localized.</value>
        string LocalizedName { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; }

        /// <summary>
        /// Return the version of the target or null if none was specified in the Attribute associated with the target.
        /// </summary>
        int[] Version { get; }

        /// <summary>
        /// Gets the type of the target.
        /// </summary>
        /// <value>The type of the target.</value>
        Type TargetType { get; }

        /// <summary>
        /// Gets the type of the input geometry.
        /// </summary>
        /// <value>The type of the input geometry.</value>
        Type[] InputGeometryType { get; }

        /// <summary>
        /// Gets the type of the output geometry.
        /// </summary>
        /// <value>The type of the output geometry.</value>
        Type[] OutputGeometryType { get; }

        /// <summary>
        /// Settings that are either required by the factory or exposed as options for the control to use or both.
        /// </summary>
        /// <value>The settings.</value>
        SettingDescriptor[] Settings { get; }

        /// <summary>
        /// Creates the new target instance.
        /// </summary>
        /// <returns>ITarget.</returns>
        ITarget CreateNewTargetInstance();

        /// <summary>
        /// Gets the icon for this target descriptor.  Returns null if there is no icon, which clients should handle as a fallback default of substituting an unknown icon.
        /// </summary>
        /// <value>The target icon.</value>
        Icon TargetIcon { get; }
    }
}
