/*
 * Holds an I, J, K triple a property grid can edit, and converts it to and from AsiVector3D via
 * ConverterVector: reading builds a new vector from the fields, writing copies in the three
 * components.
 */
using System.ComponentModel;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller.Actions
{
    class PropertyGridVector : IVectorConverter
    {
        double _rI;
        double _rJ;
        double _rK;

        public double I
        {
            get { return _rI; }
            set { _rI = value; }
        }

        public double J
        {
            get { return _rJ; }
            set { _rJ = value; }
        }

        public double K
        {
            get { return _rK; }
            set { _rK = value; }
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Hidden from the grid, so only I, J and K show as rows.
        /// </summary>
        [Browsable(false)]
        public AsiVector3D ConverterVector
        {
            get { return new AsiVector3D(this.I, this.J, this.K); }
            set
            {
                this.I = value.I;
                this.J = value.J;
                this.K = value.K;
            }
        }

    }
}
