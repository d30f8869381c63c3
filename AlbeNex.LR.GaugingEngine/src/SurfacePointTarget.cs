/*
 * Measures a single surface point at the feature's nominal location, with its settings held in the
 * inherited LibFel settings dictionary. MeasureLegacy turns the location into an internal
 * azimuth/elevation/range position, drives the beam there, and measures the surface. The measured
 * point and quality are stored in a result. Errors are caught and recorded on the result instead
 * of propagating.
 */
using System;
using System.Linq;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.API;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
    class SurfacePointTarget : LibFelTargetT<SurfacePointFeature> 
    {
        public SurfacePointTarget() : base(new SurfacePointFeature()) { }
        public SurfacePointTarget(SurfacePointFeature feature) : base(feature) { }
        /// <summary>
        /// The base constructor seeds the settings through InitFromLibFel, and CopyFrom then
        /// replaces them with the source's settings.
        /// </summary>
        public SurfacePointTarget(SurfacePointTarget from) : base(from.Feature)
        {
            CopyFrom(from);
        }

        public TargetResult MeasureLegacy(IClrController controller, ILRLock lck)
        {
            SurfacePointTargetResult result = new SurfacePointTargetResult(null);
            result.Target = this;

            try
            {
                var aer2 = this.Location.ToAzElRange().ToInternalAER();
                // The beam is pointed at the nominal location, then the surface there is measured.
                controller.SynchronousCallWrapper.SetPosition(aer2, null, lck);
                var r = controller.SynchronousCallWrapper.MeasureSurface(null, lck);
                result.Location = new Point3D(r.ToAsiPoint3D());
                result.Quality = r.Quality;

                result.SetSuccess();
            }
            catch (Exception e)
            {
                result.SetError(e.Message, true, true);
            }

            return result;
        }

        public override int[] MeasureAsync(AlbeNex.LR.Controller.IClrController controller, AlbeNex.LR.Comm.ILRLock lck)
        {
            throw new NotImplementedException().Log();
        }

        /// <summary>
        /// Read-only and excluded from Newtonsoft.Json serialization. Changes go through
        /// SetLocation, which checks the frozen state.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Point3D Location { get { return this.Feature.Location; } }

        /// <summary>
        /// Only the location is written here; the method argument is not read.
        /// </summary>
        public void SetLocation(Point3D loc, SetNominalLocationMethod method)
        {
            ThrowIfFrozen();
            this.Feature.Location = loc;
        }
    }
}
