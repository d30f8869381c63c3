/*
 * Carries solver progress data to event handlers: which phase is running, iteration counters and
 * matrix-element counters. StopExecution is the only writable member; handlers set it, and the
 * solver reads it back to decide whether to abort.
 */
using System;

namespace AlbeNex.LR.MathLib
{
    [Serializable]
    internal class AsiProgressEventArgs : EventArgs
    {
        private int iIteration, iTotalIterations, iMatrixElement, iTotalMatrixElements;
        private AsiProgressEventState eState;
        bool bstopExecution;

        /// <summary>
        /// IterationStart and the two solve states carry iteration counters with zero element
        /// counts. MatrixLoad carries element counters with zero iteration counters.
        /// </summary>
        public enum AsiProgressEventState
        {
            IterationStart,
            MatrixSolveStart,
            /// <summary>
            /// MatrixSolveStart and MatrixSolveEnd are fired only around the SVD solve.
            /// </summary>
            MatrixSolveEnd,
            MatrixLoad
        }

        public AsiProgressEventArgs(AsiProgressEventState state, int iteration, int totalIterations, 
            int matrixElement, int totalMatrixElements)
        {
            eState = state;
            iIteration = iteration;
            iTotalIterations = totalIterations;
            iMatrixElement = matrixElement;
            iTotalMatrixElements = totalMatrixElements;
        }

        public AsiProgressEventState State
        {
            get { return eState; }
        }

        public int Iteration
        {
            get { return iIteration; }
        }

        public int TotalIterations
        {
            get { return iTotalIterations; }
        }

        public int MatrixElement
        {
            get { return iMatrixElement; }
        }

        public int TotalMatrixElements
        {
            get { return iTotalMatrixElements; }
        }

        /// <summary>
        /// False unless a handler sets it; the solver reads it after each handler returns.
        /// </summary>
        public bool StopExecution
        {
            get { return bstopExecution; }
            set { bstopExecution = value; }
        }
    }
}
