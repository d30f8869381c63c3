using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// The AzControlParameters, ElControlParameters, and FsControlParameters
    /// all implement this interface.
    /// </summary>
    internal interface IControlParameters
    {
        /// <summary>
        /// Fills all public class members from the Cfg
        /// </summary>
        bool ImportParameters(ICfgGeneric cfgScanParms, AxisType axis);

        /// <summary>
        /// Copies all class members to the associated class members on the instrument
        /// </summary>
        void ExportParameters(ref ICfgGeneric cfgScanParms, AxisType axis);

        /// <summary>
        /// Returns true if the given class members contain the same values as this class members
        /// </summary>
        bool CompareParameters(object parameters);

        /// <summary>
        /// Copies the class members to the given class members
        /// </summary>
        bool CopyParameters(object target);
    }
}
