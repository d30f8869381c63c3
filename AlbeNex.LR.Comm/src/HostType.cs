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

        // Spellings the simulated host (Simulator6) uses: availability, simulated and the
        // scanner classes (G3 scanners Rz100, G4 Rz600, others Rz6600) are the flags above; the
        // others are flags of their own.
        ACS_FREE = Available,
        ACS_BUSY = Unavailable,
        SIMULATED = Emulator,
        Rz100 = Clr300,
        Rz600 = Clr400,
        Rz6600 = Clr200,
        HOST_ALWAYS_ONLY = 128,
        ACS_SURFACE = 256,
        e_Hexapod = 65536
    }
}
