/*
 * Encodes ScanData as a header followed by one fixed-length binary record per point, and parses
 * that form back; Base64 and byte-array wrappers sit on top of the stream methods. The writer
 * takes a format from the options, or picks one from the data's serialization format, and lets
 * DetermineFormat narrow the index field to one byte when every scan line index fits. The reader
 * gets the format and padding from the header, so decoding needs no options. FormatToRecordLength
 * connects the two sides: it gives each format's unpadded record size, and both switch statements
 * must keep their field sequences in step with it.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using AlbeNex.LR.GaugingEngine;
using AlbeNex.LR.MathLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Responsible for converting <see cref="ScanData"/> to/from various forms of binary data. Largely related to JSON serialization, which is why this is internal currently.
    /// </summary>
    internal class ScanDataBinaryConverter
    {
        /// <summary>
        /// Write the <paramref name="sd"/> to a binary stream and encode those bytes as Base64.
        /// </summary>
        /// <param name="sd"> The scan data to convert.</param>
        /// <param name="options"> Options to control the conversion</param>
        public static string WriteScanDataToBase64(ScanData sd, ScanDataBinaryConversionOptions options = null)
        {
            // This is the Base64 text of the bytes that WriteScanDataToBytes returns, and
            // ReadScanDataFromBase64 reverses it.
            return Convert.ToBase64String(WriteScanDataToBytes(sd, options));
        }

        /// <summary>
        /// Write the <paramref name="sd"/> to a byte array format.
        /// </summary>
        /// <param name="sd"> The scan data to convert.</param>
        /// <param name="options"> Options to control the conversion</param>
        public static byte[] WriteScanDataToBytes(ScanData sd, ScanDataBinaryConversionOptions options = null)
        {
            // The whole encoding is built in memory: the header, then Count records of the chosen
            // length plus any padding.
            MemoryStream ms = new MemoryStream();
            WriteScanDataToStream(sd, ms, options);
            // ToArray copies the stream's bytes from its start, so the array holds only this
            // encoding.
            return ms.ToArray();
        }

        /// <summary>
        /// Write the <paramref name="sd"/> to a binary stream.
        /// </summary>
        /// <param name="sd"> The scan data to convert.</param>
        /// <param name="s">The stream to write to.</param>
        /// <param name="options"> Options to control the conversion</param>
        public static void WriteScanDataToStream(ScanData sd, Stream s, ScanDataBinaryConversionOptions options = null)
        {
            // A null ScanData is logged and rejected before anything is written, so the stream is
            // left untouched.
            if (sd == null)
                throw ExceptionHelper.Log(new ArgumentNullException(), null, LogLevel.Error);
            // Without options, a fresh options object supplies its defaults and only Format is set
            // here.
            if (options == null)
            {
                options = new ScanDataBinaryConversionOptions();
                // LR_AER data keeps azimuth, elevation and range. Any other data is written as
                // Cartesian X, Y, Z. Both choices use doubles, a 2-byte index and a flag byte.
                if (sd.SerializationFormat == PointDataFormat.LR_AER)
                    options.Format = ScanDataBinaryFormat.A8E8R8Q8I2F1; //AE, R and quality with double precision, 2 bytes for index
                else
                    options.Format = ScanDataBinaryFormat.X8Y8Z8Q8I2F1; //Everthing is double precision and 2 bytes for index
            }
            // The format actually written can differ from options.Format. For example,
            // A8E8R8Q8I2F1 becomes A8E8R8Q8I1F1 when narrowing is enabled and the highest scan
            // line index is 200.
            ScanDataBinaryFormat dataFormat = DetermineFormat(sd, options);
            ScanData.CoordSysHint coordSysHint = sd.CoordSys;
            // This is the unpadded length of each record, e.g. 4*8 + 1 + 1 = 34 bytes for
            // A8E8R8Q8I1F1. A format value missing from the table throws here, before any header
            // byte is written.
            ushort recordLengthInBytes = FormatToRecordLength[dataFormat];
            int scanDataLength = sd.Count; //This is the number of points actually in the ScanData.
            // leaveOpen is true, so disposing the writer flushes it but leaves the caller's stream
            // open for further use.
            using (BinaryWriter w = new BinaryWriter(s, Encoding.ASCII, true))
            {
                // sd.Count is written as a 4-byte int. The reader reads these bytes as an unsigned
                // count and expects exactly that many records to follow.
                w.Write(scanDataLength);
                // The stored record length includes the padding so that a reader can skip it. With
                // 34-byte records and RecordPadding 6 the header holds 40, and the reader
                // subtracts the table's 34 to find 6 pad bytes per record.
                w.Write((ushort)(recordLengthInBytes + options.RecordPadding));
                // The format value fills bits 0 to 6 and the coordinate system hint fills bit 7.
                // The reader masks bit 7 off and shifts it down, so format values must stay below
                // 128, and only a hint of 0 or 1 survives the round trip.
                w.Write((byte)((byte)dataFormat | ((int)coordSysHint << 7)));
                w.Write(sd.Purpose);
                // A single zeroed buffer is reused for the trailing padding of every record.
                byte[] pad = null;
                // The buffer stays null when no padding is requested, so no extra bytes follow a
                // record.
                if (options.RecordPadding > 0)
                    pad = new byte[options.RecordPadding];
                // Each case writes its fields in exactly the order and widths that the matching
                // case in ReadScanDataFromStream reads them. Changing one side alone, or changing
                // it without FormatToRecordLength, misaligns every record after the first.
                switch (dataFormat) //All 64-bit double formats
                {
                    // By the time Undefined is rejected here, the header has already gone to the
                    // stream. It has no record layout to write.
                    case ScanDataBinaryFormat.Undefined:
                        throw ExceptionHelper.Log(new ArgumentException("Invalid format"), null, LogLevel.Error);
                    // Each record holds azimuth, elevation and range as doubles, quality narrowed
                    // to a 4-byte float, the index as one byte and a flag byte: 30 bytes in all.
                    case ScanDataBinaryFormat.A8E8R8Q4I1F1:
                        foreach (var aeriq in sd.GetScanDataAERQI())
                        {
                            w.Write(aeriq.Az);
                            w.Write(aeriq.El);
                            w.Write(aeriq.Range);
                            w.Write((float)aeriq.Quality);
                            w.Write((byte)aeriq.Index);
                            // The flag byte is written as zero in every format that has one. The
                            // reader reads it and then ignores it.
                            w.Write((byte)0);
                            if (pad != null)
                                w.Write(pad);
                        }
                        break;
                    // This layout matches the one above but uses a 2-byte index, giving 31 bytes
                    // per record.
                    case ScanDataBinaryFormat.A8E8R8Q4I2F1:
                        foreach (var aeriq in sd.GetScanDataAERQI())
                        {
                            w.Write(aeriq.Az);
                            w.Write(aeriq.El);
                            w.Write(aeriq.Range);
                            w.Write((float)aeriq.Quality);
                            w.Write((ushort)aeriq.Index);
                            w.Write((byte)0);
                            if (pad != null)
                                w.Write(pad);
                        }
                        break;
                    // Quality stays a double here, and with the one-byte index each record is 34
                    // bytes.
                    case ScanDataBinaryFormat.A8E8R8Q8I1F1:
                        foreach (var aeriq in sd.GetScanDataAERQI())
                        {
                            w.Write(aeriq.Az);
                            w.Write(aeriq.El);
                            w.Write(aeriq.Range);
                            w.Write(aeriq.Quality);
                            w.Write((byte)aeriq.Index);
                            w.Write((byte)0);
                            if (pad != null)
                                w.Write(pad);
                        }
                        break;
                    // This is the default format for LR_AER data: 35 bytes per record.
                    case ScanDataBinaryFormat.A8E8R8Q8I2F1:
                        foreach (var aeriq in sd.GetScanDataAERQI())
                        {
                            w.Write(aeriq.Az);
                            w.Write(aeriq.El);
                            w.Write(aeriq.Range);
                            w.Write(aeriq.Quality);
                            w.Write((ushort)aeriq.Index);
                            w.Write((byte)0);
                            if (pad != null)
                                w.Write(pad);
                        }
                        break;
                    // Angles and range are written in single precision and quality as a 2-byte
                    // half, giving 16 bytes per record. The precision lost here is not restored on
                    // read.
                    case ScanDataBinaryFormat.A4E4R4Q2I1F1:
                        foreach (var aeriq in sd.GetScanDataAERQI())
                        {
                            w.Write((float)aeriq.Az);  //aka X
                            w.Write((float)aeriq.El);  //aka Y
                            w.Write((float)aeriq.Range);  //aka Z
                            // Half.GetBytes produces the two bytes that the reader turns back into
                            // a value with Half.ToHalf(bytes, 0).
                            w.Write(Half.GetBytes((Half)aeriq.Quality));
                            w.Write((byte)aeriq.Index);
                            w.Write((byte)0);
                            if (pad != null)
                                w.Write(pad);
                        }
                        break;
                    // This is the half-precision layout with a 2-byte index: 17 bytes per record.
                    case ScanDataBinaryFormat.A4E4R4Q2I2F1:
                        foreach (var aeriq in sd.GetScanDataAERQI())
                        {
                            w.Write((float)aeriq.Az);  //aka X
                            w.Write((float)aeriq.El);  //aka Y
                            w.Write((float)aeriq.Range);  //aka Z
                            w.Write(Half.GetBytes((Half)aeriq.Quality));
                            w.Write((ushort)aeriq.Index);
                            w.Write((byte)0);
                            if (pad != null)
                                w.Write(pad);
                        }
                        break;
                    // The Cartesian formats take each point from GetScanDataXYZQI: Item1 carries
                    // X, Y, Z and quality, and Item2 carries the scan line index. On read they are
                    // converted back to azimuth, elevation and range.
                    case ScanDataBinaryFormat.X8Y8Z8Q4I1F1:
                        foreach (var pqi in sd.GetScanDataXYZQI())
                        {
                            w.Write(pqi.Item1.X);
                            w.Write(pqi.Item1.Y);
                            w.Write(pqi.Item1.Z);
                            w.Write((float)pqi.Item1.Q);
                            w.Write((byte)pqi.Item2);
                            w.Write((byte)0);
                            if (pad != null)
                                w.Write(pad);
                        }
                        break;
                    // This layout uses a 4-byte float quality and a 2-byte index: 31 bytes per
                    // record.
                    case ScanDataBinaryFormat.X8Y8Z8Q4I2F1:
                        foreach (var pqi in sd.GetScanDataXYZQI())
                        {
                            w.Write(pqi.Item1.X);
                            w.Write(pqi.Item1.Y);
                            w.Write(pqi.Item1.Z);
                            w.Write((float)pqi.Item1.Q);
                            w.Write((ushort)pqi.Item2);
                            w.Write((byte)0);
                            if (pad != null)
                                w.Write(pad);
                        }
                        break;
                    case ScanDataBinaryFormat.X8Y8Z8Q8I1F1:
                        foreach (var pqi in sd.GetScanDataXYZQI())
                        {
                            w.Write(pqi.Item1.X);
                            w.Write(pqi.Item1.Y);
                            w.Write(pqi.Item1.Z);
                            w.Write(pqi.Item1.Q);
                            w.Write((byte)pqi.Item2);
                            w.Write((byte)0);
                            if (pad != null)
                                w.Write(pad);
                        }
                        break;
                    // This is the default format for data that is not LR_AER: 35 bytes per record.
                    case ScanDataBinaryFormat.X8Y8Z8Q8I2F1:
                        foreach (var pqi in sd.GetScanDataXYZQI())
                        {
                            w.Write(pqi.Item1.X);
                            w.Write(pqi.Item1.Y);
                            w.Write(pqi.Item1.Z);
                            w.Write(pqi.Item1.Q);
                            w.Write((ushort)pqi.Item2);
                            w.Write((byte)0);
                            if (pad != null)
                                w.Write(pad);
                        }
                        break;
                    // This is the Cartesian counterpart of A4E4R4Q2I1F1, at 16 bytes per record.
                    case ScanDataBinaryFormat.X4Y4Z4Q2I1F1:
                        foreach (var pqi in sd.GetScanDataXYZQI())
                        {
                            w.Write((float)pqi.Item1.X);
                            w.Write((float)pqi.Item1.Y);
                            w.Write((float)pqi.Item1.Z);
                            w.Write(Half.GetBytes((Half)pqi.Item1.Q));
                            w.Write((byte)pqi.Item2);
                            w.Write((byte)0);
                            if (pad != null)
                                w.Write(pad);
                        }
                        break;
                    // This is the Cartesian half-precision layout with a 2-byte index: 17 bytes
                    // per record.
                    case ScanDataBinaryFormat.X4Y4Z4Q2I2F1:
                        foreach (var pqi in sd.GetScanDataXYZQI())
                        {
                            w.Write((float)pqi.Item1.X);
                            w.Write((float)pqi.Item1.Y);
                            w.Write((float)pqi.Item1.Z);
                            w.Write(Half.GetBytes((Half)pqi.Item1.Q));
                            w.Write((ushort)pqi.Item2);
                            w.Write((byte)0);
                            if (pad != null)
                                w.Write(pad);
                        }
                        break;
                    // This is the only format without a flag byte. The reader takes its index as a
                    // 4-byte int, giving 36 bytes per record.
                    case ScanDataBinaryFormat.A8E8R8Q8I4F0:
                        foreach (var aeriq in sd.GetScanDataAERQI())
                        {
                            w.Write(aeriq.Az);
                            w.Write(aeriq.El);
                            w.Write(aeriq.Range);
                            w.Write(aeriq.Quality);
                            w.Write(aeriq.Index);
                            if (pad != null)
                                w.Write(pad);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Given a <see cref="ScanData"/> and a <see cref="ScanDataBinaryConversionOptions"/>, determine what actual <see cref="ScanDataBinaryFormat"/> should be used.
        /// </summary>
        /// <param name="sd"> THe ScanData for which to determine the format.</param>
        /// <param name="options"> The options to use to determine the format.</param>
        private static ScanDataBinaryFormat DetermineFormat(ScanData sd, ScanDataBinaryConversionOptions options)
        {
            // Narrowing applies only when every scan line index fits in a byte, i.e. the highest
            // is at most 255. At 256 the requested format is kept.
            int maxLineIndex = sd.MaxScanLineIndex;
            if (options.UseMinPossibleIndexSize && maxLineIndex <= 255)
            {
                // The 1-byte and 2-byte index variants of a layout both map to the 1-byte variant,
                // so a request for a 1-byte index is never widened here.
                switch (options.Format)
                {
                    // Undefined passes through unchanged and is rejected later by the writer,
                    // after the header.
                    case ScanDataBinaryFormat.Undefined:
                        return options.Format;
                    case ScanDataBinaryFormat.A8E8R8Q4I1F1:
                    case ScanDataBinaryFormat.A8E8R8Q4I2F1:
                        return ScanDataBinaryFormat.A8E8R8Q4I1F1;
                    case ScanDataBinaryFormat.A8E8R8Q8I1F1:
                    case ScanDataBinaryFormat.A8E8R8Q8I2F1:
                        return ScanDataBinaryFormat.A8E8R8Q8I1F1;
                    case ScanDataBinaryFormat.A4E4R4Q2I1F1:
                    case ScanDataBinaryFormat.A4E4R4Q2I2F1:
                        return ScanDataBinaryFormat.A4E4R4Q2I1F1;
                    case ScanDataBinaryFormat.X8Y8Z8Q8I1F1:
                    case ScanDataBinaryFormat.X8Y8Z8Q8I2F1:
                        return ScanDataBinaryFormat.X8Y8Z8Q8I1F1;
                    case ScanDataBinaryFormat.X8Y8Z8Q4I1F1:
                    case ScanDataBinaryFormat.X8Y8Z8Q4I2F1:
                        return ScanDataBinaryFormat.X8Y8Z8Q4I1F1;
                    case ScanDataBinaryFormat.X4Y4Z4Q2I1F1:
                    case ScanDataBinaryFormat.X4Y4Z4Q2I2F1:
                        return ScanDataBinaryFormat.X4Y4Z4Q2I1F1;
                    // This layout has no 1-byte variant, so its 4-byte index is kept.
                    case ScanDataBinaryFormat.A8E8R8Q8I4F0:
                        return ScanDataBinaryFormat.A8E8R8Q8I4F0;
                    // This is reached only for a format value outside the listed ones, and only
                    // while narrowing is enabled.
                    default:
                        throw ExceptionHelper.Log(new ArgumentException("Unknown format type."), null, LogLevel.Error);
                }
            }
            // When narrowing is disabled or an index exceeds 255, the requested format is used as
            // given, including a 1-byte index format the caller asked for explicitly.
            return options.Format;
        }

        /// <summary>
        /// Convert a base64 encoded string into <see cref="ScanData"/>
        /// </summary>
        /// <param name="s">THe Base64 encoded string</param>
        public static ScanData ReadScanDataFromBase64(string s)
        {
            // Convert.FromBase64String throws FormatException on text that is not valid Base64,
            // before any header is parsed.
            return ReadScanDataFromBytes(Convert.FromBase64String(s));
        }

        /// <summary>
        /// Convert a base64 encoded string into a <see cref="ScanData"/>
        /// </summary>
        /// <param name="s">The Base64 encoded string.</param>
        /// <param name="optionsUsed">The set of options that were found in the byte string.</param>
        public static ScanData ReadScanDataFromBase64(string s, out ScanDataBinaryConversionOptions optionsUsed)
        {
            // This overload also returns, through optionsUsed, the format found in the header.
            return ReadScanDataFromBytes(Convert.FromBase64String(s), out optionsUsed);
        }

        /// <summary>
        /// Convert a byte array into a <see cref="ScanData"/>
        /// </summary>
        /// <param name="b"> The byte array.</param>
        public static ScanData ReadScanDataFromBytes(byte[] b)
        {
            ScanDataBinaryConversionOptions op;
            // The options read from the header are discarded.
            return ReadScanDataFromStream(new MemoryStream(b), out op);
        }

        /// <summary>
        /// Convert a byte array into a <see cref="ScanData"/>
        /// </summary>
        /// <param name="b"> The byte array.</param>
        /// <param name="optionsUsed">The set of options that were found in the byte array.</param>
        public static ScanData ReadScanDataFromBytes(byte[] b, out ScanDataBinaryConversionOptions optionsUsed)
        {
            return ReadScanDataFromStream(new MemoryStream(b), out optionsUsed);
        }

        /// <summary>
        /// Convert a binary stream into a <see cref="ScanData"/>
        /// </summary>
        /// <param name="s"> The stream of binary holding the scan data.</param>
        public static ScanData ReadScanDataFromStream(Stream s)
        {
            ScanDataBinaryConversionOptions op;
            return ReadScanDataFromStream(s, out op);
        }

        /// <summary>
        /// Convert a stream into a <see cref="ScanData"/> object.
        /// </summary>
        /// <param name="s">The stream of binary holding the scan data.</param>
        /// <param name="optionsUsed">The set of options that were found in the byte array.</param>
        public static ScanData ReadScanDataFromStream(Stream s, out ScanDataBinaryConversionOptions optionsUsed)
        {
            // optionsUsed is created before the try, so the out parameter is assigned on every
            // path. Only Format is filled in from the data.
            optionsUsed = new ScanDataBinaryConversionOptions();
            try
            {
                // leaveOpen keeps the caller's stream open. Reading starts at the stream's current
                // position and consumes the header plus, for each record, the format's fields and
                // the padding.
                using (BinaryReader r = new BinaryReader(s, Encoding.ASCII, true))
                {
                    // The header order mirrors the writer: a 4-byte count, a 2-byte padded record
                    // length, the format byte and the purpose byte.
                    uint scanDataLength = r.ReadUInt32();
                    ushort recordLength = r.ReadUInt16();
                    byte rawFmt = r.ReadByte();
                    // Clearing bit 7 leaves the seven bits that hold the format.
                    optionsUsed.Format = (ScanDataBinaryFormat)(rawFmt & (~(0x01 << 7)));
                    // Shifting the byte down by 7 leaves only the top bit, so the hint is always 0
                    // or 1.
                    ScanData.CoordSysHint csh = (ScanData.CoordSysHint)(rawFmt >> 7);
                    byte purpose = r.ReadByte();
                    // The padding is the amount by which the header length exceeds the table's
                    // length for the format. For example, a header of 40 for A8E8R8Q8I1F1 (34)
                    // leaves 6 bytes to skip per record. A format value that is not in the table
                    // throws KeyNotFoundException here, and the catch below wraps it.
                    int pad = recordLength - FormatToRecordLength[optionsUsed.Format];
                    // A stored length shorter than the format's own fields cannot be parsed.
                    if (pad < 0)
                        throw ExceptionHelper.Log(new Exception("Invalid record size in ScanData."), null, LogLevel.Error);
                    ushort pad16 = (ushort)pad;
                    // Every record is collected as azimuth, elevation, range, quality and index,
                    // whatever layout it was stored in.
                    List<AzElRangeQualityIndex> aeriqList = new List<AzElRangeQualityIndex>();
                    double x;
                    double y;
                    double z, q;
                    int index, flags;
                    // A zero count returns an empty ScanData without reading any record, even for
                    // Undefined. A stream that ends early makes the reader throw
                    // EndOfStreamException, which is wrapped below.
                    for (int i = 0; i < scanDataLength; i++)
                    {
                        // The format is dispatched again for each record, though it cannot change
                        // inside the loop.
                        switch (optionsUsed.Format)
                        {
                            case ScanDataBinaryFormat.Undefined:
                                throw ExceptionHelper.Log(new ArgumentException("Invalid format"), null, LogLevel.Error);
                            case ScanDataBinaryFormat.A8E8R8Q4I1F1:
                                // In the azimuth formats, x, y and z hold azimuth, elevation and
                                // range and go straight into the record.
                                x = r.ReadDouble();
                                y = r.ReadDouble();
                                z = r.ReadDouble();
                                q = r.ReadSingle();
                                index = r.ReadByte();
                                // The flag byte is read to keep the position aligned and is then
                                // ignored.
                                flags = r.ReadByte();
                                // This skips the padding bytes that the writer appended after each
                                // record.
                                r.ReadBytes(pad16);
                                aeriqList.Add(new AzElRangeQualityIndex(x, y, z, q, index));
                                break;
                            case ScanDataBinaryFormat.A8E8R8Q4I2F1:
                                x = r.ReadDouble();
                                y = r.ReadDouble();
                                z = r.ReadDouble();
                                q = r.ReadSingle();
                                index = r.ReadUInt16();
                                flags = r.ReadByte();
                                r.ReadBytes(pad16);
                                aeriqList.Add(new AzElRangeQualityIndex(x, y, z, q, index));
                                break;
                            case ScanDataBinaryFormat.A8E8R8Q8I1F1:
                                x = r.ReadDouble();
                                y = r.ReadDouble();
                                z = r.ReadDouble();
                                q = r.ReadDouble();
                                index = r.ReadByte();
                                flags = r.ReadByte();
                                r.ReadBytes(pad16);
                                aeriqList.Add(new AzElRangeQualityIndex(x, y, z, q, index));
                                break;
                            case ScanDataBinaryFormat.A8E8R8Q8I2F1:
                                x = r.ReadDouble();
                                y = r.ReadDouble();
                                z = r.ReadDouble();
                                q = r.ReadDouble();
                                index = r.ReadUInt16();
                                flags = r.ReadByte();
                                r.ReadBytes(pad16);
                                aeriqList.Add(new AzElRangeQualityIndex(x, y, z, q, index));
                                break;
                            case ScanDataBinaryFormat.A4E4R4Q2I1F1:
                                x = r.ReadSingle();
                                y = r.ReadSingle();
                                z = r.ReadSingle();
                                // The two half-precision bytes are read and widened to a double.
                                q = (double)Half.ToHalf(r.ReadBytes(2), 0);
                                index = r.ReadByte();
                                flags = r.ReadByte();
                                r.ReadBytes(pad16);
                                aeriqList.Add(new AzElRangeQualityIndex(x, y, z, q, index));
                                break;
                            case ScanDataBinaryFormat.A4E4R4Q2I2F1:
                                x = r.ReadSingle();
                                y = r.ReadSingle();
                                z = r.ReadSingle();
                                q = (double)Half.ToHalf(r.ReadBytes(2), 0);
                                index = r.ReadUInt16();
                                flags = r.ReadByte();
                                r.ReadBytes(pad16);
                                aeriqList.Add(new AzElRangeQualityIndex(x, y, z, q, index));
                                break;
                            case ScanDataBinaryFormat.X8Y8Z8Q4I1F1:
                                x = r.ReadDouble();
                                y = r.ReadDouble();
                                z = r.ReadDouble();
                                q = r.ReadSingle();
                                index = r.ReadByte();
                                flags = r.ReadByte();
                                r.ReadBytes(pad16);
                                // Cartesian records are converted to azimuth, elevation and range
                                // with Point3D.ToAzElRange before they are stored.
                                aeriqList.Add(new AzElRangeQualityIndex(new Point3D(x, y, z).ToAzElRange(), q, index));
                                break;
                            case ScanDataBinaryFormat.X8Y8Z8Q4I2F1:
                                x = r.ReadDouble();
                                y = r.ReadDouble();
                                z = r.ReadDouble();
                                q = r.ReadSingle();
                                index = r.ReadUInt16();
                                flags = r.ReadByte();
                                r.ReadBytes(pad16);
                                aeriqList.Add(new AzElRangeQualityIndex(new Point3D(x, y, z).ToAzElRange(), q, index));
                                break;
                            case ScanDataBinaryFormat.X8Y8Z8Q8I1F1:
                                x = r.ReadDouble();
                                y = r.ReadDouble();
                                z = r.ReadDouble();
                                q = r.ReadDouble();
                                index = r.ReadByte();
                                flags = r.ReadByte();
                                r.ReadBytes(pad16);
                                aeriqList.Add(new AzElRangeQualityIndex(new Point3D(x, y, z).ToAzElRange(), q, index));
                                break;
                            case ScanDataBinaryFormat.X8Y8Z8Q8I2F1:
                                x = r.ReadDouble();
                                y = r.ReadDouble();
                                z = r.ReadDouble();
                                q = r.ReadDouble();
                                index = r.ReadUInt16();
                                flags = r.ReadByte();
                                r.ReadBytes(pad16);
                                aeriqList.Add(new AzElRangeQualityIndex(new Point3D(x, y, z).ToAzElRange(), q, index));
                                break;
                            case ScanDataBinaryFormat.X4Y4Z4Q2I1F1:
                                x = r.ReadSingle();
                                y = r.ReadSingle();
                                z = r.ReadSingle();
                                q = (double)Half.ToHalf(r.ReadBytes(2), 0);
                                index = r.ReadByte();
                                flags = r.ReadByte();
                                r.ReadBytes(pad16);
                                aeriqList.Add(new AzElRangeQualityIndex(new Point3D(x, y, z).ToAzElRange(), q, index));
                                break;
                            case ScanDataBinaryFormat.X4Y4Z4Q2I2F1:
                                x = r.ReadSingle();
                                y = r.ReadSingle();
                                z = r.ReadSingle();
                                q = (double)Half.ToHalf(r.ReadBytes(2), 0);
                                index = r.ReadUInt16();
                                flags = r.ReadByte();
                                r.ReadBytes(pad16);
                                aeriqList.Add(new AzElRangeQualityIndex(new Point3D(x, y, z).ToAzElRange(), q, index));
                                break;
                            // There is no flag byte to read here, matching the writer's layout for
                            // this format.
                            case ScanDataBinaryFormat.A8E8R8Q8I4F0:
                                x = r.ReadDouble();
                                y = r.ReadDouble();
                                z = r.ReadDouble();
                                q = r.ReadDouble();
                                index = r.ReadInt32();
                                r.ReadBytes(pad16);
                                aeriqList.Add(new AzElRangeQualityIndex(x, y, z, q, index));
                                break;
                            // This is reached for a format that has a table entry but no case
                            // here.
                            default:
                                throw ExceptionHelper.Log(new ArgumentException("Unknown format type."), null, LogLevel.Error);
                        }
                    }
                    // From the header, only the coordinate hint and the purpose are carried onto
                    // the result. The record length and padding are not kept.
                    return new ScanData(aeriqList) { CoordSys = csh, Purpose = purpose };
                }
            }
            catch (Exception err)
            {
                // Any failure, including a bad header or truncated data, is passed to
                // ExceptionHelper.Cascade with this message, and whatever that returns is thrown.
                throw ExceptionHelper.Cascade(err, "Error reading scan data from stream");
            }
        }

        private static ScanDataBinaryConversionOptions s_defaultOptions = new ScanDataBinaryConversionOptions();
        
        /// <summary>
        /// Gets a mapping from <see cref="ScanDataBinaryFormat"/> to a record length for that format in bytes.
        /// </summary>
        public static IReadOnlyDictionary<ScanDataBinaryFormat, ushort> FormatToRecordLength = new Dictionary<ScanDataBinaryFormat, ushort>()
        {
            {ScanDataBinaryFormat.Undefined, 0 },
            {ScanDataBinaryFormat.A8E8R8Q4I1F1, 3*8 + 4 + 1 + 1 },
            {ScanDataBinaryFormat.A8E8R8Q4I2F1, 3*8 + 4 + 2 + 1 },
            {ScanDataBinaryFormat.A8E8R8Q8I1F1, 4*8 + 1 + 1 },
            {ScanDataBinaryFormat.A8E8R8Q8I2F1, 4*8 + 2 + 1 },
            {ScanDataBinaryFormat.A4E4R4Q2I1F1, 3*4 + 2 + 1 + 1 },
            {ScanDataBinaryFormat.A4E4R4Q2I2F1, 3*4 + 2 + 2 + 1 },

            {ScanDataBinaryFormat.X8Y8Z8Q4I1F1, 3*8 + 4 + 1 + 1 },
            {ScanDataBinaryFormat.X8Y8Z8Q4I2F1, 3*8 + 4 + 2 + 1 },
            {ScanDataBinaryFormat.X8Y8Z8Q8I1F1, 4*8 + 1 + 1 },
            {ScanDataBinaryFormat.X8Y8Z8Q8I2F1, 4*8 + 2 + 1 },
            {ScanDataBinaryFormat.X4Y4Z4Q2I1F1, 3*4 + 2 + 1 + 1 },
            {ScanDataBinaryFormat.X4Y4Z4Q2I2F1, 3*4 + 2 + 2 + 1 },

            {ScanDataBinaryFormat.A8E8R8Q8I4F0, 4*8 + 4 },
        };
    }
}
