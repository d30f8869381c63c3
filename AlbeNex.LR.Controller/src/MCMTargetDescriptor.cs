namespace AlbeNex.LR.Controller
{
    using AlbeNex.LR.Controller.DiscoverableTargets;
    using System;
    using System.Drawing;

    /// <summary>
    /// An ITargetDescriptor describing the MCM target.
    /// </summary>
    internal class MCMTargetDescriptor : ITargetDescriptor
    {
        #region Diameter Setting Information
        /// <summary>
        /// The diameter setting property name.
        /// </summary>
        internal const string DiameterName = "Diameter";

        /// <summary>
        /// The diameter setting default value.
        /// </summary>
        internal const double DiameterDefault = 0.0127;
        #endregion

        #region Number Of Targets Setting Information
        /// <summary>
        /// The number of targets setting property name.
        /// </summary>
        internal const string NumberOfTargetsName = "NumberOfTargets";

        /// <summary>
        /// The number of targets setting default value.
        /// </summary>
        internal const int NumberOfTargetsDefault = 0;
        #endregion

        #region MCM Name Setting Information
        /// <summary>
        /// The MCM name setting property name.
        /// </summary>
        internal const string McmName = "McmName";

        /// <summary>
        /// The MCM name setting default value.
        /// </summary>
        internal const string McmNameDefault = "Mcm";
        #endregion

        #region Robot Frame Setting information

        /// <summary>
        /// The Robot Frame setting property name.
        /// </summary>
        internal const string RobotFrameName = "RobotFrame";

        /// <summary>
        /// The RobotFrame setting default value.
        /// </summary>
        internal const double[] RobotFrameDefault = null;
        #endregion

        #region Measurement Target Type setting information
        /// <summary>
        /// The Measurement Target Type setting property name.
        /// </summary>
        internal const string MeasurementTargetTypeName = "MeasurementTargetType";
        /// <summary>
        /// The MCM Measurement Target Type default
        /// </summary>
        internal const Core.McmTargetType MeasurementTargetTypeDefault = Core.McmTargetType.Spot;
        #endregion

        #region Matte Stacking setting information
        /// <summary>
        /// The Soft Target Stacking setting property name.
        /// </summary>
        internal const string MatteStackingName = "MatteStacking";

        /// <summary>
        /// The Soft Target Stacking setting default value.
        /// </summary>
        internal const int MatteStackingDefault = 4;
        #endregion

        #region Matte Quality soft target stacking threshold setting information
        /// <summary>
        /// The Soft target Quality Threshold setting property name.
        /// </summary>
        internal const string MatteQualityThresholdName = "MatteQualityThreshold";

        /// <summary>
        /// The Soft target Quality threshold setting default value.
        /// </summary>
        internal const double MatteQualityThresholdDefault = 50;
        #endregion

        /// <summary>
        /// This target's name.
        /// </summary>
        private string _targetName = "MCM";

        /// <summary>
        /// The ITargetDescriptor's collection of SettingDescriptors
        /// </summary>
        private SettingDescriptor[] _settings = new SettingDescriptor[7];

        /// <summary>
        /// Constructs an MCMTarget instance.
        /// </summary>
        public MCMTargetDescriptor()
        {
            // Slot order matches the index used here; callers that read Settings by position rely
            // on it. The array was sized to seven, so adding a setting means growing that size
            // too, or this constructor throws IndexOutOfRangeException.
            _settings[0] =  new SettingDescriptor(DiameterName, Properties.Resources.Diameter, Properties.Resources.DiameterDescription, Properties.Resources.ParametersCategory,
                                                                false, DiameterDefault.GetType(), SettingDescriptor.SettingUnitType.Length, DiameterDefault);
            // The default of zero targets means no count is assumed until one is set.
            _settings[1] =  new SettingDescriptor(NumberOfTargetsName, Properties.Resources.NumberOfTargets, Properties.Resources.NumberOfTargetsDescription, Properties.Resources.ParametersCategory, 
                                                                       false, NumberOfTargetsDefault.GetType(), SettingDescriptor.SettingUnitType.None, NumberOfTargetsDefault);
            // McmName is both the property key and the resource member name, so renaming the
            // constant changes the key callers must pass.
            _settings[2] =  new SettingDescriptor(McmName, Properties.Resources.McmName, Properties.Resources.McmNameDescription, Properties.Resources.ParametersCategory, 
                                                                       false, McmNameDefault.GetType(), SettingDescriptor.SettingUnitType.None, McmNameDefault);
            // The type is given as typeof(double[]) explicitly, because the null default has no
            // runtime type to take GetType from.
            _settings[3] =  new SettingDescriptor(RobotFrameName, Properties.Resources.RobotFrame, Properties.Resources.RobotFrameDescription, Properties.Resources.ParametersCategory, 
                                                                       false, typeof(double[]), SettingDescriptor.SettingUnitType.None, RobotFrameDefault);
            // The enum default is stored as an int and the setting type is typeof(int), so values
            // round-trip as integers rather than as Core.McmTargetType.
            _settings[4] = new SettingDescriptor(MeasurementTargetTypeName, Properties.Resources.MeasurementTargetType, Properties.Resources.MeasurementTargetTypeDescription, 
                                                                       Properties.Resources.ParametersCategory, false, typeof(int), SettingDescriptor.SettingUnitType.None, (int)MeasurementTargetTypeDefault);
            _settings[5] = new SettingDescriptor(MatteStackingName, Properties.Resources.MatteStacking, Properties.Resources.MatteStackingDescription, Properties.Resources.ParametersCategory, 
                                                                       false, MatteStackingDefault.GetType(), SettingDescriptor.SettingUnitType.None, MatteStackingDefault);
            // The threshold is typed from the double default, so a caller must pass a double such
            // as 50.0, not the int 50.
            _settings[6] = new SettingDescriptor(MatteQualityThresholdName, Properties.Resources.MatteQualityThreshold, Properties.Resources.MatteQualityThresholdDescription, 
                                                                       Properties.Resources.ParametersCategory, false, MatteQualityThresholdDefault.GetType(), SettingDescriptor.SettingUnitType.None, MatteQualityThresholdDefault);
        }

        #region TargetDescriptor implementation
        /// <summary>
        /// Gets the IDiscoverableTarget's name.
        /// </summary>
        public string Name
        {
            // Name is the fixed key "MCM", while LocalizedName may vary by culture; lookups should
            // use Name.
            get { return _targetName; }
        }

        /// <summary>
        /// Gets the IDiscoverableTarget's localized name.
        /// </summary>
        public string LocalizedName
        {
            get { return Properties.Resources.MCMTargetName; }
        }

        /// <summary>
        /// Gets a description of the IDiscoverableTarget's function.
        /// </summary>
        public string Description
        {
            get { return Properties.Resources.MCMTargetDescription; }
        }

        /// <summary>
        /// Gets the IDiscoverableTarget's version.
        /// </summary>
        public int[] Version
        {
            // A new array is returned on each call, so a caller that changes it does not affect
            // later reads.
            get { return new int[] { 1, 0, 0, 0 }; }
        }

        /// <summary>
        /// Gets the System.Type for the IDiscoverableTarget.
        /// </summary>
        public Type TargetType
        {
            // TargetType and CreateNewTargetInstance must name the same class, or discovery and
            // creation disagree.
            get { return typeof(MCMTarget); }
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
            // The internal array itself is returned, so callers can replace entries in the shared
            // descriptor.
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
            return new MCMTarget();
        }

        /// <summary>
        /// Gets the TargetIcon
        /// </summary>
        public Icon TargetIcon
        {
            // No icon is supplied; consumers must accept null.
            get { return null; }
        }
        #endregion TargetDescriptor implementation
    }
}
