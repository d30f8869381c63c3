using System;

namespace AlbeNex.LR.Comm5
{
    using AlbeNex.LR.Core;
    using AlbeNex.LR.Comm;

    /// <summary>
    /// This class implements firmware version transaction.  Use this to retrieve firmware version information from 
    /// the Indigo or Tesseract.
    /// </summary>
    class TxnVersion : AlbeNex.LR.Comm5.Txn, System.IComparable<TxnVersion>, AlbeNex.LR.Comm.ITxnVersion
    {
        /// <summary>
        /// Four 32-bit values: 4 × 4 = 16 bytes.
        /// </summary>
        private const int c_nBinarySize = sizeof(uint) * 4;

        private uint _nMajorVer;
        private uint _nMinorVer;
        private uint _nRev;
        /// <summary>
        /// Defaults to Release until a constructor or unpacking sets it.
        /// </summary>
        private FirmwareReleaseType _type = FirmwareReleaseType.Release;

        /// <summary>
        /// Construct a TxnVersion instance.
        /// </summary>
        public TxnVersion()
        {
            ClrCode = ClrCode.Version;
        }

        /// <summary>
        /// Construct a TxnVersion instance.
        /// </summary>
        /// <param name="maj">Major version number</param>
        /// <param name="min">Minor version number</param>
        /// <param name="rev">Revision number</param>
        /// <param name="typ">Release type</param>
        public TxnVersion(uint maj, uint min, uint rev, FirmwareReleaseType typ)
            : this()
        {
            MajorVersion = maj;
            MinorVersion = min;
            Revision = rev;
            VerType = typ;
        }

        /// <summary>
        /// Construct a TxnVersion instance.
        /// </summary>
        /// <param name="version">FirmwareVersion instance</param>
        public TxnVersion(FirmwareVersion version)
            : this(version.Major, version.Minor, version.Revision, version.ReleaseType)
        { }
        #region ITxnVersion implementation

        /// <summary>
        /// Get a string representation of this instance.
        /// </summary>
        public override string ToString()
        {
            // For example, "v2.1.7 (Release)". The release type is shown by its enum name.
            return string.Format("v{0}.{1}.{2} ({3})", MajorVersion, MinorVersion, Revision, VerType);
        }

        /// <summary>
        /// Return a short string version in the format "v&lt;Major&gt;.&lt;Minor&gt;.&lt;Revision&gt;".
        /// </summary>
        public string ToStringShort()
        {
            return string.Format("v{0}.{1}.{2}", MajorVersion, MinorVersion, Revision);
        }

        /// <summary>
        /// Get/set the major firmware version.
        /// </summary>
        public uint MajorVersion
        {
            get { return _nMajorVer; }
            set { _nMajorVer = value; }
        }

        /// <summary>
        /// Get/set the minor firmware version.
        /// </summary>
        public uint MinorVersion
        {
            get { return _nMinorVer; }
            set { _nMinorVer = value; }
        }


        /// <summary>
        /// Get/set the firmware revision.
        /// </summary>
        public uint Revision
        {
            get { return _nRev; }
            set { _nRev = value; }
        }
        /// <summary>
        /// Get/set the release type.
        /// </summary>
        public FirmwareReleaseType VerType
        {
            get { return _type; }
            set { _type = value; }
        }
        #endregion
        #region Txn abstract implementation
        /// <summary>
        /// Pack the firmware version information into the supplied packer.
        /// </summary>
        /// <param name="bp">An IBytePacker instance</param>
        internal override void PackMainData(IBytePacker bp)
        {
            // The field order here is the wire format. UnpackMainData reads the fields back in the
            // same order, so a change here must be made there too.
            bp.PackUInt(MajorVersion);
            bp.PackUInt(MinorVersion);
            bp.PackUInt(Revision);
            // The release type travels as its int value. Any enum value the device sends is cast
            // back as is, even one with no named member.
            bp.PackEnum((int)VerType);
        }

        /// <summary>
        /// Unpack Firmware version from the supplied unpacker.
        /// </summary>
        internal override void UnpackMainData(IByteUnpacker bu)
        {
            // Values are assigned in stream order. A short stream fails partway, leaving the
            // earlier fields already overwritten.
            MajorVersion = bu.UnpackUInt();
            MinorVersion = bu.UnpackUInt();
            Revision = bu.UnpackUInt();
            VerType = (FirmwareReleaseType)bu.UnpackEnum();
        }

        #endregion
        #region IComparable Members


        /// <summary>
        /// Orders versions by major, then minor, then revision, then release type, each compared as
        /// a number. So v1.10.0 sorts after v1.9.5, where a string comparison would put it first.
        /// The other version must not be null because its members are read without a check.
        /// </summary>
        public int CompareTo(TxnVersion other)
        {
            int rc = MajorVersion.CompareTo(other.MajorVersion);
            if (rc != 0)
                return rc;

            rc = MinorVersion.CompareTo(other.MinorVersion);
            if (rc != 0)
                return rc;

            rc = Revision.CompareTo(other.Revision);
            if (rc != 0)
                return rc;

            // Release types are ordered by their underlying enum values, not by their names.
            // Reordering the enum members would change this ordering.
            return VerType.CompareTo(other.VerType);
        }


        #endregion

    }
}
