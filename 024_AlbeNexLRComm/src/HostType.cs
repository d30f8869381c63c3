namespace AlbeNex.LR.Comm
{
    using System;

    /// <summary>
    /// Flags enum, so values combine, for example Clr300 | WarmingUp is 32 + 4096 = 4128. Values
    /// 128 and 256 are not used.
    /// </summary>
    [Flags]
    internal enum HostType
    {
        /// <summary>
        /// Available is zero, so HasFlag(Available) is true for every value. Compare with equality
        /// instead.
        /// </summary>
        Available = 0,

        Unavailable = 1,
    
        Emulator = 2,
    
        Clr100 = 4,
    
        Clr200 = 8,
    
        Clr250 = 16,
    
        Clr300 = 32,
    
        Clr400 = 64,

        Proxy = 512,
    
        Undefined = 1024,
    
        Initializing = 2048,
    
        WarmingUp = 4096,

        // Spellings the simulated host (046 Simulator6) uses: the availability and simulated flags
        // are the ones above; the others are flags of their own.
        ACS_FREE = Available,
        ACS_BUSY = Unavailable,
        SIMULATED = Emulator,
        HOST_ALWAYS_ONLY = 128,
        ACS_SURFACE = 256,
        Rz100 = 8192,
        Rz600 = 16384,
        Rz6600 = 32768,
        e_Hexapod = 65536
    }
}
