/*
 * Exception type the calibration solvers raise when input data is missing or a solve fails to
 * converge.
 */
using System;

namespace AlbeNex.LR.Common11.Compensation
{
    internal class CalibrationSolverException : Exception
    {
        public CalibrationSolverException()
        {
        }

        public CalibrationSolverException(string message) : base(message)
        {
        }

        public CalibrationSolverException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
