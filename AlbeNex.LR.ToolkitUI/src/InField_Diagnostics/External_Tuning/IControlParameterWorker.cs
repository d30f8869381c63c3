using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// Common interface for NmControlParameterWorker and VrhControlParameterWorker
    /// </summary>
    internal interface IControlParameterWorker
    {
        /// <summary>
        /// Gets control parameters from the instrument and initializes class members
        /// </summary>
        bool Initialize();

        /// <summary>
        /// Applies control parameters to the instrument to test values for tuning
        /// Instrument remains in message mode while values have been applied 
        /// and reverts when RestoreCommittedParameters or 
        /// CommitParameters is called
        /// </summary>
        bool ApplyParameters();

        /// <summary>
        /// Restores tuning values to the committed instrument values
        /// </summary>
        bool RestoreCommittedParameters();

        /// <summary>
        /// Writes the uncommitted values to the instrument
        /// </summary>
        bool CommitParameters();

        /// <summary>
        /// The error message associated with the last error detected
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// The class containing the azimuth control parameters
        /// </summary>
        IControlParameters AzParam { get; }

        /// <summary>
        /// The class containing the elevation control parameters
        /// </summary>
        IControlParameters ElParam { get; }

        /// <summary>
        /// The class containing the focus stage control parameters
        /// </summary>
        IControlParameters FsParam { get; }

        /// <summary>
        /// Determines if the parameters for the given axis are dirty and
        /// have not been committed
        /// </summary>
        bool IsDirty(AxisType axis);

    }

    /// <summary>
    /// Worker for external tuning in MEI mode
    /// </summary>
    internal interface IControlParameterWorkerMei : IControlParameterWorker
    {
        /// <summary>
        /// Gets the name of the MEI configuration file
        /// </summary>
        string GetMeiCfgFile();
    }
}
