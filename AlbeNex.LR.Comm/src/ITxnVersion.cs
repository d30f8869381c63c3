/*
 * Exposes a read-only major, minor and revision number with a firmware release type.
 */
namespace AlbeNex.LR.Comm
{
    using AlbeNex.LR.Core;

    internal interface ITxnVersion : ITxn
    {
        uint MajorVersion { get; }

        uint MinorVersion { get; }

        uint Revision { get; }

        FirmwareReleaseType VerType { get; }
    }
}
