using System.Collections.Generic;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Geom;

internal static class GeomExtensions
{
    /// <summary>
    /// An n×3 matrix with one vector per row; count is the number of vectors.
    /// </summary>
    public static double[,] ToMatrix(this IEnumerable<Vector3D> vectors, int count)
    {
        var m = new double[count, 3];
        int row = 0;
        foreach (var v in vectors)
        {
            m[row, 0] = v.I;
            m[row, 1] = v.J;
            m[row, 2] = v.K;
            row++;
        }

        return m;
    }
}
