using System;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Used internally to map API target <see cref="Type"/> to it's respective GE API Name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    internal class GEAPITargetAttribute : GEAPINameAttribute
    {
        /// <summary>
        /// The name is stored by the base attribute; one per class, and derived target classes
        /// inherit it.
        /// </summary>
        public GEAPITargetAttribute(string apiName) : base(apiName)
        {
        }
    }

    /// <summary>
    /// Used internally to map API measurement setting <see cref="Type"/> to it's respective GE API Name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    internal class GEAPIMeasurementSettingAttribute : GEAPINameAttribute
    {
        /// <summary>
        /// Only one name may be applied per class, and subclasses inherit it unless they declare
        /// their own.
        /// </summary>
        public GEAPIMeasurementSettingAttribute(string apiName) : base(apiName)
        {
        }
    }

    /// <summary>
    /// Used internally to map API geometry <see cref="Type"/> to it's respective GE API Name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    internal class GEAPIInputGeometryAttribute : GEAPINameAttribute
    {
        /// <summary>
        /// Marks geometry passed into the engine; kept separate from the output attribute so one
        /// type can carry both names.
        /// </summary>
        public GEAPIInputGeometryAttribute(string apiName) : base(apiName)
        {
        }
    }

    /// <summary>
    /// Used internally to map API geometry <see cref="Type"/> to it's respective GE API Name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    internal class GEAPIOutputGeometryAttribute : GEAPINameAttribute
    {
        /// <summary>
        /// Marks geometry returned from the engine; lookups by this attribute do not see input
        /// names.
        /// </summary>
        public GEAPIOutputGeometryAttribute(string apiName) : base(apiName)
        {
        }
    }
}
