using System;

namespace AlbeNex.LR.MathLib
{
    //A natural cubic spline can be computed by this code 
    class AsiCubicSpline
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x"> given data points</param>
        /// <param name="y"> corresponding function value of x</param>
        /// <param name="startNatural">whether the startderivative is natural</param>
        /// <param name="endNatural"> whether the end derivative is naturall</param>
        /// <param name="startDeriv"> derivative for the start point</param>
        /// <param name="endDeriv">derivative for the end point</param>
        public AsiCubicSpline(AsiVectorN x, AsiVectorN y, bool startNatural, bool endNatural, double startDeriv, double endDeriv)
        {
            // x and y must pair up one to one.
            if (x.Dimension != y.Dimension)
                throw new IndexOutOfRangeException();
            // The inputs are cloned so that later changes by the caller cannot desync the spline.
            _x = x.Clone() as AsiVectorN;
            _y = y.Clone() as AsiVectorN;
            Spline(_x, _y, startNatural, endNatural, startDeriv, endDeriv);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets whether the instance is "valid", that is, whether the spline
        /// has been created.
        /// </summary>
        public bool IsValid { get { return _secondDeriv != null; } }

        #endregion Properties

        #region Operations

        /// <summary>
        /// Performs a cubic spline interpolation.
        /// </summary>
        /// <param name="x">The point whose value should be interpolated using the cubic spline.</param>
        /// <param name="y">The interpolated value.</param>
        /// <returns>Whether the interpolation was performed.</returns>
        public bool Interpolate(double x, ref double y)
        {
            bool bSplineFit = false;
            y = 0.0;

            if (IsValid)
            {
                int kloBnd = 0;
                int khiBnd = _x.Dimension - 1; // or _secondDeriv.Dim - 1
                int k = 0;
                double h = 0.0;
                double b = 0.0;
                double a = 0.0;

                while (khiBnd - kloBnd > 1)  
                {
                    // Bisection keeps x[klo] <= x < x[khi], which requires x in increasing order.
                    k = (khiBnd + kloBnd) >> 1;  
                    if (_x[k] > x) 
                        khiBnd = k; 
                    else
                        kloBnd = k; // keep track of bounds pushing in on the solution
                } 

                // now we have kloBnd and khiBnd; d may be "off" by 1, but works regardless.

                h = _x[khiBnd] - _x[kloBnd]; // calculate interval between kloBnd and khiBnd

                // Repeated x values make h zero. The call then returns false with y = 0; debug
                // builds also assert.
                if (h != 0.0)
                {
                    // Cubic spline polynomial is now evaluated.

                    a = (_x[khiBnd] - x) / h;	// calculate a and b
                    b = (x - _x[kloBnd]) / h;

                    // The weights a and b sum to 1. Outside the data range they extrapolate from
                    // the end interval.
                    y = (a * _y[kloBnd] + b * _y[khiBnd] + ((a * a * a - a) * _secondDeriv[kloBnd] + (b * b * b - b) * _secondDeriv[khiBnd])
                        * (h * h) / 6.0);
                    bSplineFit = true;
                } 
                else 
                {
                    //The x values must be distinct. Otherwise it is a singular matrix

                    System.Diagnostics.Debug.Assert(false, "h == 0");
                } 
            } 
            return bSplineFit;
        }

        #endregion Operations

        #region Private Helper Functions

        /// <summary>
        /// Performs a cubic spline calculation.
        /// </summary>
        /// <param name="x">An ordered list of x points for the data.</param>
        /// <param name="y">The corresponding list of values that the data is approximating.</param>
        /// <param name="startNatural">Whether the start derivative is natural.</param>
        /// <param name="endNatural">Whether the end derivative is natural.</param>
        /// <param name="startDeriv">The start derivative.</param>
        /// <param name="endDeriv">The end derivative.</param>
        /// <remarks>
        /// <para>
        /// This algorithm needs to worry about the order of the points before it ever gets here. It just assumes
        /// the collection is marching in an increasing order (that is, increasing x, the dependent value).
        /// </para>
        /// <para>
        /// References: 
        /// 1) "Numerical Recipes In C: The Art Of Scientific Computing, Second Edition", William H. Press 
        /// et al. 1997, pp. 117-119.
        /// </para>
        /// </remarks>
        private void Spline(AsiVectorN x, AsiVectorN y, bool startNatural, bool endNatural, double startDeriv, double endDeriv)
        {
            int i, k;  
            double sig, p, qn, un;  

            int n = x.Dimension;
            _secondDeriv = new AsiVectorN(n);
            // u has n-1 entries. With n < 2 the code below indexes out of range.
            AsiVectorN u = new AsiVectorN(n - 1);

            if (startNatural) 
            { 
                _secondDeriv[0] = u[0] = 0.0; 
            } 
            else 
            { 
                // apply "not natural" boundary condition  
                _secondDeriv[0] = -0.5;  
                u[0] = (3.0 / (x[1] - x[0])) * ((y[1] - y[0]) / (x[1] - x[0]) - startDeriv);  
            } 


            // This is the decomposition loop of the tridiagonal
            // algorithm. _secondDeriv & u are used for temporary storage of the decomposed factors.

            for (i = 1; i <= n - 2; i++) 
            { 
                // sig is the relative position of x[i] within its neighbours' span, between 0 and
                // 1 for increasing x.
                sig = (x[i] - x[i - 1]) / (x[i + 1] - x[i - 1]);  

                p = sig * _secondDeriv[i - 1] + 2.0;  

                _secondDeriv[i] = (sig - 1.0) / p;  
                u[i] = (y[i + 1] - y[i]) / (x[i + 1] - x[i]) - (y[i] - y[i - 1]) / (x[i] - x[i - 1]);  

                u[i] = (6.0 * u[i] / (x[i + 1] - x[i - 1]) - sig * u[i - 1]) / p;  
            } 

            qn = 0.0; 
            un = 0.0; 
            if (!endNatural) 
            { 
                // apply not natural boundary conditions  
                qn = 0.5;  
                un = 3.0 / (x[n - 1] - x[n - 2]) * (endDeriv - (y[n - 1] - y[n - 2]) / (x[n - 1] - x[n - 2]));  
            } 

            // With natural ends, qn and un are zero, so the last second derivative is 0.
            _secondDeriv[n - 1] = (un - qn * u[n - 2]) / (qn * _secondDeriv[n - 2] + 1.0);  

            for (k = n - 2; k >= 0; k--) 
            {
                // Back substitution turns the stored factors into the second derivatives.
                _secondDeriv[k] = _secondDeriv[k] * _secondDeriv[k + 1] + u[k];  // substitution back
            }
        }

        #endregion Private Helper Functions

        #region Member Variables

        /// <summary>
        /// The collection of x-values of the data.
        /// </summary>
        AsiVectorN _x; 

        /// <summary>
        /// The values of the data.
        /// </summary>
        AsiVectorN _y;

        /// <summary>
        /// The collection of second derivative values, used to compute the spline coefficients
        /// in the Spline method.
        /// </summary>
        AsiVectorN _secondDeriv;

        #endregion Member Variables
    }
}
