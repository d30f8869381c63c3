/*
 * Extends the base MCM calibration contract with an evaluation call that takes a session, a
 * mapper, uncompensated drive files, origin matrices and a final compensation, and returns a bool
 * plus three out results.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using System.Collections.Generic;

namespace AlbeNex.LR.Controller.Actions
{
    internal interface IMCMCalibrationActionInternal : IMCMCalibrationActionBase
    {
        bool EvaluateMCM(ISession session, ITMapper tmOriginal, List<ICalDriveFile> UnCompMeasurements, List<AsiTransformationMatrix> origins, ICfgGeneric finalCompensation, out List<ICalibrationControlPt> controlPts, out ICalibrationParameters calibrationParameters, out double confidence);
        /// <summary>
        /// This overload also takes output and original parameter file names as inputs and gives
        /// back an MCMDelta as a fourth out result.
        /// </summary>
        bool EvaluateMCM(ISession session, ITMapper tmOriginal, List<ICalDriveFile> UnCompMeasurements, List<AsiTransformationMatrix> origins, ICfgGeneric finalCompensation, out List<ICalibrationControlPt> controlPts, out ICalibrationParameters calibrationParameters, out double confidence, string outputParameterFile, string originalParameterFile, out MCMDelta outDelta);
    }
}
