using System;

namespace AlbeNex.LR.Core6
{
   /// <summary>Helpful structure to decode returned data from Lr firmware</summary>
   internal class BytePeeker
   {
      /// <summary>Creates a peeker over the given bytes</summary>
      public BytePeeker(byte[] bytes)
      {
         Set(bytes);
      }

      /// <summary>Sets a new value for the bytes</summary>
      public void Set(byte[] bytes)
      {
         // The array is kept by reference, so later changes made by the caller show up in later
         // peeks.
         _bytes = bytes;
      }

      /// <summary>Return the value of the enumeration at the specified offset</summary>
      public uint PeekEnum(int nOffset)
      {
         // Enumerations are read as the 4-byte unsigned value at the offset.
         return PeekUInt(nOffset);
      }

      /// <summary>Return the value of the UInt at the specified offset</summary>
      public unsafe uint PeekUInt(int nOffset)
      {
         // The check requires all four bytes to lie inside the array; a negative offset is not
         // caught here.
         if(nOffset + 4 > _bytes.Length)
         {
            throw new IndexOutOfRangeException();
         }
         fixed(byte* bt = _bytes)
         {
            // The read uses machine byte order, which is little-endian on .NET Framework x86/x64,
            // and the address need not be aligned.
            uint* ptr = (uint*)(&bt[nOffset]);
            return *ptr;
         }
      }

      /// <summary>Return the value of the Int at the specified offset</summary>
      public unsafe int PeekInt(int nOffset)
      {
         if(nOffset + 4 > _bytes.Length)
         {
            throw new IndexOutOfRangeException();
         }
         fixed(byte* bt = _bytes)
         {
            // Same bounds rule and byte order as PeekUInt, with the bits read as signed.
            int* ptr = (int*)(&bt[nOffset]);
            return *ptr;
         }
      }

      byte[] _bytes;
   }
}
