using AlbeNex.LR.Common;

namespace AlbeNex.LR.Controller.Actions
{
    /// <summary>
    /// accessScanner may call an action of this type that groups a list of IUserScanLine objects and 
    /// informs the mechanical head to scan with the parameters set in each line segment
    /// </summary>
    /// <seealso cref="AlbeNex.LR.Controller.Actions.IAction" />
    /// <seealso cref="AlbeNex.LR.Controller.Actions.IUserScanLine" />.
    internal interface IUserScanAction : IAction
    {
        /// <summary>
        /// Describes the minimum acceptable measurement quality. Points below this limit will not be returned.
        /// </summary>
        double RequiredQuality { get; set; }

        /// <summary>
        /// User defined metadata assigned to this action. Not used by TMACS
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Holds the list of scan segments and their associated area to scan
        /// </summary>
        MList<IUserScanLine> ScanLines { get; set; }

        /// <summary>
        /// Passed to IUserScanLine.ConvertTo and selects metrology or vision conversion for every
        /// line.
        /// </summary>
        bool IsMetrology { get; set; }

        /// <summary>
        /// Creates a line of the kind this action expects. It is presumably not added to ScanLines
        /// until the caller adds it.
        /// </summary>
        IUserScanLine NewUserScanLine();
    }
}
