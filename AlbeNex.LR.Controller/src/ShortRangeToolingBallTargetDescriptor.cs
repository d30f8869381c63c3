namespace AlbeNex.LR.Controller
{
    using AlbeNex.LR.Controller.DiscoverableTargets;
    using System;
    using System.Drawing;

    /// <summary>
    /// An ITargetDescriptor describing the short range tooling ball target.
    /// </summary>
    internal class ShortRangeToolingBallTargetDescriptor : ITargetDescriptor
    {
        /// <summary>
        /// The default tooling ball diameter
        /// </summary>
        internal const double DEFAULT_TB_DIAMETER = 0.0127;

        /// <summary>
        /// The ITargetDescriptor's collection of SettingDescriptors
        /// </summary>
        private SettingDescriptor[] _settings = new SettingDescriptor[1];

        /// <summary>
        /// Constructs a ShortRangeToolingBallTarget instance.
        /// </summary>
        public ShortRangeToolingBallTargetDescriptor()
        {
            // The key "Diameter" must equal the string that
            // ShortRangeToolingBallTarget.SetSettingValue tests, or Reset throws UnknownProperty.
            _settings[0] = new SettingDescriptor("Diameter", Properties.Resources.Diameter, Properties.Resources.DiameterDescription, "Parameters",
                                                 false, typeof(double), SettingDescriptor.SettingUnitType.Length, DEFAULT_TB_DIAMETER);
        }

        /// <summary>
        /// Gets the IDiscoverableTarget's name.
        /// </summary>
        public string Name
        {
            // This is the fixed discovery key; LocalizedName is only for display.
            get { return "ShortRangeToolingBall"; }
        }

        /// <summary>
        /// Gets the IDiscoverableTarget's localized name.
        /// </summary>
        public string LocalizedName
        {
            get { return Properties.Resources.ShortRangeToolingBallTargetName; }
        }

        /// <summary>
        /// Gets a description of the IDiscoverableTarget's function.
        /// </summary>
        public string Description
        {
            get { return Properties.Resources.ShortRangeToolingBallTargetDescription; }
        }

        /// <summary>
        /// Gets the IDiscoverableTarget's version.
        /// </summary>
        public int[] Version
        {
            // A new array is returned each call, so changes by callers do not persist.
            get { return new int[] { 1, 0, 0, 0 }; }
        }

        /// <summary>
        /// Gets the System.Type for the IDiscoverableTarget.
        /// </summary>
        public Type TargetType
        {
            // Must name the same class that CreateNewTargetInstance builds.
            get { return typeof(ShortRangeToolingBallTarget); }
        }

        /// <summary>
        /// Gets the System.Type for the IDiscoverableTarget's input geometries.
        /// </summary>
        public Type[] InputGeometryType
        {
            get { return new Type[] { typeof(InputGeometryPointGroup) }; }
        }

        /// <summary>
        /// Gets the System.Type for the IDiscoverableTarget's output geometries.
        /// </summary>
        public Type[] OutputGeometryType
        {
            get { return new Type[] { typeof(PointOutputGeometry) }; }
        }

        /// <summary>
        /// Gets the IDiscoverableTarget's available settings.
        /// </summary>
        public SettingDescriptor[] Settings
        {
            // The internal array itself is returned, so callers share and can change it.
            get { return _settings; }
        }

        /// <summary>
        /// Creates a new instance of the ITarget described by this ITargetDescriptor.
        /// </summary>
        /// <returns>
        /// A new ITarget instance.
        /// </returns>
        public ITarget CreateNewTargetInstance()
        {
            return new ShortRangeToolingBallTarget();
        }

        /// <summary>
        /// Gets the TargetIcon
        /// </summary>
        public Icon TargetIcon
        {
            // No icon is supplied; consumers must accept null.
            get { return null; }
        }
    }
}
