using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using System;
using System.ComponentModel;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary> Trihedral measurement command </summary>
    internal class TxnClrMeasureTrihedral : TxnClrMeasure, ITxnClrMeasureTrihedral
    {
        // Class overrides
        [Browsable(false)]
        public override double Range1
        {
            // Hidden from property grids because the trihedral-named properties below reuse these
            // slots.
            get { return base.Range1; }
            set { base.Range1 = value; }
        }

        [Browsable(false)]
        public override double Az1
        {
            get { return base.Az1; }
            set { base.Az1 = value; }
        }

        [Browsable(false)]
        public override double El1
        {
            get { return base.El1; }
            set { base.El1 = value; }
        }

        [Browsable(false)]
        public override double Range2
        {
            get { return base.Range2; }
            set { base.Range2 = value; }
        }

        [Browsable(false)]
        public override double Az2
        {
            get { return base.Az2; }
            set { base.Az2 = value; }
        }

        [Browsable(false)]
        public override double El2
        {
            get { return base.El2; }
            set { base.El2 = value; }
        }

        /// <summary>
        /// Range to the target.
        /// </summary>
        public double Range
        {
            // The target position occupies the first Range/Az/El slot of the base measure.
            get { return base.Range1; }
            set { base.Range1 = value; }
        }
        /// <summary>
        /// Azimuth angle to the target.
        /// </summary>
        public double Az
        {
            get { return base.Az1; }
            set { base.Az1 = value; }
        }
        /// <summary>
        /// Elevation angle to the target.
        /// </summary>
        public double El
        {
            get { return base.El1; }
            set { base.El1 = value; }
        }
        /// <summary>
        /// Alpha angle of the trihedral.
        /// </summary>
        public double Alpha
        {
            // The trihedral angles reuse the second triple: Alpha in Range2, Beta in Az2, Gamma in
            // El2. Setting Alpha overwrites Range2.
            get { return base.Range2; }
            set { base.Range2 = value; }
        }
        /// <summary>
        /// Beta angle of the trihedral.
        /// </summary>
        public double Beta
        {
            get { return base.Az2; }
            set { base.Az2 = value; }
        }
        /// <summary>
        /// Gamma angle of the trihedral.
        /// </summary>
        public double Gamma
        {
            get { return base.El2; }
            set { base.El2 = value; }
        }
    }
}
