namespace AlbeNex.LR.Comm
{
    using System;

    using AlbeNex.LR.Core;

    /// <summary>
    /// This interface represents the transaction to the CLR that has the information needed to position the gimbal. 
    /// There two constructors, the constructor takes all the parameters and the other more minimal constructor takes
    /// the azimuth and elevation needed to position the gimbal. The overload is for all the defaults.
    /// </summary>
    internal interface ITxnClrPosition : ITxn
    {
        /// <summary>
        /// Overload without range. The three-argument overload also sets the range.
        /// </summary>
        void Set(double rA, double rE);

        /// <summary>
        /// Sets range, azimuth and elevation together.
        /// </summary>
        void Set(double rR, double rA, double rE);

        /// <summary>
        /// Sets the angle tolerance and the time tolerance in a single call.
        /// </summary>
        void SetTol(double rAngTol, double rTimeTol);

        /// <summary>
        /// Target position of the move.
        /// </summary>
        double Range { get; }

        double Az { get; }

        double El { get; }

        /// <summary>
        /// Speed of the move.
        /// </summary>
        double Speed { get; }

        /// <summary>
        /// Tolerance of the move.
        /// </summary>
        double Tol { get; }

        /// <summary>
        /// Gets a value indicating whether the service azimuth will be abided or gimbal can exceed it's normal rotation limits.
        /// </summary>
        bool Wrap { get; }

        /// <summary>
        /// Gets a value indicating whether the gimbal will be forced to go to it's commanded position no matter what
        /// the impact to accuracy.
        /// </summary>
        bool Quiet { get; }

        /// <summary>
        /// Compensation mode applied to the move.
        /// </summary>
        Compensation Compensation { get; }

        /// <summary>
        /// Gets a value indicating whether the lens will be addresses during gimbal movement.
        /// </summary>
        bool InhibitLens { get; }

        /// <summary>
        /// Whether the gimbal is homed.
        /// </summary>
        bool IsHomed { get; }
    }
}
