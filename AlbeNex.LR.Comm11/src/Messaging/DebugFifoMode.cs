namespace AlbeNex.LR.Comm11.Messaging;

#region NescEnums
/// <summary>
/// Triplet is 0 and is therefore the default value.
/// </summary>
internal enum DebugFifoMode : int
{
    Triplet = 0, //!< Send triplets of data (default)
    Raw = 1,     //!< Send raw counter values.
    FreqResp = 2 //!< Not Implemented.
}
#endregion
