using System;
using System.Collections.Generic;
using AlbeNex.LR.API;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// <para>An <see cref="IList{T}"/> of 3D scan muliti-line segment paths with no repeat (common) points.</para>
    /// <para><see cref="ScanPath"/> is used in <see cref="IGaugingEngine6"/> methods.</para>
    /// </summary>
    internal partial class ScanPath
    {
        /// <summary>
        /// Multiply every data element by a given linear factor.  This can be
        /// used for example to produce a different path at a different range.
        /// </summary>
        public void ScaleLinear(double factor)
        {
            // In AER form only the range (index 2) is scaled. The azimuth and elevation angles are
            // kept, so the path keeps its shape seen from the origin. For example, a factor of 2
            // moves each point to twice its distance.
            if (this._storageFormat == PointDataFormat.LR_AER)
            {
                for (int j = 0; j < this._scanPath.Count; ++j)
                {
                    for (int i = 0; i < this._scanPath[j].Count; ++i)
                    {
                        this._scanPath[j][i][2] *= factor;
                    }
                }
            }
            else if (this._storageFormat == PointDataFormat.LR_XYZ)
            {
                // In XYZ form all three coordinates are scaled about the origin, which matches the
                // AER case point for point.
                for (int j = 0; j < this._scanPath.Count; ++j)
                {
                    for (int i = 0; i < this._scanPath[j].Count; ++i)
                    {
                        this._scanPath[j][i][0] *= factor;
                        this._scanPath[j][i][1] *= factor;
                        this._scanPath[j][i][2] *= factor;
                    }
                }
            }
            else
            {
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Multiply every path point by a given transformation
        /// matrix. A primary use for this is performing best-fit
        /// rebasing to match gauges to spheres. For other uses of
        /// moving a *complete* path to a different (xlate/+rot) in 3d space.
        /// </summary>
        /// <param name="tfm">A 4x4 affine transformation matrix.</param>
        public void Transform(AsiTransformationMatrix tfm)
        {
            if (this._storageFormat == PointDataFormat.LR_AER)
            {
                for (int k = 0;k < this._scanPath.Count; ++k)
                {
                    for (int j = 0; j < this._scanPath[k].Count; ++j)
                    {
                        // AER points are turned into Cartesian form for the matrix product and
                        // then back. The stored triple is then updated in place.
                        MathLib.AzElRange aer = new MathLib.AzElRange(this._scanPath[k][j][0], this._scanPath[k][j][1], this._scanPath[k][j][2]);
                        aer = tfm.Multiply(new AsiPoint3D(aer)).ToAzElRange();
                        this._scanPath[k][j][0] = aer.Az;
                        this._scanPath[k][j][1] = aer.El;
                        this._scanPath[k][j][2] = aer.Range;
                    }
                }
            }
            else if (this._storageFormat == PointDataFormat.LR_XYZ)
            {
                for (int k = 0; k < this._scanPath.Count; ++k)
                {
                    for (int j = 0; j < this._scanPath[k].Count; ++j)
                    {
                        // The matrix is applied to each point, and the result replaces the stored
                        // coordinates in place.
                        AsiPoint3D pt = new AsiPoint3D(this._scanPath[k][j][0], this._scanPath[k][j][1], this._scanPath[k][j][2]);
                        pt = tfm.Multiply(pt);
                        this._scanPath[k][j][0] = (pt.X);
                        this._scanPath[k][j][1] = (pt.Y);
                        this._scanPath[k][j][2] = (pt.Z);
                    }
                }
            }
            else
            {
                throw new ArgumentException();
            }
        }
    }
}
