using System;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm5
{
	/// <summary>
	/// NPM V3.1 transaction base class
	/// </summary>
	abstract class Txn : Comm.ITxn, ICloneable
	{
		/// <summary>
		/// Capacity of the packer used for main data in Clone and IsDataEqual; a subclass whose
		/// main data grows past this must stay within what the packer accepts.
		/// </summary>
		internal const int c_nBinaryDataSize = 128;

		#region member data
		/// <summary>
		/// Success field
		/// </summary>
		private bool _success = true;
		/// <summary>
		/// Transaction id
		/// </summary>
		private int _transId = 0;
		/// <summary>
		/// CLR code
		/// </summary>
		ClrCode _code = ClrCode.Unknown;
		#endregion

		#region properties
		/// <summary>
		/// Whether transaction was successful or not
		/// </summary>
		public bool Success
		{
			get { return _success; }
			set { _success = value; }
		}

		/// <summary>
		/// Transaction id
		/// </summary>
		public int Id
		{
			get { return _transId; }
			set { _transId = value; }
		}

		/// <summary>
		/// Get the clr code
		/// </summary>
		public ClrCode ClrCode
		{
			get { return _code; }
			set { _code = value; }
		}
		#endregion

		/// <summary>
		/// Subclasses must override this to carry out the packing of their main data
		/// </summary>
		/// <param name="bp">byte packer</param>
		abstract internal void PackMainData(Core.IBytePacker bp);

		/// <summary>
		/// Subclasses must override this to carry out the unpacking of their main data
		/// </summary>
		/// <param name="bu">byte unpacker</param>
		abstract internal void UnpackMainData(Core.IByteUnpacker bu);

		/// <summary>
		/// Base version does nothing.  Sub classes override this to carry out the packing
		/// of their auxiliary data.
		/// </summary>
		/// <param name="bp"></param>
		internal virtual void PackAuxData(Core.IBytePacker bp)
		{
		}

		/// <summary>
		/// Returns the number of bytes of auxiliary data
		/// </summary>
		internal virtual int AuxDataSize
		{
			get { return 0; }
		}

		/// <summary>
		/// Base version does nothing.  Sub classes override this to carry out the unpacking
		/// of their auxiliary data.
		/// </summary>
		/// <param name="bu"></param>
		internal virtual void UnpackAuxData(Core.IByteUnpacker bu, int nAuxSize)
		{
		}

        #region client-server support

        /// <summary>
        /// make an exact clone of this txn
        /// </summary>
        /// <returns>clone</returns>
        public object Clone()
        {
            // Pack my data into a byte array so we can unpack it into my clone
            Core.IBytePacker bpk = new Core5.BytePacker(c_nBinaryDataSize);
            // Main and auxiliary data go into separate buffers because UnpackAuxData receives the
            // aux size as its own argument.
            this.PackMainData(bpk);

            // Same for auxiliary data
            Core.IBytePacker bpkAux = null;
            if (this.AuxDataSize > 0)
            {
                bpkAux = new Core5.BytePacker(this.AuxDataSize);
                this.PackAuxData(bpkAux);
            }

            // The clone is built through the parameterless constructor, so every subclass needs
            // one; fields not packed (Success, Id, ClrCode) keep that constructor's values rather
            // than this instance's.
            Txn txnClone = (Txn)Activator.CreateInstance(this.GetType());
            txnClone.UnpackMainData(new Core5.ByteUnpacker(bpk.Bytes()));
            // AuxDataSize is read again from this instance, so its value must not change between
            // packing and this point.
            if (this.AuxDataSize > 0)
            {
                txnClone.UnpackAuxData(new Core5.ByteUnpacker(bpkAux.Bytes()), this.AuxDataSize);
            }

            return txnClone;
        }

        /// <summary>
        /// determine if the contents of two txns are equal
        /// </summary>
        /// <param name="other">other transaction</param>
        /// <returns>true if txns are equal</returns>
        public bool IsDataEqual(Comm.ITxn other)
        {
            Txn txnOther = other as Txn;
            // This cast gives null when other is not a Txn, so callers should pass only Txn
            // instances.
            if (txnOther == null)
                return false;
            if (this.AuxDataSize != txnOther.AuxDataSize)
                return false;

            // Make buffers that can hold main
            Core.IBytePacker bpk1 = new Core5.BytePacker(c_nBinaryDataSize);
            this.PackMainData(bpk1);
            Core.IBytePacker bpk2 = new Core5.BytePacker(c_nBinaryDataSize);
            txnOther.PackMainData(bpk2);

            byte[] bys1 = bpk1.Bytes();
            byte[] bys2 = bpk2.Bytes();
            // Lengths are compared first so that the loop below can index both arrays without
            // running past the shorter one.
            if (bys1.Length != bys2.Length)
                return false;

            for (int i = 0; i < bys1.Length; i++)
            {
                if (bys1[i] != bys2[i])
                    return false;
            }

            // Equal AuxDataSize was checked above, so the aux buffers are expected to be the same
            // length.
            if (this.AuxDataSize > 0)
            {
                // Make buffers that can hold aux
                Core.IBytePacker bpk3 = new Core5.BytePacker(this.AuxDataSize);
                Core.IBytePacker bpk4 = new Core5.BytePacker(this.AuxDataSize);
                this.PackAuxData(bpk3);
                txnOther.PackAuxData(bpk4);

                byte[] bys3 = bpk3.Bytes();
                byte[] bys4 = bpk4.Bytes();
                for (int i = 0; i < bys3.Length; i++)
                {
                    if (bys3[i] != bys4[i])
                        return false;
                }
            }

            return true;
        }
        #endregion

	}
}
