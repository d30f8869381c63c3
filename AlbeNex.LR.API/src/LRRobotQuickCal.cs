using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Comm = AlbeNex.LR.Comm;
using MathLib = AlbeNex.LR.MathLib;
using Controller6 = AlbeNex.LR.Controller6;
using RobotQuickCal = AlbeNex.LR.Controller6.RobotQuickCal;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// Wraps the core robot quick calibration workflow.
    /// </summary>
    internal class LRRobotQuickCal : IDisposable
    {
        /// <summary>
        /// The wrapper does not own the controller and never disposes it; only the context is
        /// released in Dispose.
        /// </summary>
        private LRController _controller;
        private RobotQuickCal.RobotQuickCalContext _context;
        private bool _applied;
        /// <summary>
        /// Set only after a confidence value has been computed without an exception;
        /// ApplyRobotQuickCalParameters reads it to decide whether to compute first.
        /// </summary>
        private bool _computed;
        private bool disposedValue;

        /// <summary>
        /// Constructs the workflow for the given controller.
        /// </summary>
        public LRRobotQuickCal(LRController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// Creates a default settings object.
        /// </summary>
        public ILRRobotQuickCalSettings MakeRobotQuickCalSettings()
        {
            return new CLRRobotQuickCalSettings();
        }

        /// <summary>
        /// Initializes the calibration context with the given settings, points and radius.
        /// </summary>
        public void InitializeRobotQuickCal(ILRRobotQuickCalSettings settings, IEnumerable<Point3D> points, double radius)
        {
            try
            {
                // Null settings fall back to the default target type, so callers may omit them.
                settings = settings ?? new CLRRobotQuickCalSettings();
                // The controller's IController is cast to ClrController; any other implementation
                // throws here, and the catch below turns that into an API exception.
                _context = new RobotQuickCal.RobotQuickCalContext((Controller6.ClrController)_controller.IController,
                                                                  ConversionExtensions.ToApiPointCollection(points),
                                                                  (RobotQuickCal.RobotQuickCalTargetType)settings.TargetType, radius, true);
                // Handlers are attached to each new context and detached in Dispose. Calling this
                // method a second time replaces _context without detaching or disposing the
                // earlier one.
                _context.OnProgress += LRRobotQuickCal_OnProgress;
                _context.OnViewComplete += LRRobotQuickCal_OnViewComplete;
                _computed = false;
                disposedValue = false;
            }
            catch (Exception e)
            {
                throw LRErrorSupport.ToAPIException(e, null);
            }
        }

        /// <summary>
        /// Measures a calibration view, optionally using the given transform.
        /// </summary>
        public async Task MeasureRobotQuickCalAsync(Transform3D? transform)
        {
            try
            {
                // Every public step after initialization needs a context. This check also fires
                // after Cancel or Dispose, because those set _context to null.
                if (_context == null)
                {
                    throw new Exception("RobotQuickCal Context not initialized.");
                }
                MathLib.AsiTransformationMatrix matrix = null;
                // A null transform passes a null matrix to the core measurement call.
                if (transform.HasValue)
                {
                    matrix = transform.Value.ToInternalTransform();
                }
                await _context.MeasureRobotQuickCalViewAsync(matrix, null);
            }
            catch (Exception e)
            {
                throw LRErrorSupport.ToAPIException(e, null);
            }
        }

        /// <summary>
        /// Computes and returns the confidence value of the calibration.
        /// </summary>
        public double GetRobotQuickCalConfidenceValue()
        {
            try
            {
                if (_context == null)
                {
                    throw new Exception("RobotQuickCal Context not initialized.");
                }
                // _computed changes only after this call returns, so a failed computation leaves
                // the flag false.
                double confidence = _context.GetRobotQuickCalConfidenceValue();
                _computed = true;
                return confidence;
            }
            catch (Exception e)
            {
                // A failed computation clears the flag, so the next apply computes again instead
                // of trusting an earlier result.
                _computed = false;
                throw LRErrorSupport.ToAPIException(e, null);
            }
        }

        /// <summary>
        /// Applies the computed calibration parameters, computing them first if needed.
        /// </summary>
        public bool ApplyRobotQuickCalParameters()
        {
            try
            {
                if (_context == null)
                {
                    throw new Exception("RobotQuickCal Context not initialized.");
                }
                // Parameters are always computed before they are applied. The confidence value
                // found here is thrown away; only its side effect on the context matters.
                if (!_computed)
                {
                    _context.GetRobotQuickCalConfidenceValue();
                    _computed = true;
                }
                _context.ApplyRobotQuickCalParameters(null);
                // The method returns true on success and otherwise throws, so it never returns
                // false.
                _applied = true;
                return _applied;
            }
            catch (Exception e)
            {
                // The flag is cleared even when the failure came from the compute step and not
                // from the apply step.
                _applied = false;
                throw LRErrorSupport.ToAPIException(e, null);
            }
        }

        /// <summary>
        /// Cancels the calibration and releases the context.
        /// </summary>
        public void CancelRobotQuickCal()
        {
            try
            {
                // Cancelling is the same as disposing. Afterwards every workflow method throws
                // until InitializeRobotQuickCal is called again.
                Dispose();
            }
            catch (Exception e)
            {
                throw LRErrorSupport.ToAPIException(e, null);
            }
        }

        /// <summary>
        /// Raised when the calibration reports progress.
        /// </summary>
        public event EventHandler<LRRobotQuickCalEventArgs> OnProgress;

        /// <summary>
        /// Raised when a calibration view has been completed.
        /// </summary>
        public event EventHandler<LRRobotQuickCalEventArgs> OnViewComplete;

        private void LRRobotQuickCal_OnProgress(object sender, RobotQuickCal.RobotQuickCalEventArgs e)
        {
            // The core event data is wrapped in the API type, and this wrapper, not the core
            // context, is passed as the sender.
            OnProgress?.Invoke(this, new LRRobotQuickCalEventArgs(e));
        }

        private void LRRobotQuickCal_OnViewComplete(object sender, RobotQuickCal.RobotQuickCalEventArgs e)
        {
            OnViewComplete?.Invoke(this, new LRRobotQuickCalEventArgs(e));
        }

        /// <summary>
        /// Releases the calibration context.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue is set on release and cleared when the object is initialized again,
            // so a repeated Dispose call does nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_context != null)
                    {
                        // Handlers are detached before the context is disposed, so no late event
                        // reaches this wrapper.
                        _context.OnProgress -= LRRobotQuickCal_OnProgress;
                        _context.OnViewComplete -= LRRobotQuickCal_OnViewComplete;
                        _context.Dispose();
                        _context = null;
                    }
                    // Both flags are reset so that no state carries over to a later context.
                    _applied = _computed = false;
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Releases the calibration context.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
