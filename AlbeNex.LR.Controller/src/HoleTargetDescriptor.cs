using System;
using System.Drawing;
using AlbeNex.LR.Controller.DiscoverableTargets;
using AlbeNex.LR.Controller.Properties;

namespace AlbeNex.LR.Controller.Utilities
{
    /// <summary>
    /// Describes the built-in hole target. The setting names are the keys HoleTarget.SetSettingValue
    /// accepts, and each default has the exact type that setter casts to.
    /// </summary>
    internal class HoleTargetDescriptor : ITargetDescriptor
    {
        private readonly SettingDescriptor[] _settings;

        public HoleTargetDescriptor()
        {
            string hole = Resources.HoleCategory;
            string tolerances = Resources.TolerancesCategory;
            string filter = Resources.AdvancedFilter;
            string shift = Resources.ShiftFit;
            string output = Resources.OutputCategory;
            _settings = new SettingDescriptor[]
            {
                Setting("Diameter", Resources.Diameter, Resources.DiameterDescription, hole, false, SettingDescriptor.SettingUnitType.Length, 0.0254),
                Setting("ClearanceZone", Resources.ClearanceZone, Resources.ClearanceZoneDescription, hole, false, SettingDescriptor.SettingUnitType.Length, 0.005),
                Setting("ScanLines", Resources.ScanLines, Resources.ScanLinesDescription, hole, false, SettingDescriptor.SettingUnitType.None, 9),
                Setting("Stacking", Resources.Stacking, Resources.StackingDescription, hole, false, SettingDescriptor.SettingUnitType.None, 4),
                Setting("PointSpacing", Resources.PointSpacing, Resources.PointSpacingDescription, hole, false, SettingDescriptor.SettingUnitType.Length, 0.0001),
                Setting("ScanQualityThreshold", Resources.QualityThreshold, Resources.QualityThresholdDescription, hole, false, SettingDescriptor.SettingUnitType.None, 30.0),
                Setting("HoleQualityThreshold", Resources.HoleQualityThreshold, Resources.HoleQualityThresholdDescription, hole, false, SettingDescriptor.SettingUnitType.None, 77.0),
                Setting("Chamfer", Resources.Chamfer, Resources.ChamferDescription, hole, false, SettingDescriptor.SettingUnitType.Length, 0.0),
                Setting("Penetration", Resources.Penetration, Resources.PenetrationDescription, hole, false, SettingDescriptor.SettingUnitType.Length, 0.0),
                Setting("SphereIterations", Resources.SphereIterations, Resources.SphereIterationsDescription, tolerances, true, SettingDescriptor.SettingUnitType.None, 100),
                Setting("MinimumPlaneFitPoints", Resources.MinimumPlaneFitPoints, Resources.MinimumPlaneFitPointsDescription, tolerances, true, SettingDescriptor.SettingUnitType.None, 100),
                Setting("AllowedDeviationFromFitPlane", Resources.AllowedDeviationFromPlane, Resources.AllowedDeviationFromPlaneDescription, tolerances, true, SettingDescriptor.SettingUnitType.Length, 0.00025),
                Setting("ConvergenceThreshold", Resources.ConvergenceThreshold, Resources.ConvergenceThresholdDescription, tolerances, true, SettingDescriptor.SettingUnitType.None, 1E-8),
                Setting("NbSigmaCircleFitRejection", Resources.NbSigmaCircleFitRejection, Resources.NbSigmaCircleFitRejectionDescription, filter, true, SettingDescriptor.SettingUnitType.None, 3.0),
                Setting("AngleToNominalRejection", Resources.AngleToNominalRejection, Resources.AngleToNominalRejectionDescription, filter, true, SettingDescriptor.SettingUnitType.Angle, Math.PI / 12),
                Setting("RadiusFactor", Resources.RadiusFactor, Resources.RadiusFactorDescription, filter, true, SettingDescriptor.SettingUnitType.None, 0.5),
                Setting("PointsInThreshold", Resources.PointsInsideThreshold, Resources.PointsInsideThresholdDescription, filter, true, SettingDescriptor.SettingUnitType.None, 10),
                Setting("EnableShiftFilter", Resources.EnableShiftFilter, Resources.EnableShiftFilterDescription, shift, true, SettingDescriptor.SettingUnitType.None, true),
                Setting("ShiftWallThreshold", Resources.ShiftWallThreshold, Resources.ShiftWallThresholdDescription, shift, true, SettingDescriptor.SettingUnitType.Angle, Math.PI / 2),
                Setting("WallWeightFactor", Resources.WallWeightFactor, Resources.WallWeightFactorDescription, shift, true, SettingDescriptor.SettingUnitType.None, 0.1),
                Setting("WallShiftCount", Resources.WallShiftCount, Resources.WallShiftCountrDescription, shift, true, SettingDescriptor.SettingUnitType.None, 10),
                Setting("NonWallWeightFactor", Resources.NonWallWeightFactor, Resources.NonWallWeightFactorDescription, shift, true, SettingDescriptor.SettingUnitType.None, 1.0),
                Setting("NonWallShiftCount", Resources.NonWallShiftCount, Resources.NonWallShiftCountrDescription, shift, true, SettingDescriptor.SettingUnitType.None, 1),
                Setting("Circle", Resources.Circle, Resources.CircleDescription, output, false, SettingDescriptor.SettingUnitType.None, true),
                Setting("CenterPoint", Resources.CenterPoint, Resources.CenterPointDescription, output, false, SettingDescriptor.SettingUnitType.None, false),
                Setting("Vector", Resources.Vector, Resources.VectorDescription, output, false, SettingDescriptor.SettingUnitType.None, false),
            };
        }

        private static SettingDescriptor Setting(string name, string localName, string description, string category,
            bool advanced, SettingDescriptor.SettingUnitType unit, object defaultValue)
        {
            // The declared type is the default's own type, so Reset hands the setter the type it casts to.
            return new SettingDescriptor(name, localName, description, category, advanced, defaultValue.GetType(), unit, defaultValue);
        }

        public string Name
        {
            get { return "Hole"; }
        }

        public string LocalizedName
        {
            get { return Resources.Hole; }
        }

        public string Description
        {
            get { return Resources.HoleDescription; }
        }

        public int[] Version
        {
            get { return new int[] { 1, 0, 0, 0 }; }
        }

        public Type TargetType
        {
            get { return typeof(HoleTarget); }
        }

        public Type[] InputGeometryType
        {
            // The inputs HoleTarget.InputGeometry accepts.
            get { return new Type[] { typeof(InputGeometryPoint), typeof(InputGeometryVector), typeof(InputGeometryCircle) }; }
        }

        public Type[] OutputGeometryType
        {
            // One for each of the Circle, CenterPoint and Vector outputs.
            get { return new Type[] { typeof(CircleOutputGeometry), typeof(SinglePointOutputGeometry), typeof(SingleVectorOutputGeometry) }; }
        }

        public SettingDescriptor[] Settings
        {
            get { return _settings; }
        }

        public ITarget CreateNewTargetInstance()
        {
            return new HoleTarget();
        }

        public Icon TargetIcon
        {
            get { return Resources.HoleIcon; }
        }
    }
}
