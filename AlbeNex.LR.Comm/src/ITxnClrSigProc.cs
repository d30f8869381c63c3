namespace AlbeNex.LR.Comm
{
    using AlbeNex.LR.Core;

    #region SigProc RelatedTransactions

    /// <summary>
    /// Interface for encapsulating a signal processing parameters transaction.
    /// </summary>
    internal interface ITxnClrSigProc : ITxn
    {

        #region Methods in the intereface.

        /// <summary>
        /// Gets the mixing frequency for laser 1.
        /// </summary>
        double Sig1MixingFreq { get; }

        /// <summary>
        /// Gets the mixing frequency for the reference.
        /// </summary>
        double RefMixingFreq { get; }

        /// <summary>
        /// Gets the mixing frequency for laser 2.
        /// </summary>
        double Sig2MixingFreq { get; }

        /// <summary>
        /// Gets the source for laser 1.
        /// </summary>
        SignalSource Sig1Source { get; }

        /// <summary>
        /// Gets the source for the reference.
        /// </summary>
        SignalSource RefSource { get; }

        /// <summary>
        /// Gets the source for laser 2.
        /// </summary>
        SignalSource Sig2Source { get; }

        /// <summary>
        /// Gets the number of acquisitions to stack in the CLR.
        /// </summary>
        uint Stacking { get; }

        /// <summary>
        /// Gets a value indicating the decimation factor.
        /// </summary>
        uint Decimation { get; }

        /// <summary>
        /// Gets a value indicating whether to calculate the speed of light in vacuum.
        /// </summary>
        bool CalculateVLO { get; }

        /// <summary>
        /// Turns the alternate LO path on or off. AltSignal and AltRef describe that path.
        /// </summary>
        bool DoAlternateLO { get; }

        /// <summary>
        /// Same as CalculateVLO, but for the alternate path.
        /// </summary>
        bool CalculateAltVLO { get; }

        /// <summary>
        /// Signal types for the primary pair and the alternate pair.
        /// </summary>
        SignalType PrimarySignal { get; }
        SignalType PrimaryRef { get; }
        SignalType AltSignal { get; }
        SignalType AltRef { get; }
        /// <summary>
        /// FFT size. It is unsigned, so it is never negative.
        /// </summary>
        uint FFTSize { get; }
        WindowType WindowType { get; }
        uint Averaging { get; }
        Interpolation Interpolation { get; }
        bool Doppler { get; }
        /// <summary>
        /// Tells whether these parameters are being set or read.
        /// </summary>
        bool Set { get; }
        uint Debug { get; }
        uint OpParms { get; }
        bool SwitchEnabled { get; }
        bool FarLosActive { get; }

        /// <summary>
        /// A copy of these parameters (shallow).
        /// </summary>
        object Clone();

        #endregion
    }

    #endregion
}
