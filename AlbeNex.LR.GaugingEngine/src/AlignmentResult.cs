/*
 * Holds the outcome of an alignment as a leaf Result: the measured transform, its RMS and a list
 * of per-target entries, each pairing a TargetResult with an inclusion flag and an error value.
 * Every setter calls ThrowIfFrozen before writing and takes LockObj for the write, so values can
 * be filled in until the result is frozen.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Target measurement used by an alignment result.
    /// </summary>
    internal class AlignmentResultTargetInfo
    {
        /// <summary>
        /// Values are set only here; the private setters leave no way to change them afterwards.
        /// </summary>
        public AlignmentResultTargetInfo(TargetResult m, bool included, double error)
        {
            Measurement = m;
            Included = included;
            Error = error;
        }

        public TargetResult Measurement { get; private set; }
        public bool Included { get; private set; }
        public double Error { get; private set; }
    }

    /// <summary>
    /// Detailed result of Alignment of a Part or Transform.
    /// </summary>
    internal class AlignmentResult : Result
    {
        public AlignmentResult(Result parent = null)
            : base(parent)
        {
            MeasuredTransform = Transform3D.Identity;
            RMS = 0;
            Name = "Alignment Result";
        }

        public override IEnumerable<Result> Children
        {
            get
            {
                // A new empty list is built on every call, so this result reports no child results
                // and nothing added to the returned list is kept.
                return new List<Result>();
            }
        }

        private List<AlignmentResultTargetInfo> _measurements = new List<AlignmentResultTargetInfo>();

        /// <summary>
        /// Targets used for alignment
        /// </summary>
        public IReadOnlyCollection<AlignmentResultTargetInfo> Measurements
        {
            get
            {
                // Hands out the backing list itself, read without taking LockObj.
                return _measurements;
            }
            set
            {
                ThrowIfFrozen();
                lock (LockObj)
                {
                    // Clearing first makes the setter replace rather than append; a null value
                    // leaves the list empty.
                    _measurements.Clear();

                    if (value != null)
                        _measurements.AddRange(value);
                }
            }
        }

        Transform3D _measuredTransform = Transform3D.Identity;
        /// <summary>
        /// Measured alignment Transform 
        /// </summary>
        public Transform3D MeasuredTransform
        {
            get
            {
                // Reads under the same lock as the setter, so a read cannot run during a write.
                lock (LockObj)
                {
                    return _measuredTransform;
                }
            }
            set
            {
                ThrowIfFrozen();
                lock (LockObj)
                {
                    _measuredTransform = value;
                }
            }
        }

        double _rms;
        /// <summary>
        /// Gets/sets alignment Result RMS
        /// </summary>
        public double RMS
        {
            get
            {
                lock (LockObj)
                {
                    return _rms;
                }
            }
            set
            {
                ThrowIfFrozen();
                lock (LockObj)
                {
                    _rms = value;
                }
            }
        }

    }
}
