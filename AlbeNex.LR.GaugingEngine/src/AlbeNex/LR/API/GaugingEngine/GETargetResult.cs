using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AlbeNex.LR.GaugingEngine;

namespace AlbeNex.LR.API.GaugingEngine
{
    /// <summary>
    /// Public result for one target, linked to its target by TargetGuid.
    /// </summary>
    public class GETargetResult
    {
        public Guid Guid { get; internal set; }
        public Guid TargetGuid { get; internal set; }
		public bool? Success { get; internal set; }
        public string ErrorMessage { get; internal set; }
		public Dictionary<string, object> OutputGeometry { get; private set; }

        internal GETargetResult(TargetResult result)
        {
            Guid = result.Guid;
            TargetGuid = result.Target.Guid;
            Success = result.Success;
            ErrorMessage = result.ErrorMessage;
			OutputGeometry = new Dictionary<string, object>();

            // get all output properties
			foreach (var property in result.GetType().GetProperties())
			{
				var attr = property.GetCustomAttribute<GEAPIOutputGeometryAttribute>();
				if (attr != null)
				{
					// Values are stored as returned by the getters.
					OutputGeometry[attr.APIName] = property.GetGetMethod(true).Invoke(result, null);
				}
			}

            // special contract for scan data. Expose data in cartesian coordinates to be 
            // consistent with API input coordinate convention, as a list of arrays in format:
            // [X, Y, Z, Quality, Index]
            lock (result.LockObj)
            {
                if (result.ScanData != null && result.ScanData.Count > 0)
                {
                    // Each point becomes [X, Y, Z, Quality, Index], converted from
                    // azimuth/elevation/range.
                    OutputGeometry["ScanData"] = result.ScanData.GetScanDataAERQI().Select(pt => { var xyz = ((AzElRange)pt).ToPoint3D(); return new double[] { xyz.X, xyz.Y, xyz.Z, pt.Quality, pt.Index }; }).ToList();
                }
            }
        }
    }
}
