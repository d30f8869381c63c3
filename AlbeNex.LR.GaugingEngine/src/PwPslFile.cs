/*
 * Reads and writes a binary scan-line file. The file opens with a 512-byte header that starts with
 * "PSLF" and version 1, followed by its passes. Each pass has a 64-byte header and then its scan
 * lines, and each scan line has a 64-byte header (a point count and a float direction) followed by
 * float XYZ triples. Reading and writing walk the same nesting, file to pass to scan line, so
 * field order and reserved-byte sizes must stay in step on both sides. Flatten and FlattenPerPass
 * merge scan lines in memory into one line per pass or one for the whole file, whose direction is
 * the normalized sum of the merged directions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine
{
    internal class PwPslFile
    {
        public int Version { get; set; }
        public string Comment { get; set; }
        public int DigitizingVectorFlag { get; set; }
        public List<PwPslPass> Passes { get; set; }

        public PwPslFile()
        {
            Version = 1;
            Comment = "";
            DigitizingVectorFlag = 0;
            Passes = new List<PwPslPass>();
        }

        /// <summary>
        /// The file is read during construction, so a malformed file makes the constructor throw.
        /// </summary>
        public PwPslFile(string filename) : this()
        {
            Read(filename);
        }

        public PwPslFile(Stream stream) : this()
        {
            Read(stream);
        }

        public void Write(string fileName)
        {
            using (Stream s = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                Write(s);
            }
        }

        public void Write(Stream s)
        {
            // Disposing the BinaryWriter also closes the stream passed in, so the caller cannot
            // write more to it afterwards.
            using (BinaryWriter bw = new BinaryWriter(s))
            {
                Write(bw);
            }
        }

        public void Write(BinaryWriter bw)
        {
            bw.Write(ASCIIEncoding.ASCII.GetBytes("PSLF"));
            // The version written is the literal 1, the only version Read accepts; the Version
            // property is not used here.
            bw.Write(1);

            Byte[] clippedComment = ASCIIEncoding.ASCII.GetBytes(Comment);
            // An ASCII comment longer than 127 bytes is cut to 128 bytes with the last byte
            // zeroed, so the field ends in a nul. A shorter comment is padded with zeros to 128
            // bytes.
            if (clippedComment.Length > 127)
            {
                clippedComment[127] = 0;
            }

            for (int i = 0; i < 128; i++)
                bw.Write(i < clippedComment.Length ? clippedComment[i] : (byte)0);

            bw.Write(Passes.Count);
            bw.Write(DigitizingVectorFlag);

            // 92 four-byte zeros make up the 368 reserved bytes that Read skips, completing the
            // 512-byte header.
            for (int i = 0; i < 92; i++)
                bw.Write(0);

            foreach (var scanLine in Passes)
            {
                scanLine.Write(bw);
            }
        }

        public void Read(string fileName)
        {
            using (Stream s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Read(s);
            }
        }

        public void Read(Stream s)
        {
            // Disposing the BinaryReader closes the stream as well.
            using (BinaryReader br = new BinaryReader(s))
            {
                Read(br);
            }
        }

        public void Read(BinaryReader br)
        {
            var preamble = br.ReadBytes(4);

            if (new string(ASCIIEncoding.ASCII.GetChars(preamble)) != "PSLF")
            {
                throw new Exception("Not a PSL file");
            }

            if (br.ReadInt32() != 1)
            {
                throw new Exception("PSL file must be version 1");
            }

            var rawComment = br.ReadBytes(128);
            // The comment keeps all 128 characters, padding included.
            Comment = new string(ASCIIEncoding.ASCII.GetChars(rawComment));
            var numContexts = br.ReadInt32();
            DigitizingVectorFlag = br.ReadInt32();

            //pad
            var reservedSpace = br.ReadBytes(368);

            // The pass count from the header decides how many passes are read, and they are
            // appended to any passes already in the list.
            for (int i = 0; i < numContexts; i++)
            {
                PwPslPass nextPass = new PwPslPass();
                nextPass.Read(br);
                Passes.Add(nextPass);
            }
        }

        public void FlattenPerPass()
        {
            foreach (PwPslPass pass in Passes)
            {
                pass.Flatten();
            }
        }

        /// <summary>
        /// Each pass is flattened first, so its single line has a unit direction; summing those
        /// gives every pass equal weight whatever its line count. Example: one pass with direction
        /// (0,0,1) and one with (1,0,0) give (0.707,0,0.707). The result replaces all passes with
        /// one pass whose ScannerId is 0.
        /// </summary>
        public void Flatten()
        {
            PwPslPass superScanLine = new PwPslPass();
            PwPslScanLine allPoints = new PwPslScanLine();
            var avgIJK = AlbeNex.LR.API.Vector3D.Zero;


            foreach (var pass in Passes)
            {
                pass.Flatten();

                foreach (var scanLine in pass.ScanLines)
                {
                    avgIJK += scanLine.Ijk;
                    allPoints.Points.AddRange(scanLine.Points.Select(pt => pt));
                }
            }

            allPoints.Ijk = avgIJK.Unit();
            superScanLine.ScanLines.Add(allPoints);

            Passes.Clear();
            Passes.Add(superScanLine);
        }

        public class PwPslPass
        {
            public int ScannerId { get; set; }
            public List<PwPslScanLine> ScanLines { get; set; }

            public PwPslPass()
            {
                ScannerId = 0;
                ScanLines = new List<PwPslScanLine>();
            }

            public void Write(BinaryWriter bw)
            {
                bw.Write(ScanLines.Count);
                bw.Write(ScannerId);
                // 14 four-byte zeros fill the 56 reserved bytes that Read skips, making a 64-byte
                // pass header.
                for (int i = 0; i < 14; i++)
                    bw.Write(0);

                foreach (var scanLine in ScanLines)
                {
                    scanLine.Write(bw);
                }
            }

            public void Read(BinaryReader br)
            {
                // Clearing first keeps a reused pass from mixing old lines with newly read ones.
                ScanLines.Clear();
                var numScanLines = br.ReadInt32();
                ScannerId = br.ReadInt32();
                var reservedSpace = br.ReadBytes(56);

                for (int i = 0; i < numScanLines; i++)
                {
                    PwPslScanLine nextScanLine = new PwPslScanLine();
                    nextScanLine.Read(br);
                    ScanLines.Add(nextScanLine);
                }
            }

            /// <summary>
            /// Merges all lines of this pass into one and keeps the point order. Directions are
            /// summed and then normalized, so a line with direction (0,0,2) and one with (0,0,1)
            /// give (0,0,1).
            /// </summary>
            public void Flatten()
            {
                PwPslScanLine allPoints = new PwPslScanLine();
                var avgIJK = AlbeNex.LR.API.Vector3D.Zero;

                foreach (var scanLine in ScanLines)
                {
                    avgIJK += scanLine.Ijk;
                    allPoints.Points.AddRange(scanLine.Points.Select(pt => pt));
                }

                allPoints.Ijk = avgIJK.Unit();
                ScanLines.Clear();
                ScanLines.Add(allPoints);
            }
        }

        public class PwPslScanLine
        {
            public AlbeNex.LR.API.Vector3D Ijk { get; set; }

            public List<AlbeNex.LR.API.Point3D> Points { get; set; }

            public PwPslScanLine()
            {
                Ijk = AlbeNex.LR.API.Vector3D.Zero;
                Points = new List<AlbeNex.LR.API.Point3D>();
            }

            public void Write(BinaryWriter bw)
            {
                // Points more than 50 from the origin are dropped on write. The count written must
                // match the points actually written, so both use the same test, and a log entry
                // notes any dropped points.
                var numPoints = Points.Count(pt => pt.DistanceTo(AlbeNex.LR.API.Point3D.Origin) <= 50);

                if (numPoints != Points.Count)
                    GaugingLogger.ErrorLog("Found bad points in PSL Scan Line!");

                bw.Write(numPoints);
                // Direction and coordinates are stored as single-precision floats, so values keep
                // only about seven significant digits.
                bw.Write((float)Ijk.I);
                bw.Write((float)Ijk.J);
                bw.Write((float)Ijk.K);
                // 12 four-byte zeros fill the 48 reserved bytes that Read skips.
                for (int i = 0; i < 12; i++)
                    bw.Write(0);
                foreach (var point in Points.Where(p => p.DistanceTo(AlbeNex.LR.API.Point3D.Origin) <= 50))
                {
                    bw.Write((float)point.X);
                    bw.Write((float)point.Y);
                    bw.Write((float)point.Z);
                }
            }

            public void Read(BinaryReader br)
            {
                var numPoints = br.ReadInt32();
                var i = br.ReadSingle();
                var j = br.ReadSingle();
                var k = br.ReadSingle();
                this.Ijk = new AlbeNex.LR.API.Vector3D(i, j, k);
                var reservedSpace = br.ReadBytes(48);

                for (int l = 0; l < numPoints; l++)
                {
                    var x = br.ReadSingle();
                    var y = br.ReadSingle();
                    var z = br.ReadSingle();
                    AlbeNex.LR.API.Point3D nextPoint = new AlbeNex.LR.API.Point3D(x, y, z);
                    Points.Add(nextPoint);
                }
            }

            /// <summary>
            /// When the pose's measured alignment succeeded, the point is mapped through the
            /// inverse of the measured transform, treated as a vector from the origin and
            /// normalized. Otherwise the zero vector is returned.
            /// </summary>
            public AlbeNex.LR.API.Vector3D LineOfSight(AlbeNex.LR.API.Point3D pt, PoseResult pr)
            {
                if (pr.MeasuredAlignment.Success == true)
                    return ((AlbeNex.LR.API.Vector3D)(pr.MeasuredAlignment.MeasuredTransform.Inverse() * pt)).Unit();

                return AlbeNex.LR.API.Vector3D.Zero;
            }
        }
    }
}
