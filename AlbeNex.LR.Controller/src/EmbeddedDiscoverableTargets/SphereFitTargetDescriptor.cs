/*
 * Describes the built-in sphere fit target to the discoverable-target framework through
 * ITargetDescriptor: its fixed key and localized name, version, the input and output geometry
 * types it accepts, and the factory that creates SphereFitTarget instances. The constructor fills
 * a fixed six-slot settings table. Each slot pairs a setting key with resource-based display text,
 * a category, a value type taken from its default, a unit type and the default value. Callers read
 * that table through Settings, and the key constants let other code look up the same settings by
 * name.
 */
using System.Drawing;

using AlbeNex.LR.Controller.DiscoverableTargets;
using AlbeNex.LR.Controller.Properties;

namespace AlbeNex.LR.Controller.EmbeddedDiscoverableTargets
{
    //=============================================================================================================
    // This is a utility class that describes the attributes (ie: settings) of the intrinsic sphere fit target.
    //=============================================================================================================
    internal class SphereFitTargetDescriptor : ITargetDescriptor
    {
        //-------------------------------------------------------------------------------------------------------------
        // name and values of Sphere Fit probe settings 
        internal const string RadiusName = "Radius";
        internal const double RadiusDefault = 0.01905;
        internal const string StackingName = "Stacking";
        internal const int StackingDefault = 4;
        internal const string QualityThresholdName = "QualityThreshold";
        internal const double QualityThresholdDefault = 50.0;
        internal const string CircleOutputName = "CircleOutput";
        internal const bool CircleOutputDefault = true;
        internal const string PointOutputName = "PointOutput"; 
        internal const bool PointOutputDefault = false; 
        internal const string VectorOutputName = "VectorOutput";
        internal const bool VectorOutputDefault = false;
        

        //-------------------------------------------------------------------------------------------------------------
        public SphereFitTargetDescriptor()
        {
           // The first three settings append ZeroValueDescription to their description after two
           // spaces, and the three output flags do not. Radius is the only setting tagged with the
           // Length unit type. Calling GetType() on each default fixes the value types in slot
           // order as double, int, double, bool, bool, bool.
           _settings[0] = new SettingDescriptor(RadiusName, Resources.Radius,
               Resources.RadiusSphereFitDescription + "  " + Resources.ZeroValueDescription,
               Resources.SphereFitCategory, false, RadiusDefault.GetType(), SettingDescriptor.SettingUnitType.Length, RadiusDefault);

            _settings[1] = new SettingDescriptor(StackingName, Resources.Stacking,
               Resources.StackingDescription + "  " + Resources.ZeroValueDescription,
               Resources.GeneralCategory, false, StackingDefault.GetType(), SettingDescriptor.SettingUnitType.None, StackingDefault);

            _settings[2] = new SettingDescriptor(QualityThresholdName, Resources.QualityThreshold,
                Resources.QualityThresholdDescription + "  " + Resources.ZeroValueDescription, Resources.FilteringCategory,
                false, QualityThresholdDefault.GetType(), SettingDescriptor.SettingUnitType.None, QualityThresholdDefault);

            _settings[3] = new SettingDescriptor(CircleOutputName, Resources.CircleOutput,
               Resources.CircleOutputDescription, Resources.OutputCategory, false, CircleOutputDefault.GetType(), SettingDescriptor.SettingUnitType.None, CircleOutputDefault);

            _settings[4] = new SettingDescriptor(PointOutputName, Resources.PointOutput,
              Resources.PointOutputDescription, Resources.OutputCategory, false, PointOutputDefault.GetType(), SettingDescriptor.SettingUnitType.None, PointOutputDefault);

            _settings[5] = new SettingDescriptor(VectorOutputName, Resources.VectorOutput,
              Resources.VectorOutputDescription, Resources.OutputCategory, false, VectorOutputDefault.GetType(), SettingDescriptor.SettingUnitType.None, VectorOutputDefault);
        }

        //-------------------------------------------------------------------------------------------------------------
        public string Name
        {
            // Name returns the fixed non-localized key, while LocalizedName and Description come
            // from resources and so vary with the UI culture.
            get { return _targetName; }
        }

        //-------------------------------------------------------------------------------------------------------------
        public string LocalizedName
        {
            get { return Resources.SphereFit;}
        }

        //-------------------------------------------------------------------------------------------------------------
        public string Description
        {
            get { return Resources.SphereFitDescription;}
        }

        //-------------------------------------------------------------------------------------------------------------
        public int[] Version
        {
            // A new array is built on every read, so a caller that edits the returned version
            // array does not affect later reads.
            get { return new[] { 1, 0, 0, 0 }; }
        }

        //-------------------------------------------------------------------------------------------------------------
        public System.Type TargetType
        {
            // TargetType and CreateNewTargetInstance must name the same class so that the reported
            // type matches the created instance.
            get { return typeof(SphereFitTarget); }
        }

        //-------------------------------------------------------------------------------------------------------------
        public System.Type[] InputGeometryType
        {
            get { return new[] { typeof(InputGeometryPoint), typeof(InputGeometryPointGroup) }; }
        }

        //-------------------------------------------------------------------------------------------------------------
        public System.Type[] OutputGeometryType
        {
            // The three output geometry types are listed in the same order as the CircleOutput,
            // PointOutput and VectorOutput settings, and of those settings only CircleOutput
            // defaults to true.
            get { return new[] { typeof(CircleOutputGeometry), typeof(SinglePointOutputGeometry), typeof(SingleVectorOutputGeometry) }; }
        }

        //-------------------------------------------------------------------------------------------------------------
        public SettingDescriptor[] Settings
        {
            get { return _settings; }
        }

        //-------------------------------------------------------------------------------------------------------------
        public ITarget CreateNewTargetInstance()
        {
            return new SphereFitTarget();
        }

        //-------------------------------------------------------------------------------------------------------------
        public Icon TargetIcon
        {
            // Returns null, so consumers must handle a missing icon for this target.
            get { return null; }
        }

        //-------------------------------------------------------------------------------------------------------------
        private string _targetName = "SphereFit";
        /// <summary>
        /// Field initializers run before the constructor body, so the array already exists when the
        /// constructor fills slots 0 to 5. Adding a setting needs a larger size, or the extra
        /// assignment throws IndexOutOfRangeException. Settings returns this same array instance,
        /// so any caller that changes an element changes it for every other caller.
        /// </summary>
        private readonly SettingDescriptor[] _settings = new SettingDescriptor[6];
    }
}
