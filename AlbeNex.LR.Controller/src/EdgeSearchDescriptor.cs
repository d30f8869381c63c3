using System;
using System.ComponentModel;
using System.Drawing;
using AlbeNex.LR.Controller.DiscoverableTargets;

namespace AlbeNex.LR.Controller
{
    /// <summary>
    /// Descriptor of projected EdgeSearch implementation.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", 
         Justification = "Limits are not required but a suppression justification is validated.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1063:ImplementIDisposableCorrectly", 
        Justification="Limits are not required but a suppression justification is validated.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1063:ImplementIDisposableCorrectly", 
        Justification="[FncUser] Limits are not required but a suppression justification is validated.")]
    internal class EdgeSearchDescriptor : ITargetDescriptor
    {
        /// <summary>
        /// Lengths are in metres: 0.00025 m is 0.25 mm.
        /// </summary>
        internal const double DEFAULT_TOLERANCE = 0.00025; //0.25mm
        /// <summary>
        /// 0.005 m is 5 mm, and it is stored as the ClearanceZone setting, which is how far the
        /// scan runs to find the edge.
        /// </summary>
        internal const double DEFAULT_CLEARANCEZONE = 0.005; //5mm
        /// <summary>
        /// Stacking and MaxIterations are plain counts, which is why their settings use
        /// SettingUnitType.None and typeof(int).
        /// </summary>
        internal const int DEFAULT_STACKING = 4;
        internal const int DEFAULT_MAXITERATIONS = 2;

        /// <summary>
        /// Four slots, one for each setting assigned in the constructor; the indices 0 to 3 have to
        /// stay in step with this size.
        /// </summary>
        private SettingDescriptor[] _settings = new SettingDescriptor[4];


        public EdgeSearchDescriptor()
        {
            // Application required to replace the "default argumens" defined in this class with relevant values from the default settings ini file
	        _settings[0] = new SettingDescriptor("Tolerance", "Tolerance",
	            "tolerance required for the measured edge", "EdgeSearch", false, typeof (double),
	            SettingDescriptor.SettingUnitType.Length, DEFAULT_TOLERANCE);
	        // The internal key is "ClearanceZone" while the description speaks of scan distance;
	        // lookups have to use the key string exactly as written.
	        _settings[1] = new SettingDescriptor("ClearanceZone", "ClearanceZone",
	            "How far to scan to locate the edge", "EdgeSearch", false, typeof (double),
	            SettingDescriptor.SettingUnitType.Length, DEFAULT_CLEARANCEZONE);
	        // The default is passed as an int to match typeof(int); passing a double here would
	        // not match the declared setting type.
	        _settings[2] = new SettingDescriptor("Stacking", "Stacking",
	            "Stacking value for edge measurement", "EdgeSearch", false, typeof (int),
	            SettingDescriptor.SettingUnitType.None, DEFAULT_STACKING);
	        // The default of 2 sets the upper bound on search attempts when no other value
	        // replaces it.
	        _settings[3] = new SettingDescriptor("MaxIterations", "MaxIterations",
	            "maximum iterations in which to find the edge", "EdgeSearch", false, typeof (int),
	            SettingDescriptor.SettingUnitType.None, DEFAULT_MAXITERATIONS);
        }

        #region ITargetDescriptor Members

        /// <summary>
        /// Gets the name of the target.
        /// </summary>
        /// <value>
        /// The name of the target.
        /// </value>
        public string Name
        {
            // This stable identifier is separate from the localized display name, so changing it
            // affects lookups by name.
            get { return "EdgeSearch"; }
        }

	    /// <summary>
	    /// Gets the localized name.
	    /// </summary>
	    /// <value>
	    /// The localized name.
	    /// </value>
	    public string LocalizedName
	    {
	        get { return Properties.Resources.EdgeSearchTargetName; }
	    }

        /// <summary>
        /// Gets the description of the target.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get { return Properties.Resources.EdgeSearchTargetDescription; }
        }

        /// <summary>
        /// Gets the version of the target.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public Int32[] Version
        {
            get { return new Int32[] { 1, 0, 0, 0 }; }
        }

        /// <summary>
        /// Gets the type of the target.
        /// </summary>
        /// <value>
        /// The type of the target.
        /// </value>
        public Type TargetType
        {
            get { return typeof(EdgeSearchTarget); }
        }

        /// <summary>
        /// Gets the type of the input geometry.
        /// </summary>
        /// <value>
        /// The type of the input geometry.
        /// </value>
        public Type[] InputGeometryType
        {
            get 
            {
                // Unlike the tooling ball, this target takes a vector group as input rather than a
                // point group.
                return new Type[] { typeof(InputGeometryVectorGroup) };
            }
        }

        /// <summary>
        /// Gets the type of the output geometry.
        /// </summary>
        /// <value>
        /// The type of the output geometry.
        /// </value>
        public Type[] OutputGeometryType
        {
            get { return new Type[] { typeof(PointOutputGeometry) }; }
        }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <value>
        /// The settings.
        /// </value>
        public SettingDescriptor[] Settings 
        { 
            get { return _settings; } 
        }

        /// <summary>
        /// Creates a new target instance.
        /// </summary>
        public ITarget CreateNewTargetInstance()
        {
            return new EdgeSearchTarget();
        }

        /// <summary>
        /// Gets the target icon.
        /// </summary>
        /// <value>
        /// The target icon.
        /// </value>
        public Icon TargetIcon
        {
            // No icon is provided, so callers get null and must handle it.
            get { return null; }
        }

        #endregion
    }
}
