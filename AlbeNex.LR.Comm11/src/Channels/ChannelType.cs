namespace AlbeNex.LR.Comm11.Channels;

#pragma warning disable CS1591 // disable warnings about lack of XML comments

/// <summary>
/// Numbers start at 1, so zero does not name any channel.
/// </summary>
internal enum ChannelType : ushort
{
    LrControl = 1,
    LrApi = 2,
    VideoControl = 3,
    // The names the port map uses (ChannelTypeHelper), one for each channel number above.
    Metrology = LrControl,
    Environment = LrApi,
    Safety = VideoControl,
    GrpcControl = LrApi,
}
