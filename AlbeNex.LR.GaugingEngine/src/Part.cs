using AlbeNex.LR.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Physical part on which measurements are performed.
    /// 
    /// Conveys alignment requirements per part, primarily beacuse they are measured per part.
    /// </summary>
    internal class Part : IHasGuid
    {
        public Part() : this(null, null, null) { }

        /// <summary>
        /// Null feature lists give empty collections. The inputs are copied, so later changes to
        /// the caller's sequence do not reach the part.
        /// </summary>
        public Part(string name, IEnumerable<IAlignmentFeature> alignmentFeatures, IEnumerable<IMeasurementFeature> measurementFeatures)
        {
            Guid = Guid.NewGuid();

            Name = name;

            AlignmentFeatures = alignmentFeatures == null ? null : alignmentFeatures.ToList();
            MeasurementFeatures = measurementFeatures == null ? null : measurementFeatures.ToList();
        }

        public string Name { get; private set; }

        private List<IAlignmentFeature> _alignmentFeatures = new List<IAlignmentFeature>();
        /// <summary>
        /// Features that are used to transform the world coordinate frame to the coordinate frame
        /// of the part measurements.
        /// </summary>
        public IReadOnlyCollection<IAlignmentFeature> AlignmentFeatures
        {
            // Callers get a read-only view, and the lists change only through the constructor.
            get { return _alignmentFeatures.AsReadOnlyCollection(); }
            private set
            {
                _alignmentFeatures.Clear();

                if (value != null)
                    _alignmentFeatures.AddRange(value);
            }
        }

        private List<IMeasurementFeature> _measurementFeatures = new List<IMeasurementFeature>();
        /// <summary>
        /// Features that will be measured once alignment is satisiifed.
        /// </summary>
        public IReadOnlyCollection<IMeasurementFeature> MeasurementFeatures
        {
            get { return _measurementFeatures.AsReadOnlyCollection(); }
            private set
            {
                _measurementFeatures.Clear();

                if (value != null)
                    _measurementFeatures.AddRange(value);
            }
        }

        /// <summary>
        /// Unique identifier of the part.
        /// </summary>
        public Guid Guid { get; private set; }
    }
}
