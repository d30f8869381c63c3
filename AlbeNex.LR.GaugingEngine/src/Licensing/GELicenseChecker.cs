using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.API;
using AlbeNex.LR.Controller6;

namespace AlbeNex.LR.GaugingEngine.Licensing
{
    /// <summary>
    /// Provides GaugingEngines access to licensing status.
    /// </summary>
    internal class GELicenseChecker
    {
        /// <summary>
        /// Constructs a instance of the GE license checker with the given <see cref="LRController"/>
        /// </summary>
        /// <param name="controller">The <see cref="LRController"/> to be used for licnesing queries.</param>
        public GELicenseChecker(LRController controller)
        {
            // A null controller, or one whose IController is not a ClrController, leaves
            // Controller null.
            this.Controller = ((controller == null) ? (ClrController)null : ((object)controller.IController) as ClrController);
        }

        /// <summary>
        /// Constructs a instance of the GE license checker with the given <see cref="ClrController"/>
        /// </summary>
        /// <param name="controller">The <see cref="ClrController"/> to be used for licnesing queries.</param>
        public GELicenseChecker(ClrController controller)
        {
            this.Controller = controller;
        }

        public GELicenseCheckStatus Check()
        {
            return GELicenseCheckerCache.Check(this.Controller);
        }

        public ClrController Controller { get; private set;}

        /// <summary>
        /// Checks if current controller is licensed to GE scanning functionality.
        /// </summary>
        /// <returns>is GE scan licensed</returns>
        public bool CheckForGEScan()
        {
            GELicenseCheckStatus licensekey = GELicenseCheckerCache.Check(this.Controller);
            return (licensekey == GELicenseCheckStatus.GEScanLicensed || licensekey == GELicenseCheckStatus.GEScanAndFeatureLicensed);
        }

        /// <summary>
        /// Checks if current controller is licensed to GE feature functionality.
        /// </summary>
        /// <returns>is GE feature licensed</returns>
        public bool CheckForGEFeature()
        {
            return GELicenseCheckerCache.Check(this.Controller) == GELicenseCheckStatus.GEScanAndFeatureLicensed;
        }

        /// <summary>
        /// Determines if the supplied measurement plan can be executed by the current controller based on its GE license state.
        /// </summary>
        /// <param name="mp"> The measurement plan to be checked.</param>
        /// <param name="lic"> The license status to be used, if 'null' it will be determined.</param>
        public bool CanExecute(MeasurementPlan mp, GELicenseCheckStatus ? lic = null)
        {
            if(lic == null)
                lic = this.Check();
            // A plan with no poses is executable; the license status is resolved once and shared
            // by all checks.
            return !mp.Poses.Any(p => !this.CanExecute(p, lic));
        }

        /// <summary>
        /// Determines if the supplied pose can be executed by the current controller based on its GE license state.
        /// </summary>
        /// <param name="pose"> The pose to be checked.</param>
        /// <param name="lic"> The license status to be used, if 'null' it will be determined.</param>
        public bool CanExecute(Pose pose, GELicenseCheckStatus? lic = null)
        {
            if (lic == null)
                lic = this.Check();
            // Both alignment and measurement targets must pass.
            return this.CanExecute(pose.AlignmentTargets.Cast<ITarget>(), lic) && this.CanExecute(pose.MeasurementTargets.Cast<ITarget>(), lic);
        }

        /// <summary>
        /// Determines if all of the supplied targets can be executed by the current controller based on its GE license state.
        /// </summary>
        /// <param name="targets"> The targets to be checked.</param>
        /// <param name="lic"> The license status to be used, if 'null' it will be determined.</param>
        public bool CanExecute(IEnumerable<ITarget> targets, GELicenseCheckStatus? lic = null)
        {
            if (lic == null)
                lic = this.Check();
            // An empty target list is always executable.
            return !targets.Any(t => !this.CanExecute(t, lic));
        }

        /// <summary>
        /// Target types that remain usable with only the scan license.
        /// </summary>
        private static HashSet<Type> s_nonLicensedTargetTypes = new HashSet<Type>() { typeof(MatteSphereTarget), typeof(ScanPathTarget) };
        /// <summary>
        /// Determines if the supplied target can be executed by the current controller based on its GE license state.
        /// </summary>
        /// <param name="target"> The target to be checked.</param>
        /// <param name="lic"> The license status to be used, if 'null' it will be determined.</param>
        public bool CanExecute(ITarget target, GELicenseCheckStatus? lic = null)
        {
            if (lic == null)
                lic = this.Check();
            switch(lic.Value)
            {
                case GELicenseCheckStatus.GEScanLicensed: //GE Scan is licensed
                    // With only the scan license, a target is allowed only if its exact runtime
                    // type is listed; subclasses do not match.
                    return s_nonLicensedTargetTypes.Contains(target.GetType());
                case GELicenseCheckStatus.GEScanAndFeatureLicensed: //GE Scan and Feature are licensed
                    return true;
                default: // GE not licensed.
                    return false;
            }
        }
    }
}
