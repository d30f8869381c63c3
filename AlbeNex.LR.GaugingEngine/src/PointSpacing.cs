/*
 * Holds the point-spacing settings for a scan path in one of three modes: one uniform spacing, one
 * spacing per segment, or a custom list of spacings for each segment. Each constructor sets the
 * mode and fills the unused settings with a 0.0001 default or empty lists, so a fresh instance has
 * no null lists. The copy constructor builds new lists so the copy shares no list objects with its
 * source.
 */
using System.Collections.Generic;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// An internal class to manage the grid locations for ScanPath spacing.
    /// </summary>
    internal class PointSpacing
    {
        /// <summary>
        /// Without an argument, the spacing is 0.0001 in Uniform mode.
        /// </summary>
        public PointSpacing(double pointSpacing = 0.0001)
        {
            PointSpacingType    = PointSpacingDefintion.Uniform;
            UniformPointSpacing = pointSpacing;
            UniformPerSegmentPointSpacing = new List<double>();
            CustomPointSpacing  = new List<List<double>>();
        }
        public PointSpacing(IEnumerable<double> perSegmentSpacing)
        {
            PointSpacingType    = PointSpacingDefintion.UniformPerSegment;
            UniformPointSpacing = 0.0001; // Some low acceptable default value
            CustomPointSpacing  = new List<List<double>>();

            // A null sequence gives an empty per-segment list instead of throwing, and the mode
            // stays UniformPerSegment.
            if (perSegmentSpacing != null)
            {
                UniformPerSegmentPointSpacing = new List<double>(perSegmentSpacing);
            }
            else
            {
                UniformPerSegmentPointSpacing = new List<double>();
            }

            CustomPointSpacing  = new List<List<double>>();
        }
        public PointSpacing(IEnumerable<IEnumerable<double>> customSpacing)
        {
            PointSpacingType                = PointSpacingDefintion.Custom;
            UniformPointSpacing             = 0.0001; // Some low acceptable default value
            UniformPerSegmentPointSpacing   = new List<double>();
            CustomPointSpacing              = new List<List<double>>();

            if (customSpacing != null)
            {
                foreach (var ic in customSpacing)
                {
                    // Each inner sequence is copied into its own list, so later changes to the
                    // caller's sequences do not reach this instance.
                    CustomPointSpacing.Add(new List<double>(ic));
                }
            }
            else
            {
                CustomPointSpacing = new List<List<double>>();
            }
        }

        /// <summary>
        /// The other instance is read without a null check, so it must not be null.
        /// </summary>
        public PointSpacing(PointSpacing other)
        {
            this.PointSpacingType = other.PointSpacingType;
            this.UniformPointSpacing = other.UniformPointSpacing;

            UniformPerSegmentPointSpacing = new List<double>();
            // These checks are needed because the list setters are public and can leave either
            // list null.
            if (other.UniformPerSegmentPointSpacing != null)
            {
                UniformPerSegmentPointSpacing.AddRange(other.UniformPerSegmentPointSpacing);
            }

            CustomPointSpacing = new List<List<double>>();
            if (other.CustomPointSpacing != null)
            {
                foreach (var ic in other.CustomPointSpacing)
                {
                    CustomPointSpacing.Add(new List<double>(ic));
                }
            }
        }
        /// <summary>
        /// Uniform is 0, so the default value of this enum is Uniform.
        /// </summary>
        public enum PointSpacingDefintion { Uniform = 0, UniformPerSegment, Custom}
        public PointSpacingDefintion PointSpacingType {get; set;}
        public double UniformPointSpacing { get; set; }
        public List<double> UniformPerSegmentPointSpacing { get; set; }
        public List<List<double>> CustomPointSpacing { get; set; }
    }
}
