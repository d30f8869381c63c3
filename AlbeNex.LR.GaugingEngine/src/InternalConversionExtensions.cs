/*
 * Extension methods that copy the X, Y, Z and I, J, K components of the Asi point and vector types
 * into MathLib Point3D and Vector3D values.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
    internal static class InternalConversionExtensions
    {
        public static Point3D ToPoint3D(this AsiPoint3D pt)
        {
            return new Point3D(pt.X, pt.Y, pt.Z);
        }

        public static Vector3D ToVector3D(this AsiVector3D pt)
        {
            return new Vector3D(pt.I, pt.J, pt.K);
        }
    }
}
