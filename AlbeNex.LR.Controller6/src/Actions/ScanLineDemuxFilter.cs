using System;
using System.Collections.Generic;
using AlbeNex.LR.Common;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller6.Actions
{
    internal abstract class ScanLineDemuxBaseFilter : IScanLineDemuxFilter
    {
        #region Definitions

        /// <summary>
        /// A segment in a flat plane, with azimuth as X and elevation as Y; range is dropped.
        /// </summary>
        protected class LineSegment
        {
            private AsiLine _line;
            private double _length;

            public LineSegment(AzElRange ptStart, AzElRange ptEnd)
            {
                AsiPoint3D pt1 = new AsiPoint3D(ptStart.Az, ptStart.El, 0), pt2 = new AsiPoint3D(ptEnd.Az, ptEnd.El, 0);
                _line = new AsiLine(pt1, new AsiUnitVector3D(pt1, pt2));
                _length = pt1.Distance(pt2);
            }
            /// <summary>
            /// Treats the point as on the segment when its distance from the infinite line is below
            /// epsilon and its projection onto the unit direction lies within [-epsilon, length +
            /// epsilon]. For example, with segment (0,0)-(1,0), epsilon 0.0001 and point (0.5,
            /// 0.00005), the distance is 0.00005 and the projection is 0.5, so this returns true
            /// with nearStart and nearEnd both false.
            /// </summary>
            public bool IsPointOnLine(AsiPoint3D point, double epsilon, out bool nearStart, out bool nearEnd)
            {
                _line.ClosestPoint(point);
                // check for near the line
                double distance = _line.Distance(point);
                // and that it intersects the line segment
                double alongLine = new AsiVector3D(_line.Point, point).Dot(_line.Vector);
                bool bLine = distance < epsilon && alongLine >= -epsilon && alongLine <= _length + epsilon;

                nearStart = bLine && point.Distance(_line.Point) < epsilon;
                // The end point is rebuilt as the start plus the unit direction scaled by the
                // stored length.
                nearEnd = bLine && point.Distance(_line.Point + new AsiVector3D(_line.Vector)*_length) < epsilon;

                return bLine;
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Segments from all lines are appended in path order, so a position in this list counts
        /// segments across the whole path, not input lines.
        /// </summary>
        protected List<LineSegment> _scanLines = new List<LineSegment>();
        private double _epsilon = 0.0001;
        #endregion

        #region IScanLineDemuxFilter Interface

        public abstract int GetScanLineFor(AzElRange aer, int scanLineIndex);

        /// <summary>
        /// Throws for a null or empty path or for any line with fewer than 2 points; a line of n
        /// points adds n-1 segments.
        /// </summary>
        public virtual void InitPath(List<List<ScanPathAction.ScanPathPoint>> path)
        {
            if (path == null || path.Count < 1)
            {
                MError.Throw("InvalidArgument");
            }

            foreach(List<ScanPathAction.ScanPathPoint> points in path)
            {
                if (points.Count < 2)
                {
                    MError.Throw("InvalidArgument");
                }
                for (int i = 0; i < points.Count - 1; ++i)
                {
                    _scanLines.Add(new LineSegment(points[i].Point, points[i+1].Point));
                }
            }
        }

        public double AngularTrackingEpsilon 
        {
            get
            {
                return _epsilon;
            }

            set
            {
                _epsilon = value;
            }
        }
        #endregion 
    }

    
    internal class ScanLineDemuxProximityFilter : ScanLineDemuxBaseFilter
    {
        #region Members

        /// <summary>
        /// The segment now being tracked; _nextLine is its successor, or null once the last segment
        /// is current.
        /// </summary>
        private LineSegment _currentLine = null;
        private LineSegment _nextLine = null;
        private int _currentIndex = 0;

        #endregion

        #region IScanLineDemuxFilter Interface
	    public override void InitPath(List<List<ScanPathAction.ScanPathPoint>> path)
	    {
            base.InitPath(path);
            
	        // Index 0 exists because the base InitPath has thrown unless there is at least one
	        // segment.
	        _currentLine = _scanLines[0];
	        if (_scanLines.Count > 1)
	        {
	            _nextLine = _scanLines[1];
	        }
	    }

        /// <summary>
        /// Given a point, return the scan line index for the point.
        /// </summary>
        /// <remarks>
        /// The current scan line is checked first, then the next one.
        /// If neither matches, -1 will be returned.
        /// </remarks>
        public override int GetScanLineFor(AzElRange aer, int scanLineIndex)
        {
            // Range is discarded and the scanLineIndex argument is not used by this filter.
            AsiPoint3D pt = new AsiPoint3D(aer.Az, aer.El, 0);
            // Check out current line
            if (_currentLine.IsPointOnLine(pt, AngularTrackingEpsilon, out var bStart, out var bEnd))
            {
                return _currentIndex;
            }
            else if (_nextLine != null && _nextLine.IsPointOnLine(pt, AngularTrackingEpsilon, out bStart, out bEnd))
            {
                // Only one step forward is possible per call. A point that matches neither segment
                // returns -1 and leaves the state as it was, so a point lying two segments ahead
                // never advances the tracking.
                _currentLine = _nextLine;
                ++_currentIndex;
                // When the new current segment is the last one, _nextLine becomes null and later
                // points can only match that segment.
                if (_currentIndex < _scanLines.Count - 1)
                {
                    _nextLine = _scanLines[_currentIndex + 1];
                }
                else
                {
                    _nextLine = null;
                }
                return _currentIndex;
            }
            return -1;
        }
        #endregion 
    }

    internal class ScanLineDemuxNullFilter : ScanLineDemuxBaseFilter
    {
        #region IScanLineDemuxFilter Interface

        public override int GetScanLineFor(AzElRange aer, int scanLineIndex)
        {
            return 0;
        }
        #endregion 
    }
    
    internal class ScanLineDemuxEmbeddedFilter : ScanLineDemuxBaseFilter
    {
        #region Constructors

        static ScanLineDemuxEmbeddedFilter()
        {
            _log = LogManager.GetLogger(typeof (ScanLineDemuxEmbeddedFilter));
        }

        #endregion

        #region Members
        private static ILog _log;
        /// <summary>
        /// Holds one entry for each path point that differs from the point before it. The entry is
        /// -1 for the first point of a line, otherwise the running segment count.
        /// </summary>
        private readonly List<int> _indexMap = new List<int>();
        #endregion

        #region IScanLineDemuxFilter Interface
	    public override void InitPath(List<List<ScanPathAction.ScanPathPoint>> path)
	    {
	        if (path == null || path.Count < 1 || path[0].Count < 1)
            {
                MError.Throw("InvalidArgument");
            }

	        // Trace for [[A,B,C],[D,E]]: A gives -1, B gives 0, C gives 1, D gives -1, E gives 2.
	        // After the leading entry is removed the map is [0,1,-1,2]. If D equalled C, D would
	        // be skipped and the map would be [0,1,2].
	        _indexMap.Clear();
	        int currentIndex = 0;

            AzElRange prev = null;
	        // set up map
	        // note there may be times that due to position equality, a "line" contains more than 2 points
	        // the demux methoid must take this into account to simplify the logic
	        foreach (List<ScanPathAction.ScanPathPoint> line in path)
	        {
	            if (line.Count < 2)
	            {
	                MError.Throw("InvalidArgument");
	            }
                for (int i = 0; i < line.Count; ++i)
                {
                    // Points equal to the previous one are skipped, just as CalculatePoints does
                    // when building the points sent to the controller, so map positions line up
                    // with the points the controller receives.
                    if (!AzElRange.SamePoint(prev, line[i].Point))
                    {
                        _indexMap.Add(i == 0 ? -1 : currentIndex);
                    }

                    if (i != 0)
                    {
                        // Counts every non-first point, duplicates included, so values number
                        // segments across the whole path.
                        currentIndex++;
                    }
                    prev = line[i].Point;
                }
            }

            // remove a -1 link,
            _indexMap.RemoveAt(0);
	    }

        /// <summary>
        /// Return the points scanLineIndex value, after applying it to the index map
        /// </summary>
        public override int GetScanLineFor(AzElRange aer, int scanLineIndex)
        {
            // Indexes past the end are clamped to the last map entry.
            scanLineIndex = Math.Min(scanLineIndex, _indexMap.Count - 1);
            if (scanLineIndex < _indexMap.Count)
            {
                return _indexMap[scanLineIndex];
            }
            //should never hit unless something is wonky with the controller
            //log an error and return -1 to be safe
            _log.ErrorFormat("GetScanLineFor Error! scanLineIndex={0}, _indexMap.Count={1}", scanLineIndex, _indexMap.Count);
            return -1;
        }
        #endregion
    }
}
