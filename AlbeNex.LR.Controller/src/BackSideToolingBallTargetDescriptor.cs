using AlbeNex.LR.Controller.DiscoverableTargets;
using System;
using System.Drawing;

namespace AlbeNex.LR.Controller
{
    /// <summary>
    /// Describes a target built from a point group that outputs one point; the only setting is the
    /// ball diameter, stored in metres.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly",
         Justification = "[FncUser] Limits are not required but a suppression justification is validated.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1063:ImplementIDisposableCorrectly",
        Justification = "Limits are not required but a suppression justification is validated.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1063:ImplementIDisposableCorrectly",
        Justification = "[FncUser] Limits are not required but a suppression justification is validated.")]
    internal class BackSideToolingBallTargetDescriptor : ITargetDescriptor
    {
        /// <summary>
        /// The value is in metres: 12.7E-3 m is 12.7 mm, so the diameter is 6.35 mm radius. Keep
        /// the unit metres, since the setting is declared as a Length.
        /// </summary>
        internal const double DEFAULT_TB_DIAMETER = 12.7E-3; // 12.7 mm

        /// <summary>
        /// The array is sized for exactly one setting; adding a setting means growing this size as
        /// well as filling the new slot in the constructor.
        /// </summary>
        private SettingDescriptor[] _settings = new SettingDescriptor[1];


        /// <summary>
        /// The constructor fills every slot of _settings, so Settings never returns a null entry as
        /// long as the array size and the assignments match.
        /// </summary>
        public BackSideToolingBallTargetDescriptor()
        {
            // Application required to replace the "default argumens" defined in this class with relevant values from the default settings ini file
            _settings[0] = new SettingDescriptor("Diameter", Properties.Resources.Diameter, Properties.Resources.DiameterDescription,
                "Parameters", false, typeof(double), SettingDescriptor.SettingUnitType.Length, DEFAULT_TB_DIAMETER);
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
            // This fixed key identifies the target, unlike LocalizedName which changes with
            // culture, so renaming it affects anything that looks the target up by name.
            get { return "BackSideToolingBall"; }
        }

        /// <summary>
        /// Gets the localized name.
        /// </summary>
        /// <value>
        /// The localized name.
        /// </value>
        public string LocalizedName
        {
            get { return Properties.Resources.BackSideToolingBallTargetName; }
        }

        /// <summary>
        /// Gets the description of the target.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get { return Properties.Resources.BackSideToolingBallTargetDescription; }
        }

        /// <summary>
        /// Gets the version of the target.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public int[] Version
        {
            // A new array is returned on each call, so callers can change their copy without
            // changing the reported version.
            get { return new int[] { 1, 0, 0, 0 }; }
        }

        /// <summary>
        /// Gets the type of the target.
        /// </summary>
        /// <value>
        /// The type of the target.
        /// </value>
        public Type TargetType
        {
            get { return typeof(BackSideToolingBallTarget); }
        }

        /// <summary>
        /// Gets the type of the input geometry.
        /// </summary>
        /// <value>
        /// The type of the input geometry.
        /// </value>
        public Type[] InputGeometryType
        {
            // Only a point group is accepted as input; the array form lets a descriptor list
            // several input kinds.
            get { return new Type[] { typeof(InputGeometryPointGroup) }; }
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
            return new BackSideToolingBallTarget();
        }

        /// <summary>
        /// Gets the target icon.
        /// </summary>
        /// <value>
        /// The target icon.
        /// </value>
        public Icon TargetIcon
        {
            // No icon is supplied; consumers of TargetIcon have to handle null.
            get { return null; }
        }

        #endregion
    }
}
