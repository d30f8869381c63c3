/*
 * Integer codes for video stream control and status, rotation mode, crosshair shape and size,
 * exposure mode, and shutter speed.
 */
namespace AlbeNex.LR.UI10.Video
{
    internal enum G4VideoStreamControlCommand : int
    {
        StartStream = 0,
        StopStream = 1
    }

    internal enum G4VideoStreamStatus : int
    {
        NotStreaming = 0,
        Streaming = 1,
        StreamingNoData = 2
    }

    internal enum G4VideoRotationMode : int
    {
        Disabled = 0,
        EnabledWindowsAzInStream = 1,
        EnabledWindowsAzFromTxn = 2
    }

    internal enum G4VideoCrosshairImage : int
    {
        None = 0,
        X = 1,
        Plus = 2,
        Square = 3,
        Circle = 4,
        TBCircle = 5
    }

    internal enum G4CameraExposureMode : int
    {
        Auto = 0,
        ShutterPriority = 1
    }

    /// <summary>
    /// After Auto = 0 each member takes the next integer, so Manual_1_8 is 1, Manual_1_1000 is 11
    /// and Manual_Custom is 12.
    /// </summary>
    internal enum G4VideoShutterSpeed : int
    {
        Auto = 0,
        Manual_1_8,
        Manual_1_15,
        Manual_1_20,
        Manual_1_30,
        Manual_1_40,
        Manual_1_60,
        Manual_1_125,
        Manual_1_200,
        Manual_1_250,
        Manual_1_500,
        Manual_1_1000,
        Manual_Custom
    }

    internal enum G4VideoTBCrosshairSizes : int 
    {
        None = 0,
        HalfInch = 1,
        OneInch = 2,
        OneAndHalfInch = 3
    }

}
