/*
 * Holds an X, Y, Z triple a property grid can edit, and converts it to and from AsiPoint3D via
 * ConverterPoint: reading builds a new point from the fields, writing copies in the three
 * components.
 */
using System.ComponentModel;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller.Actions
{
    class PropertyGridPoint : IPointConverter
    {
        double _rX;
        double _rY;
        double _rZ;

        public double X
        {
            get { return _rX; }
            set { _rX = value; }
        }

        public double Y
        {
            get { return _rY; }
            set { _rY = value; }
        }

        public double Z
        {
            get { return _rZ; }
            set { _rZ = value; }
        }

        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Hidden from the grid, so only X, Y and Z show as rows.
        /// </summary>
        [Browsable(false)]
        public AsiPoint3D ConverterPoint
        {
            get { return new AsiPoint3D(this.X, this.Y, this.Z); }
            set
            {
                this.X = value.X;
                this.Y = value.Y;
                this.Z = value.Z;
            }
        }

    }
}
