/*
 * Describes a shiny sphere alignment target measured by a laser radar through a tooling-ball
 * measurement. Its location and radius are read from the feature. SetLocation either takes a
 * nominal point or moves a beam hit one radius further along the beam to reach the centre.
 * MeasureLegacy points the instrument at the nominal location, measures with the feature radius,
 * and returns location and quality in a ShinySphereTargetResult.
 */
using System;
using System.Linq;
using AlbeNex.LR.GaugingEngine;
using AlbeNex.LR.Controller;
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using Newtonsoft.Json;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.GaugingEngine
{
    [MeasuresFeaturesOfType(typeof(ShinySphereFeature))]
    [TargetResultType(typeof(ShinySphereTargetResult))]
    class ShinySphereTarget : LibFelTargetT<ShinySphereFeature>, IAlignmentTarget
    {        
        public ShinySphereTarget()
            : base(new ShinySphereFeature())
        {
        }
        public ShinySphereTarget(ShinySphereFeature feature)
            : base(feature)
        {
        }
        /// <summary>
        /// Starts from the source's feature, then CopyFrom brings over the rest of the source's
        /// state.
        /// </summary>
        public ShinySphereTarget(ShinySphereTarget from)
            : base(from.Feature)
        {
            CopyFrom(from);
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
                // The hit is on the near surface, so the centre lies one radius further out. A
                // range of 2000 with radius 12.7 stores the centre at range 2012.7.
                case SetNominalLocationMethod.ByCurrentBeamLocation:
                    var locAER = loc.ToAzElRange();
                    locAER = new AzElRange(locAER.Az, locAER.El, locAER.Range + Radius);
                    Feature.Location = locAER.ToPoint3D();
                    break;
                default:
                    throw new ArgumentException("method");
            }
        }


        [JsonIgnore]
        public double Radius
        {
            get { return Feature.Radius; }
        }

        public TargetResult MeasureLegacy(AlbeNex.LR.Controller.IClrController controller, ILRLock lck)
        {
            ShinySphereTargetResult res = new ShinySphereTargetResult();
            res.Target.Assign(this);

            try
            {
                // The beam is positioned at the nominal centre first, so the tooling-ball
                // measurement starts from there. Only the measurement call is given the lock.
                controller.SynchronousCallWrapper.SetPosition(Location.ToAzElRange().ToInternalAER());

                var answer = controller.SynchronousCallWrapper.MeasureToolingBall(Radius, lockLR: lck);
                res.Location = new Point3D(answer.ToAsiPoint3D());
                res.Quality = answer.Quality;
                res.SetSuccess();
            }
            catch (Exception ex)
            {
                // Any exception, from positioning or from measuring, becomes the result error
                // instead of propagating.
                res.SetError(ex.Message);
            }

            return res;
        }
        public override int[] MeasureAsync(AlbeNex.LR.Controller.IClrController controller, ILRLock lck)
        {
            throw ExceptionHelper.Log(new NotImplementedException());
        }
    }
}
