/*
 * Declares three contracts for binary messages: a message that reports MsgSize and converts itself
 * to and from a byte array, a packer that writes typed fields and returns the result from Bytes,
 * and an unpacker that reads typed fields back. Packer and unpacker both expose Location, IsFull
 * and Close.
 */
using System;

namespace AlbeNex.LR.Core
{
    internal interface IBinaryMsg
    {
        int MsgSize { get; }
        byte[] ToBytes();
        void FromBytes(byte[] bytes);
    }

    internal interface IBytePacker
    {
        int Location { get; }
        void PackZeros(int qty);
        void PackByte(byte val);
        void PackString(string str, int maxlen);
        void PackUTF8String(string str, int maxlen);
        void PackUInt(uint val);
        void PackInt(int val);
        void PackEnum(int val);
        void PackBytes(byte[] bytes);
        /// <summary>
        /// Writes a whole IBinaryMsg into this stream; IByteUnpacker has no matching member, only
        /// UnpackBytes with an explicit count.
        /// </summary>
        void PackMsg(IBinaryMsg msg);
        void PackDouble(double r);
        void PackFloat(float f);
        void PackBOOL(bool b);
        void PackBool(bool b);
        void PackDateTimeAsDouble(DateTime tm);
        bool IsFull { get; }
        void Close();
        byte[] Bytes();
    }

    internal interface IByteUnpacker
    {
        int Location { get; }
        void UnpackZeros(int qty);
        string UnpackString(int maxlen);
        string UnpackString(int maxlen, bool nullterm);
        string UnpackUTF8String(int maxlen);
        string UnpackUTF8String(int maxlen, bool nullterm);
        uint UnpackUInt();
        byte UnpackByte();
        int UnpackInt();
        uint UnpackEnum();
        double UnpackDouble();
        float UnpackFloat();
        DateTime UnpackDateTimeAsDouble();
        bool UnpackBOOL();
        bool UnpackBool();
        byte[] UnpackBytes(int nCnt);
        bool IsFull { get; }
        void Close();
    }
}
