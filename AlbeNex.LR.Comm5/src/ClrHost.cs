using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
#if COMM5
using AlbeNex.LR.Core5;
#else
using AlbeNex.LR.Core6;
#endif
using System;
using System.Net;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// One host as exchanged in broadcast records; ToBytes and FromBytes must keep the same field
    /// order and widths.
    /// </summary>
    internal class ClrHost : IClrHost, IBinaryMsg
    {
#if !COMM5
        /// <summary>
        /// Why a host in a host list may not be picked: already in use by another client,
        /// already selected here, or its record is not usable.
        /// </summary>
        [Flags]
        internal enum HostStatus
        {
            None = 0,
            InUse = 1,
            Selected = 2,
            Invalid = 4
        }
#endif

        #region Fields
        public const HostType AllTypes = (HostType)62;

        /// <summary>
        /// Wire record layout: 32-byte address text, 128-byte name text, then five 4-byte ints,
        /// giving 180 bytes in all.
        /// </summary>
        public const int c_nBinarySize = 32 + 128 + 5 * sizeof(Int32);
        private IPAddress _ip;
        private string _strHostName;
        private int _nPort;
        private HostType _nStatus;
        #endregion

        #region Constructors
        public ClrHost()
        {
        }

        /// <summary>
        /// Field-by-field copy; the IPAddress instance is shared with the source, not duplicated.
        /// </summary>
        public ClrHost(ClrHost from)
        {
            _ip = from._ip;
            _strHostName = from._strHostName;
            _nPort = from._nPort;
            _nStatus = from._nStatus;
        }

        /// <summary>
        /// With bInit set, describes the local machine using the first address DNS returns for its
        /// own name, or loopback if there is none.
        /// </summary>
        public ClrHost(bool bInit)
        {
            if (bInit)
            {
                _strHostName = Dns.GetHostName();
                IPAddress[] ipv4list = Dns.GetHostAddresses(_strHostName);
                if (ipv4list.Length > 0)
                    _ip = ipv4list[0];
                else
                    _ip = IPAddress.Loopback;
                _nStatus = HostType.Available;            
            }
        }

        public ClrHost(IPAddress addr, int port, string strName, HostType status)
        {
            _ip = addr;
            _nPort = port;
            _strHostName = strName;
            _nStatus = status;
        }
        
        public ClrHost(byte[] bytes)
        {
            FromBytes(bytes);
        }
        #endregion

        #region Properties
        public virtual IPAddress IPAddr
        {
            set 
            {
                _ip = value;
            }
            get
            {
                return _ip;
            }
        }

        public virtual int Port
        {
            set 
            {
                _nPort = value;
            }
            get
            {
                return _nPort;
            }
        }

        public virtual HostType Status
        {
            set 
            {
                _nStatus = value;
            }
            get
            {
                return _nStatus;
            }
        }

        public virtual string HostName
        {
            set
            {
                lock (this)
                {
                    _strHostName = value;
                }
            }
            get
            {
                return _strHostName;
            }
        }

        public virtual int MsgSize
        {
            get { return c_nBinarySize; }
        }
        #endregion

        #region Methods
        public virtual byte[] ToBytes()
        {
            lock (this)
            {
                // A null address is packed as empty text, which FromBytes reads back as
                // IPAddress.None.
                string sHostAddress = (_ip != null ? _ip.ToString() : "");  // for ipv4 or ipv6
                IBytePacker bp = new BytePacker(MsgSize);
                // Pack the bytes
                bp.PackString(sHostAddress, 32);
                bp.PackString(_strHostName, 128);
                // pack 5 DWORDS
                bp.PackInt(_nPort);
                // Only port and status carry data; the last three ints are zero padding so the
                // record stays at MsgSize.
                bp.PackEnum((int)_nStatus);
                bp.PackZeros(sizeof(int) * 3);
                return bp.Bytes();
            }
        }
       
        public virtual void FromBytes(byte[] bytes)
        {
            lock (this)
            {
                // A short buffer is ignored silently and leaves every field as it was.
                if (bytes.Length < MsgSize)
                    return;
                IByteUnpacker bup = new ByteUnpacker(bytes);
                string sHostAddress = bup.UnpackString(32);
                if (sHostAddress.Length >= 7)
                {
                    try
                    {
                        _ip = IPAddress.Parse(sHostAddress);
                    }
                    catch (Exception)
                    {
                        // Unparseable address text also maps to IPAddress.None instead of failing
                        // the whole record.
                        _ip = IPAddress.None;
                    }
                }
                else
                    _ip = IPAddress.None;

                _strHostName = bup.UnpackString(128);
                _nPort = bup.UnpackInt();
                _nStatus = (HostType)bup.UnpackEnum();
                bup.Close();
            }
        }

        #endregion
    }
}
