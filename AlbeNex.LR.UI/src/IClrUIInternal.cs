namespace AlbeNex.LR.UI
{
    /// <summary>
    /// The parts of the LR user interface that only the project's own forms use.
    /// </summary>
    internal interface IClrUIInternal : IClrUI
    {
        /// <summary>
        /// The forms and windows open now, modal or not.
        /// </summary>
        FormTracker ClrFormTracker { get; }

        /// <summary>
        /// Where each form was last shown, keyed by its title.
        /// </summary>
        WindowPositionList WindowPositionList { get; }

        double ShowLinearizationFormModal(bool bAutoStart, bool fromForm, bool initialIterateState);

        ISelfTestLogFile NewSelfTestLogFile();

        IProgressForm NewProgressForm();

        IProgressForm NewProgressForm(bool marquee);

        /// <summary>
        /// One helper object shared by every UI.
        /// </summary>
        IRangeCalHelpers RangeCalHelperObject { get; }

        void ShowRangeCalibrationRegionsFormModal(double rRefArmLength, double[] arrLOLengths, double rRefArmFreq, int nNumLOs, int decimation);
    }
}
