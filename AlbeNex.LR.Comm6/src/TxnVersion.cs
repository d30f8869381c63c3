/*
 * Holds a firmware version (major, minor, revision and release type) as a transaction tagged with
 * the version code, so it can be packed, sent and unpacked by the base transaction machinery. The
 * pack and unpack methods write and read the four fields in the same fixed order. CompareTo orders
 * versions field by field for version checks.
 */
using System;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
internal class TxnVersion : Txn, System.IComparable<TxnVersion>, ITxnVersion
{
	public uint MajorVersion
	{
	  get {	  	return this._nMajorVer;	  }
		set { this._nMajorVer = value;	 }
	}

	public uint MinorVersion
	{
    get { 	return this._nMinorVer;}
		set { this._nMinorVer = value;}
	}

	public uint Revision
	{
		get {		return this._nRev;	}
		set	{		this._nRev = value;	}
	}

	public FirmwareReleaseType VerType
	{
		get { 	return this._type; 		}
		set	{this._type = value;	}
	}

	public TxnVersion()
	{
		// Every other constructor chains here through this(), so each instance carries the version
		// code before its fields are set.
		this.ClrCode = ClrCode.ClrVersion;
	}
	//-------------------------------------------------------------
	public TxnVersion(uint maj, uint min, uint rev, FirmwareReleaseType typ) : this()
	{
		MajorVersion = maj;
		MinorVersion = min;
		Revision	 = rev;
		VerType	 = typ;
	}

	//-------------------------------------------------------------
	public TxnVersion(FirmwareVersion version) : this()
	{
		MajorVersion = version.Major;
		MinorVersion = version.Minor;
		Revision = version.Revision;
		VerType = version.ReleaseType;
	}
	//-------------------------------------------------------------
	public override string ToString()
	{
		// For 1, 2, 3 with the default release type this gives "v1.2.3 (Unknown)".
		return System.String.Format("v{0}.{1}.{2} ({3})",
		                            MajorVersion,
		                            MinorVersion,
		                            Revision,
		                            VerType);
	}
	//-------------------------------------------------------------
	public string ToStringShort()
	{
		return System.String.Format("v{0}.{1}.{2}", MajorVersion, MinorVersion, Revision);
	}
	//-------------------------------------------------------------
	internal override void PackMainData(IBytePacker bp)
	{
	    // This order must match UnpackMainData exactly, or the fields are read into the wrong
	    // properties.
	    bp.PackUInt(MajorVersion );
	    bp.PackUInt(MinorVersion );
	    bp.PackUInt(Revision );
	    // The release type goes over the wire as its Int32 enum value and is cast back on unpack.
	    bp.PackEnum((Int32)VerType );
	}

	//-------------------------------------------------------------
	internal override void UnpackMainData(IByteUnpacker bu )
	{
		MajorVersion = bu.UnpackUInt ();
		MinorVersion = bu.UnpackUInt ();
		Revision		 = bu.UnpackUInt ();
		VerType			 = (FirmwareReleaseType)bu.UnpackEnum ();
	}

	/// <summary>
	/// Fields are compared in priority order and the first difference wins: v2.0.0 against v1.9.9
	/// returns positive at the major step. A null other throws.
	/// </summary>
	public int CompareTo(TxnVersion other)
	{
		int diff = this.MajorVersion.CompareTo(other.MajorVersion);
		if (diff != 0)
			return diff;
		diff = this.MinorVersion.CompareTo(other.MinorVersion);
		if (diff != 0)
			return diff;
		diff = this.Revision.CompareTo(other.Revision);
		if (diff != 0)
			return diff;
		// Equal numbers fall back to the release type's underlying enum order.
		return this.VerType.CompareTo(other.VerType);
	}
	uint _nMajorVer;
	uint _nMinorVer;
	uint _nRev;

	/// <summary>
	/// Firmware release type (alpha, beta, etc...)
	/// </summary>
	FirmwareReleaseType _type = FirmwareReleaseType.Unknown;
	private const int c_nBinarySize = 16;
}
}
