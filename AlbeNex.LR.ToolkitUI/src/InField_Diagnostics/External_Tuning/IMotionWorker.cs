/*
 * Declares the motion controller modes, a disposable motion worker contract and the enums that
 * label chart axes and motion types. The worker exposes Initialize with an Initialized flag, data
 * import and export, and motion commands (move, step, jitter, W-scan, spiral) that each return a
 * ClrError. It also offers a streaming toggle alongside started and stopped events. Every member
 * of the last four enums except Noisy carries a Description attribute for display text.
 */
using System;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    internal enum MotionControllerType
    {
        /// <summary>
        /// Unknown is pinned to -1, so by implicit numbering Mei takes 0 and NM takes 1.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// MEI standard stream messages mode; cannot stream position and servo error simultaneously
        /// </summary>
        Mei,
        /// <summary>
        /// Proprietary messages mode; message support only available beginning with PCCU and NMS 6.1.2
        /// </summary>
        NM
    };

    internal interface IMotionWorker : IDisposable
    {
        bool Initialize();

        bool Initialized { get; }

        ClrError ImportData( string file );

        void ExportData( string file );

        bool DataAvailableForExport { get; }

        ClrError Move( AzElFsMotion position );

        ClrError Step( AzElFsMotion position );

        ClrError Jitter( int dwellTimeMSEC );

        ClrError WScan( double width, double height, int lineCount );

        ClrError Spiral( double lineSpacing, double pointSpacing );

        void Stop();

        ClrError SetStreamingMode( bool startStreaming );

        event EventHandler OnStreamingStarted;

        event EventHandler OnStreamingStopped;

        MotionSettings Settings { get; }

    }

    /// <summary>
    /// With no explicit values, Az is 0 through AzElFs at 4, and combined options follow the single
    /// axes.
    /// </summary>
    internal enum NmMotionChartOption
    {
        [System.ComponentModel.Description( "Azimuth" )]
        Az,
        [System.ComponentModel.Description( "Elevation" )]
        El,
        [System.ComponentModel.Description( "Focus stage" )]
        Fs,
        [System.ComponentModel.Description( "Azimuth and Elevation" )]
        AzEl,
        [System.ComponentModel.Description( "Azimuth, Elevation, and Focus Stage" )]
        AzElFs
    };

    /// <summary>
    /// PointToPoint is pinned to 0, so the rest number 1 through 6 in declared order, and Noisy, at
    /// 6, has no Description.
    /// </summary>
    internal enum MotionType
    {
        [System.ComponentModel.Description( "Point To Point" )]
        PointToPoint = 0,
        [System.ComponentModel.Description( "Step" )]
        Step,
        [System.ComponentModel.Description( "Jitter" )]
        Jitter,
        [System.ComponentModel.Description( "Spiral" )]
        Spiral,
        [System.ComponentModel.Description( "W-Scan" )]
        WScan,
        [System.ComponentModel.Description( "Stream" )]
        Stream,
        Noisy
    };

    /// <summary>
    /// AzEl is 0 and Fs is 1; azimuth and elevation form one motion here, unlike MeiMotionType,
    /// which lists them separately.
    /// </summary>
    internal enum NmMotionType
    {
        [System.ComponentModel.Description( "Azimuth and Elevation" )]
        AzEl = 0,
        [System.ComponentModel.Description( "Focus Stage" )]
        Fs
    };

    internal enum MeiMotionType
    {
        [System.ComponentModel.Description( "Azimuth" )]
        Az,
        [System.ComponentModel.Description( "Elevation" )]
        El,
        [System.ComponentModel.Description( "Focus Stage" )]
        Fs,
    };
}
