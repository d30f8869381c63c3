/*
 * Working parameter set for the hybrid fits: a TMapper built as a copy of another through
 * CopyFrom. OffsetValue applies one solver step to a term named in a ToSolve list. The solvers
 * change a HybridMapper while iterating and turn it back into a TMapper only once a fit succeeds.
 */
using System;

namespace AlbeNex.LR.Core6
{
    internal class HybridMapper : TMapper
    {
        public HybridMapper(TMapper mapper)
        {
            this.CopyFrom(mapper);
        }

        /// <summary>
        /// Angular names take the step in radians and add it in degrees, which matches the
        /// degree-to-radian conversion in Calibrate; e.g. a step of 0.001 adds about 0.0573 to dAx.
        /// D1 is added as is, and a name not listed here is ignored without error.
        /// </summary>
        public void OffsetValue(string param, double value)
        {
            switch (param)
            {
                case "A2":
                    {
                        this.dA2 += value * 180 / Math.PI;
                        break;
                    }
                case "A3":
                    {
                        this.dA3 += value * 180 / Math.PI;
                        break;
                    }
                case "D1":
                    {
                        this.dD1 += value;
                        break;
                    }
                case "Az_AzC":
                    {
                        this.dAz_AzC += value * 180 / Math.PI;
                        break;
                    }
                case "Az_AzS":
                    {
                        this.dAz_AzS += value * 180 / Math.PI;
                        break;
                    }
                case "El_2AzC":
                    {
                        this.dEl_2AzC += value * 180 / Math.PI;
                        break;
                    }
                case "El_2AzS":
                    {
                        this.dEl_2AzS += value * 180 / Math.PI;
                        break;
                    }
                case "Az_3AzS":
                    {
                        this.dAz_3AzS += value * 180 / Math.PI;
                        break;
                    }
                case "Az_3AzC":
                    {
                        this.dAz_3AzC += value * 180 / Math.PI;
                        break;
                    }
                case "Ax":
                    {
                        this.dAx += value * 180 / Math.PI;
                        break;
                    }
                case "Ay":
                    {
                        this.dAy += value * 180 / Math.PI;
                        break;
                    }
                case "Az_2AzS":
                    {
                        this.dAz_2AzS += value * 180 / Math.PI;
                        break;
                    }
                case "Az_2AzC":
                    {
                        dAz_2AzC += value * 180 / Math.PI;
                        break;
                    }
            }
        }
    }
}
