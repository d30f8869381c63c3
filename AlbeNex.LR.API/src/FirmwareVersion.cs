using System.Linq;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// Struct used to define a firmware version (2.1.10 release)
    /// </summary>
    public struct FirmwareVersion
    {
        /// <summary>
        /// Scanner type
        /// </summary>
        public ScannerType ScannerType { get; private set; }

        /// <summary>
        /// Firmware major version
        /// </summary>
        public uint Major { get; private set; }

        /// <summary>
        /// Firmware minor version
        /// </summary>
        public uint Minor { get; private set; }

        /// <summary>
        /// Firmware revision
        /// </summary>
        public uint Revision { get; private set; }

        /// <summary>
        /// Relase type (Release, Beta, Alpha...)
        /// </summary>
        public FirmwareReleaseType ReleaseType { get; private set; }


        /// <summary>
        /// Init with default values.
        /// </summary>
        /// <param name="from"></param>
        internal FirmwareVersion( Core.FirmwareVersion from )
            : this()
        {
            // A null source leaves every field at its default: zero versions and the default enum
            // values.
            if( from == null )
            {
                return;
            }

            this.ScannerType = from.ScannerType.ToAPI();
            this.Major = from.Major;
            this.Minor = from.Minor;
            this.Revision = from.Revision;
            this.ReleaseType = from.ReleaseType.ToAPI();
        }


        /// <summary>
        /// Get values as a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Prints, for example, "2.1.10 Release". ScannerType is not included.
            return string.Format( "{0}.{1}.{2} {3}", this.Major, this.Minor, this.Revision, this.ReleaseType.ToString() );
        }
    }
}
