using System.Linq;

namespace AlbeNex.LR.Geom11
{
    // ReSharper disable ForCanBeConvertedToForeach
    /// <summary>
    /// Matrix extensions
    /// </summary>
    internal static class Matrix
    {
        /// <summary>
        /// Returns number of rows in <paramref name="a"/>.
        /// </summary>
        /// <typeparam name="T">Specifies type of matrix elements.</typeparam>
        /// <param name="a">Specifies input matrix.</param>
        /// <returns>Specifies number of rows in <paramref name="a"/>.</returns>
        public static int NumRows<T>(this T[,] a)
        {
            // Rows are the first dimension of the array, so a[i, j] addresses row i and column j
            // throughout this class.
            return a.GetLength(0);
        }

        /// <summary>
        /// Returns number of columns in <paramref name="a"/>.
        /// </summary>
        /// <typeparam name="T">Specifies type of matrix elements.</typeparam>
        /// <param name="a">Specifies input matrix.</param>
        /// <returns>Specifies number of columns in <paramref name="a"/>.</returns>
        public static int NumCols<T>(this T[,] a)
        {
            // Columns are the second dimension; GetLength(1) is 0 for an array created with zero
            // columns.
            return a.GetLength(1);
        }

        /// <summary>
        /// Returns dimensions of <paramref name="a"/> as array.
        /// </summary>
        /// <typeparam name="T">Specifies type of matrix elements.</typeparam>
        /// <param name="a">Specifies input matrix.</param>
        public static int[] Dims<T>(this T[,] a)
        {
            // The result is a fresh two-element array of rows then columns, so a caller may change
            // it without touching the matrix.
            return new[] { a.GetLength(0), a.GetLength(1) };
        }

        /// <summary>
        /// Returns a clone of <paramref name="a"/> with same dimensions but initialized with zeros.
        /// </summary>
        /// <typeparam name="T">Specifies type of matrix elements.</typeparam>
        /// <param name="a">Specifies input matrix.</param>
        /// <returns>Returns a clone of <paramref name="a"/> with same dimensions but initialized with zeros.</returns>
        public static T[,] ZerosLike<T>(this T[,] a)
        {
            // A new array of T holds default(T), which is zero for numeric types, so nothing but
            // the shape is copied from a.
            return new T[a.GetLength(0), a.GetLength(1)];
        }

        /// <summary>
        /// Returns a copy of <paramref name="a"/>
        /// </summary>
        /// <typeparam name="T">Specifies type of matrix elements.</typeparam>
        /// <param name="a">Specifies input matrix.</param>
        /// <returns>Specifies a copy of <paramref name="a"/>.</returns>
        public static T[,] Copy<T>(this T[,] a)
        {
            // Array.Clone gives a shallow copy, so the new matrix is independent for value types,
            // but elements of a reference type are shared with a.
            return (T[,])a.Clone();
        }

        /// <summary>
        /// Multiplies <paramref name="a"/> with <paramref name="b"/>: c = a * b
        /// </summary>
        /// <param name="a">Left side matrix.</param>
        /// <param name="b">Right side matrix.</param>
        /// <returns>Returns product of two matrices.</returns>
        public static double[,] Multiply(this double[,] a, double[,] b)
        {
            // The product is rows(a) by cols(b); the inner sizes are not checked, so when cols(a)
            // exceeds rows(b) the read of b[k, j] throws IndexOutOfRangeException.
            var c = new double[a.NumRows(), b.NumCols()];
            for (int i = 0; i < a.NumRows(); i++)
            {
                for (int j = 0; j < b.NumCols(); j++)
                {
                    // The sum accumulates into c, which starts at zero because it is newly
                    // allocated.
                    for (int k = 0; k < a.NumCols(); k++)
                        c[i, j] += a[i, k] * b[k, j];
                }
            }
            return c;
        }

        /// <summary>
        /// Multiplies <paramref name="a"/> with <paramref name="b"/> but transposes first matrix (a): c = At * b
        /// </summary>
        /// <param name="a">First matrix</param>
        /// <param name="b">Second matrix.</param>
        /// <returns>Returns product of two matrices.</returns>
        public static double[,] TransposeMultiply(this double[,] a, double[,] b)
        {
            // This computes a transposed times b without building the transpose; the result is
            // cols(a) by cols(b), and both inputs must have the same number of rows.
            var c = new double[a.NumCols(), b.NumCols()];
            for (int i = 0; i < a.NumCols(); i++)
            {
                for (int j = 0; j < b.NumCols(); j++)
                {
                    // Here k runs over the shared row index, so for a 5x3 a and a 5x2 b the result
                    // is 3x2.
                    for (int k = 0; k < a.NumRows(); k++)
                        c[i, j] += a[k, i] * b[k, j];
                }
            }

            return c;
        }

        /// <summary>
        /// Returns transpose of <paramref name="a"/>.
        /// </summary>
        /// <param name="a">Specifies input matrix.</param>
        /// <returns>Returns transpose of <paramref name="a"/>.</returns>
        public static double[,] Transpose(this double[,] a)
        {
            // The += works like a plain assignment here, because b is newly allocated and each
            // cell is written exactly once.
            var b = new double[a.NumCols(), a.NumRows()];
            for (int i = 0; i < a.NumCols(); i++)
            {
                for (int j = 0; j < a.NumRows(); j++)
                    b[i, j] += a[j, i];
            }
            return b;
        }

        /// <summary>
        /// Adds <paramref name="a"/> to <paramref name="b"/>: c = a + b
        /// </summary>
        /// <param name="a">Left side matrix.</param>
        /// <param name="b">Right side matrix.</param>
        /// <returns>Returns sum of two matrices.</returns>
        public static double[,] Add(this double[,] a, double[,] b)
        {
            // The shape is taken from a only, so b must be at least as large as a in both
            // dimensions, or the read throws.
            var c = new double[a.NumRows(), a.NumCols()];
            for (int i = 0; i < a.NumRows(); i++)
            {
                for (int j = 0; j < a.NumCols(); j++)
                    c[i, j] += a[i, j] + b[i, j];
            }
            return c;
        }

        /// <summary>
        /// Returns single row of <paramref name="m"/>.
        /// </summary>
        /// <typeparam name="T">Specifies type of matrix elements.</typeparam>
        /// <param name="m">Specifies input matrix.</param>
        /// <param name="r">Specifies index of row.</param>
        /// <returns>Returns single row of <paramref name="m"/>.</returns>
        public static T[] GetRow<T>(this T[,] m, int r)
        {
            // The returned row is a new array, so changing it does not change m.
            return Enumerable.Range(0, m.GetLength(1)).Select(c => m[r, c]).ToArray();
        }

        /// <summary>
        /// Sets single row of <paramref name="m"/>.
        /// </summary>
        /// <typeparam name="T">Specifies type of matrix elements.</typeparam>
        /// <param name="m">Specifies input matrix.</param>
        /// <param name="r">Specifies index of row.</param>
        /// <param name="v">Specifies values to be set.</param>
        public static void SetRow<T>(this T[,] m, int r, T[] v)
        {
            // v must hold at least NumCols values; any extra values are ignored.
            for (int c = 0; c < m.NumCols(); c++)
                m[r, c] = v[c];
        }

        /// <summary>
        /// Returns single column <paramref name="m"/>.
        /// </summary>
        /// <typeparam name="T">Specifies type of matrix elements.</typeparam>
        /// <param name="m">Specifies input matrix.</param>
        /// <param name="c">Specifies index of column.</param>
        /// <returns>Returns single column <paramref name="m"/>.</returns>
        public static T[] GetCol<T>(this T[,] m, int c)
        {
            // The returned column is a new array, so changing it does not change m.
            return Enumerable.Range(0, m.GetLength(0)).Select(r => m[r, c]).ToArray();
        }

        /// <summary>
        /// Sets single column of <paramref name="m"/>.
        /// </summary>
        /// <typeparam name="T">Specifies type of matrix elements.</typeparam>
        /// <param name="m">Specifies input matrix.</param>
        /// <param name="c">Specifies index of column.</param>
        /// <param name="v">Specifies values to be set.</param>
        public static void SetCol<T>(this T[,] m, int c, T[] v)
        {
            // v must hold at least NumRows values; any extra values are ignored.
            for (int r = 0; r < m.NumRows(); r++)
                m[r, c] = v[r];
        }

        /// <summary>
        /// Computes standard deviation of each column of <paramref name="m"/>.
        /// </summary>
        /// <param name="m">Specifies input matrix.</param>
        /// <returns>Returns standard deviation of each column of <paramref name="m"/></returns>
        public static double[] StandardDeviation(this double[,] m)
        {
            // Each column is first copied out by GetCol, then reduced by the StandardDeviation
            // extension for arrays, giving one value per column.
            return Enumerable.Range(0, m.NumCols())
                             .Select(c => m.GetCol(c).StandardDeviation())
                             .ToArray();
        }

        /// <summary>
        /// Returns a string containing a variable declaration of <paramref name="m"/> in Matlab format.
        /// </summary>
        /// <typeparam name="T">Specifies type of matrix elements.</typeparam>
        /// <param name="m">Specifies input matrix.</param>
        /// <param name="name">Specifies name of variable.</param>
        /// <param name="useNewlines">
        /// Specifies if rows of matrix should be seperated with newlines.
        /// Default is true.
        /// </param>
        /// <param name="formatSpecifier">
        /// Specifies format of matrix elements.
        /// Default is null, which uses the general format.
        /// </param>
        /// <returns>Returns string in Matlab format.</returns>
        public static string ToMatlabVariableDeclaration<T>(this T[,] m,
                                                            string name,
                                                            bool useNewlines = true,
                                                            string formatSpecifier = null)
        {
            // Builds a composite format such as "{0:F3}" when a specifier is given, so each
            // element is formatted through string.Format.
            string printstr2 = formatSpecifier == null ? "{0}" : "{0:" + formatSpecifier + "}";
            var sb = new System.Text.StringBuilder();
            var printnewline = useNewlines ? "\n" : "";
            sb.Append($"{name} = [{printnewline}");
            for (int i = 0; i < m.GetLength(0); i++)
            {
                var t2 = new System.Collections.Generic.List<string>();
                for (int j = 0; j < m.GetLength(1); j++)
                {
                    t2.Add(string.Format(printstr2, m[i, j]));
                }
                // Elements are separated by spaces and every row is indented by two spaces.
                sb.Append("  " + string.Join(' ', t2));
                // Rows are separated by ';', and there is none after the last row, so a 2x2 gives
                // "name = [\n  1 2;\n  3 4];".
                if (i < m.GetLength(0) - 1)
                    sb.Append($";{printnewline}");
            }
            sb.Append("];");
            return sb.ToString();
        }
    }
}
