using System;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// Data sinks subscribe to motion data that may be exported or used to update a chart.
    /// </summary>
    internal interface IMotionDataHandler
    {
        /// <summary>
        /// Attaches a source of motion data
        /// </summary>
        void AttachSource( IMotionSource source );

        /// <summary>
        /// Closes all sinks and stops them from receiving motion data
        /// </summary>
        void CloseSinks();

        /// <summary>
        /// Starts a stream of motion data
        /// </summary>
        bool StartStream( MotionSettings motionSettings );

        /// <summary>
        /// Stops a stream of motion data
        /// </summary>
        void StopStream();

        /// <summary>
        /// Occurs after a motion data stream completes
        /// </summary>
        event EventHandler OnStreamStopped;

        /// <summary>
        /// Export data modifier, true if filter is on and we have a
        /// list of filtered data (along with original data)
        /// </summary>
        bool DataAvailableForExport { get; }

        /// <summary>
        /// Exports position and time data to a CSV file
        /// </summary>
        void ExportToFile( MotionSettings motionSettings, string file );
    }

    /// <summary>
    /// Sources raise OnMotionSourceUpdate per batch; UpdateComplete turns true once motion has
    /// finished.
    /// </summary>
    internal interface IMotionSource
    {
        /// <summary>
        /// Occurs when a new batch of motion data is available
        /// </summary>
        event EventHandler OnMotionSourceUpdate;


        /// <summary>
        /// True if motion is complete
        /// </summary>
        bool UpdateComplete { get; }

        /// <summary>
        /// Starts the class generating motion data
        /// </summary>
        bool Start();

        /// <summary>
        /// Stops the class from generating motion data
        /// </summary>
        void Stop();
    }
}
