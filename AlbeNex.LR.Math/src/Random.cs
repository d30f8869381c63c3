using System;

namespace AlbeNex.LR.MathLib
{
    /// <summary>
    /// Shares its name with System.Random, so the wrapped generator is written fully qualified.
    /// </summary>
    class Random
    {
        private System.Random _random;

        public Random( int seed )
        {
            _random = new System.Random(seed);
        }

        public Random()
        {
            _random = new System.Random();
        }

        /// <summary>
        ///  The Seed functions lets one reset the SEED of the random number generator.
        /// </summary>
        /// 
        /// <param name="seed">
        /// Specifies the value to set the seed.
        /// </param>
        public void Seed(int seed)
        {
            // Replacing the generator restarts the sequence, so the same seed yields the same
            // numbers again.
            _random = new System.Random(seed);
        }

        /// <summary>
        /// The Rand function generates a random number with a uniform distribution between 0 and 1.  
        /// The seed can be set with the Seed function above
        /// </summary>
        /// 
        /// <returns> random number </returns>
        public double Rand()
        {
            return _random.NextDouble();
        }

        /// <summary>
        /// The Rand function generates a random number with a uniform distribution between RMIN = range min and RMAX = range max.  
        /// The seed can be set with the Seed function above.
        /// </summary>
        /// 
        /// <param name="rMin">minimum value</param>
        /// <param name="rMax">maximum value</param>
        /// <returns> random number</returns>
        public double Rand( double rMin, double rMax )
        {
            if (rMin > rMax)
            {
                double rTmp = rMin;
                rMin = rMax;
                rMax = rTmp;
            }

            // Equal bounds return at once without drawing, so the sequence does not advance.
            if (rMin == rMax)
                return rMin;
           
            double rRandBase = Rand();
            double rRange = rMax - rMin;
            // NextDouble lies in [0, 1), so the result lies in [rMin, rMax). For example, 2 to 6
            // with a base of 0.25 gives 3.
            return rMin + rRandBase * rRange;
        }

        /// <summary>
        /// Generates a normal (Gaussian) distributed random number which is within a min to max range
        /// </summary>
        /// 
        /// <param name="mean"> average value</param>
        /// <param name="stddev">standard deviation </param>
        /// <param name="minVal">min value</param>
        /// <param name="maxVal">max value</param>
        /// <returns> random number</returns>
        public double GaussianValue(double mean, double stddev, double minVal = double.MinValue, double maxVal = double.MaxValue )
        {                  
            double u1;
            double u2;
            double Z0;
            double Result;

            // Draws outside [minVal, maxVal] are discarded and redrawn. If minVal exceeds maxVal,
            // no draw is ever accepted.
            do
            {
                // 1 - NextDouble lies in (0, 1], which keeps Log away from zero.
                u1 = 1.0 - _random.NextDouble();
                u2 = 1.0 - _random.NextDouble();
                // Box-Muller transform, sine branch: Z0 is a standard normal value.
                Z0 = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Sin(2.0 * Math.PI * u2);
                Result = mean + (stddev * Z0);

            } while ((Result < minVal) || (Result > maxVal));

            return Result;
       }
            
    }
}
