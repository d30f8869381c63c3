/*
 * Maps each stream type to its fixed TCP port through a static table, exposed as an extension
 * method on StreamType.
 */
using System.Collections.Generic;


namespace AlbeNex.LR.Comm11.Messaging
{
    internal static class StreamTypeHelper
    {
        private static readonly Dictionary<StreamType, int> StreamTypeToPort = new Dictionary<StreamType, int>()
        {
            { StreamType.Live, 41028 },
            { StreamType.WorldPtCloud, 41001 },
            { StreamType.MeasD, 41002 },
            { StreamType.Feature, 41003 },
            { StreamType.Track, 41004 },
            { StreamType.Pose, 41005 },
            { StreamType.ScanSampling, 41006 },
            { StreamType.RoiSampling, 41007 },
            { StreamType.EdgeSampling, 41008 },
            { StreamType.Sampling, 41009 },
            { StreamType.PhotoSampling, 41010 },
            { StreamType.Reconfig, 42001 }
        };

        public static int GetPort(this StreamType streamType)
        {
            // The dictionary indexer throws KeyNotFoundException for any stream type not in the
            // table.
            return StreamTypeToPort[streamType];
        }
    }
}
