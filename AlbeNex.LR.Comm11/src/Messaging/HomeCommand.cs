using AlbeNex.LR.Comm11.Messaging;

#pragma warning disable CS1591 // disable warnings about lack of XML comments

namespace AlbeNex.LR.Comm11.Messaging;

/// <summary>
/// HomeAll at 0 covers all axes; the other values pick one mirror or separator.
/// </summary>
internal enum HomeCommand : int
{
    HomeAll = 0,
    HomeAz = 1, // < Requests AZ mirror to move to its home switch position, resets mirror position
    HomeEl = 2, // < Requests EL mirror to move to its home switch position, resets mirror position
    HomeFs = 3, // < Requests FS mirror to move to its home switch position, resets mirror position
    AzSeparation = 4, // < Requests AZ separator to move to its home switch position, resets mirror position
    ElSeparation = 5, // < Requests EL separator to move to its home switch position, resets mirror position
}
