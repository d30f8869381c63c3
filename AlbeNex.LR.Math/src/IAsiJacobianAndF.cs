/*
 * Declares contracts around a Newton-Raphson solver: a calculator that fills a Jacobian and a
 * vector f from a fill function at point x, the fill function itself, and progress notification.
 */
using System.Runtime.InteropServices;

namespace AlbeNex.LR.MathLib
{
    internal interface IAsiJacobianAndF
    {
        bool Calculate(IAsiJacobianFillFunc fillFunc, AsiVectorN x, AsiMatrix jacobian, ref AsiVectorN f, ref bool userAbort);

        AsiNewtonRaphsonSolver Solver { set; }
    }
    internal interface IAsiJacobianFillFunc
    {
        double FillFunc(int row, AsiVectorN x);
        AsiVectorN FillFunc(AsiVectorN x);
    }
    /// <summary>
    /// Exposed to COM as a dispatch interface; its method has the same signature as the delegate
    /// below.
    /// </summary>
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    internal interface INewtonRaphsonSolverProgressEvents
    {
        void ProgressEvent(AsiNewtonRaphsonSolver sender, AsiProgressEventArgs e);
    }
    internal delegate void NewtonRaphsonSolverProgressEvent(AsiNewtonRaphsonSolver sender, AsiProgressEventArgs e);
}
