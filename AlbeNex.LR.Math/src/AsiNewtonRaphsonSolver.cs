/*
 * Abstract Newton–Raphson solver for numEq equations in numVars unknowns, where subclasses supply
 * residuals through FillFunc. Each iteration has the IAsiJacobianAndF strategy fill the shared _j
 * and _f at the current x. It then solves J·delta = f by SVD, by normal equations when
 * overdetermined, or by a direct solve, negates the result and steps x. Iteration stops when every
 * step component is within the stop condition, or after maxNewtonLoops. Progress events fire at
 * each iteration start, around the SVD solve and from the Jacobian strategy; a handler setting
 * StopExecution makes Solve return false.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace AlbeNex.LR.MathLib
{
    [Serializable]
    [ComSourceInterfaces("AlbeNex.LR.MathLib.INewtonRaphsonSolverProgressEvents")]
    internal abstract class AsiNewtonRaphsonSolver : IAsiJacobianFillFunc
    {
        #region IJacobianFillFunc Members

        public abstract AsiVectorN FillFunc(AsiVectorN x);
        #endregion

        /// <summary>
        /// This default and the next one are kept by the three-argument constructor, which does not
        /// assign either.
        /// </summary>
        private double _stopCondition = 1.0e-7;
        private int _maxNewtonLoops = 20;
        private int _numEq;
        private int _numVars;
        /// <summary>
        /// Never assigned by the three-argument constructor, so that constructor always uses the
        /// non-SVD path.
        /// </summary>
        private bool _useSvdToSolve;
        /// <summary>
        /// Fills _j and _f; each constructor finishes by pointing its Solver back here so the
        /// strategy can fire progress events.
        /// </summary>
        private IAsiJacobianAndF _jacobianF;
        private AsiMatrix _jSquare;
        private AsiVectorN _fSquare;
        private AsiMatrix _j;
        private AsiMatrix _jt; 
        private AsiVectorN _f;
        private AsiVectorN _delta;
        private int _numStepsToConverge;
        /// <summary>
        /// This and _lastF are snapshots set only by CopyJToLastJ and CopyFToLastF.
        /// </summary>
        private AsiMatrix _lastJ;
        private AsiVectorN _lastF;
        private bool _userAbort = false;
        /// <summary>
        /// Written only by SvdSolve, so it keeps its previous value on the non-SVD path.
        /// </summary>
        private double _lastConditionNumber = 0;

        public event NewtonRaphsonSolverProgressEvent ProgressEvent;

        protected AsiNewtonRaphsonSolver(int numEq, int numVars, double stopCondition, int maxNewtonLoops, 
            bool useSvdToSolve, IAsiJacobianAndF jacobianF)
        {
            _numEq = numEq;
            _numVars = numVars;
            _stopCondition = stopCondition;
            _maxNewtonLoops = maxNewtonLoops;
            _useSvdToSolve = useSvdToSolve;
            _jacobianF = jacobianF;

            if (!_useSvdToSolve)
            {
                _jSquare = new AsiMatrix(_numVars, _numVars);
                _fSquare = new AsiVectorN(_numVars);
            }

            _j = new AsiMatrix(_numEq, _numVars);
            _jt = new AsiMatrix(_numVars, _numEq); 
            _f = new AsiVectorN(_numEq);
            _delta = new AsiVectorN(_numVars);

            _jacobianF.Solver = this;
        }

        public int NumberOfEquations
        {
            get { return _numEq; }
        }

        public int NumberOfVariables
        {
            get { return _numVars; }
        }

        public double StopCondition
        {
            get { return _stopCondition; }
        }

        public bool UserAbort
        {
            get { return _userAbort; }
        }

        protected AsiNewtonRaphsonSolver(int numEq, int numVars, IAsiJacobianAndF jacobianF)
        {
            _numEq = numEq;
            _numVars = numVars;
            _jacobianF = jacobianF;

            if (!_useSvdToSolve)
            {
                _jSquare = new AsiMatrix(_numVars, _numVars);
                _fSquare = new AsiVectorN(_numVars);
            }

            _j = new AsiMatrix(_numEq, _numVars);
            _jt = new AsiMatrix(_numVars, _numEq); 
            _f = new AsiVectorN(_numEq);
            _delta = new AsiVectorN(_numVars);

            _jacobianF.Solver = this;
        }

        /// <summary>
        /// Returns 0 for every row, so a subclass used with the row-wise Jacobian strategy has to
        /// override it.
        /// </summary>
        public virtual double FillFunc(int row, AsiVectorN x)
        {
            return 0;
        }

        public virtual void NextSolutionVector(ref AsiVectorN x, AsiVectorN delta)
        {
            x = x + delta;
        }

        /// <summary>
        /// Convergence test on the max-norm of the step: with stop 1e-7, delta (1e-8, 2e-7) is not
        /// done.
        /// </summary>
        public virtual bool IsDone(AsiVectorN delta)
        {
            for (var i = 0; i < delta.Dimension; ++i)
            {
                if (Math.Abs(delta[i]) > _stopCondition)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// result passes the initial guess in and the final iterate out. guess and nbguesses only
        /// scale the progress counters: guess 1 of 3 with 20 loops reports iteration 21 of 60 at i
        /// = 0.
        /// </summary>
        public bool Solve(ref AsiVectorN result, int guess, int nbguesses)
        {
            _numStepsToConverge = 0;
            _userAbort = false;
            // Returns false without touching result when the guess is missing or has the wrong
            // length.
            if (result == null || result.Dimension != _numVars)
                return false;

            var x = new AsiVectorN(result);
            // Any early return inside the loop leaves result as a zero vector of the correct
            // dimension.
            result = new AsiVectorN(x.Dimension);
            for (var i = 0; i < _maxNewtonLoops; ++i)
            {
                if (!FireProgressEvent(AsiProgressEventArgs.AsiProgressEventState.IterationStart, 
                    guess * _maxNewtonLoops + i + 1, nbguesses * _maxNewtonLoops, 0, 0, ref _userAbort))
                    return false;
                if (!_jacobianF.Calculate(this, x, _j, ref _f, ref _userAbort))
                    return false;
                if (_useSvdToSolve)
                {
                    if (!FireProgressEvent(AsiProgressEventArgs.AsiProgressEventState.MatrixSolveStart, 
                        guess * _maxNewtonLoops + i, nbguesses * _maxNewtonLoops, 0, 0, ref _userAbort))
                            return false;
                    // The solution goes into _delta, and the condition number is stored for
                    // LastConditionNumber.
                    if (!_j.SvdSolve(_f, _delta, ref _lastConditionNumber))
                        return false;
                    if (!FireProgressEvent(AsiProgressEventArgs.AsiProgressEventState.MatrixSolveEnd, 
                        guess * _maxNewtonLoops + i, nbguesses * _maxNewtonLoops, 0, 0, ref _userAbort))
                        return false;
                    // The Newton step is the negative of the solution of J·delta = f.
                    _delta = -_delta;
                }
                else
                {
                    // More equations than unknowns: the normal equations JᵀJ·delta = Jᵀf give a
                    // least-squares step, and _fSquare is read as the solution afterwards.
                    if (_j.NbRows > _j.NbCols)
                    {
                        _jt = _j.Transpose();
                        _jSquare = _jt.Multiply(_j);
                        _fSquare = _jt.Multiply(_f);
                        if (!_jSquare.Solve(_fSquare))
                            return false;
                        _delta = -_fSquare;
                    }
                    else
                    {
                        // _f is read as the solution afterwards, so after this point it no longer
                        // holds the residuals.
                        if (!_j.Solve(_f))
                            return false;
                        _delta = -_f;                   
                    }
                }
                NextSolutionVector(ref x, _delta);

                // Convergence is tested after the step is applied, so the returned x includes the
                // final small step.
                if (IsDone(_delta))
                {
                    result = x;
                    // A one-based count: convergence on the first pass reports 1.
                    _numStepsToConverge = i + 1;
                    return true;
                }
            }
            // Without convergence, the last iterate is still returned, together with false.
            result = x;
            return false;
        }

        public int NumStepsToConverge
        {
            get { return _numStepsToConverge; }
        }

        public double LastConditionNumber
        {
            get { return _lastConditionNumber; }
        }

        public void CopyJToLastJ()
        {
            _lastJ = _j.Clone() as AsiMatrix;
        }

        public AsiMatrix LastJ
        {
            get { return _lastJ; }
        }

        public void CopyFToLastF()
        {
            _lastF = _f.Clone() as AsiVectorN;
        }

        public AsiVectorN LastF
        {
            get { return _lastF; }
        }

        /// <summary>
        /// Returns the shared _j instance itself, so the next Solve or CalcJacobian call overwrites
        /// it. Progress aborts are not recorded in UserAbort here.
        /// </summary>
        public AsiMatrix CalcJacobian(AsiVectorN x)
        {
            var userAbort = false;
            if (!_jacobianF.Calculate(this, x, _j, ref _f, ref userAbort))
                return null;
            return _j;
        }

        /// <summary>
        /// Walks a snapshot of the invocation list so a handler that throws can be unsubscribed
        /// while the rest still run. Every handler gets fresh args, and retval and userAbort are
        /// overwritten each time, so the outcome reflects the last handler that returned normally.
        /// With no handlers, the result is true and userAbort is left unchanged.
        /// </summary>
        internal bool FireProgressEvent(AsiProgressEventArgs.AsiProgressEventState state, int iteration, int totalIterations, int matrixElement, int totalMatrixElements, ref bool userAbort)
        {
            var retval = true;
            if (ProgressEvent != null)
            {
                var ie = ProgressEvent.GetInvocationList().GetEnumerator();
                while (ie.MoveNext())
                {
                    var cb = (NewtonRaphsonSolverProgressEvent)(ie.Current);
                    try
                    {
                        var args = new AsiProgressEventArgs(state, iteration, totalIterations, matrixElement, totalMatrixElements);
                        cb(this, args);
                        retval = !args.StopExecution;
                        userAbort = args.StopExecution; // User Abort
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(String.Format("Solver Progress event generated exception: {0}", ex.Message));
                        ProgressEvent -= cb;
                    }
                }
            }

            return retval;
        }
    }
}
