/*
 * Describes a matte sphere used as an alignment target and how to measure it with a laser radar by
 * fitting a sphere. Its nominal centre and radius come from the feature, and SetLocation can
 * derive the centre from a beam hit on the surface. MeasureAsync starts a sphere fit on an MV300
 * controller and returns its status code, while MeasureLegacy runs the fit synchronously and fills
 * a MatteSphereTargetResult. Stacking is a field defaulting to 4; the other settings sit in the
 * keyed measurement-settings store.
 */
using System;
using System.Linq;
using AlbeNex.LR.GaugingEngine;
using AlbeNex.LR.Controller;
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using Newtonsoft.Json;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.GaugingEngine
{
    [MeasuresFeaturesOfType(typeof(MatteSphereFeature))]
    [TargetResultType(typeof(MatteSphereTargetResult))]
    [GEAPITarget("MatteSphere")]
    class MatteSphereTarget : LibFelTargetT<MatteSphereFeature>, IAlignmentTarget
    {
        public MatteSphereTarget()
            : this(new MatteSphereFeature())
        {
        }
        public MatteSphereTarget(MatteSphereFeature feature)
            : base(feature)
        {
        }
        public MatteSphereTarget(MatteSphereTarget from)
            : base(from.Feature)
        {
            CopyFrom(from);
        }
        /// <summary>
        /// Checks the frozen state, lets the base copy its state, then copies Stacking, which lives
        /// outside the settings store. The cast throws if other is not a MatteSphereTarget.
        /// </summary>
        protected override void CopyFrom(Target<MatteSphereFeature> other)
        {
            ThrowIfFrozen();

            base.CopyFrom(other);

            var t = (MatteSphereTarget)other;
            Stacking = t.Stacking;
        }
        int _stacking = 4;
        [GEAPIMeasurementSetting("Stacking")]
        public int Stacking
        {
            get { return _stacking; }
            set { ThrowIfFrozen(); _stacking = value; }
        }
        [GEAPIMeasurementSetting("BoxDimensionRatio")]
        public double BoxDimensionRatio
        {
            get { return GetMeasurementSettingsValue<double>("BoxDimensionRatio"); }
            set { SetMeasurementSettingsValue<double>("BoxDimensionRatio", value); }
        }
        [GEAPIMeasurementSetting("NumPointsPerLine")]
        public int NumPointsPerLine
        {
            get { return GetMeasurementSettingsValue<int>("NumPointsPerLine"); }
            set { SetMeasurementSettingsValue<int>("NumPointsPerLine", value); }
        }
        [GEAPIMeasurementSetting("ScanLines")]
        public int ScanLines
        {
            get { return GetMeasurementSettingsValue<int>("ScanLines"); }
            set { SetMeasurementSettingsValue<int>("ScanLines", value); }
        }
        [GEAPIMeasurementSetting("ScanQualityThreshold")]
        public double QualityThreshold
        {
            get { return GetMeasurementSettingsValue<double>("QualityThreshold"); }
            set { SetMeasurementSettingsValue<double>("QualityThreshold", value); }
        }
        [GEAPIMeasurementSetting("IDCMethod")]
        public EnhancedMeasurementMode IDCMethod
        {
            get { return GetMeasurementSettingsValue<EnhancedMeasurementMode>("IDCMethod"); }
            // The mode is stored as its int value and read back as the enum type.
            set { SetMeasurementSettingsValue<int>("IDCMethod", (int)value); }
        }
        [JsonIgnore]
        public Point3D Location
        {
            get
            {
                return Feature.Location;
            }
        }
        public void SetLocation(Point3D loc, SetNominalLocationMethod method)
        {
            ThrowIfFrozen();

            switch (method)
            {
                case SetNominalLocationMethod.ByNominal:
                    Feature.Location = loc;
                    break;
                // A beam hit lies on the near surface of the sphere, so the centre is one radius
                // further along the same azimuth and elevation. For a range of 5000 and a radius
                // of 25, the stored centre is at range 5025.
                case SetNominalLocationMethod.ByCurrentBeamLocation:
                    
                    var locAER = loc.ToAzElRange();
                    locAER = new AzElRange(locAER.Az, locAER.El, locAER.Range + Radius);
                    Feature.Location = locAER.ToPoint3D();
                    break;
                // Any other method value is rejected with an ArgumentException.
                default:
                    throw new ArgumentException("method");
            }
        }


        [JsonIgnore]
        public double Radius
        {
            get { return Feature.Radius; }
        }

        public override int[] MeasureAsync(IClrController controller, ILRLock lck)
        {
            // A null controller is logged and thrown. A controller that is not an MV300 yields the
            // single code -10015 instead of a measurement.
            if (controller == null)
                throw ExceptionHelper.Log(new ArgumentNullException("controller"));

            var mv300Controller = controller as IClrControllerMV300;
            if (mv300Controller == null)
                return new int[] { -10015 };

            // Otherwise, the one returned element is the status of starting the fit at the nominal
            // centre, using the nominal radius, stacking and quality threshold.
            return new int[] { mv300Controller.MeasureSphereFit(Location.ToAzElRange().ToInternalAER(), this.Radius, this.Stacking, QualityThreshold) };        
        }
        public TargetResult MeasureLegacy(AlbeNex.LR.Controller.IClrController controller, ILRLock lck)
        {
            var radius = this.Radius;
            var res = new MatteSphereTargetResult();
            res.Target = this;

            try
            {
                // radius goes in as the nominal value and is passed by ref, so the result records
                // the radius as it stands after the fit. Any exception becomes the result error.
                var ans = controller.SynchronousCallWrapper.MeasureSphereFit(Location.ToAzElRange().ToInternalAER(), ref radius, this.Stacking, QualityThreshold, lockLR: lck);
                res.Location = new Point3D(ans.ToAsiPoint3D());
                res.Radius = radius;
                res.Quality = ans.Quality;
                res.SetSuccess();
            }
            catch (Exception ex)
            {
                res.SetError(ex.Message);
            }

            return res;
        }
    }
}
