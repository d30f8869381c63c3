/* The PSL file is used by PowerWand to store point cloud data. */

using System;
using System.IO;
using System.Collections.Generic;
using AlbeNex.LR.Geom11;
using System.Text;

namespace AlbeNex.LR.Common11.Geom
{
    /// <summary>
    /// Holds the binary point-cloud file in memory: a 512-byte header followed by passes, each
    /// holding scan lines of float points. Write and Read walk the same nesting of file, pass and
    /// scan line, and each level writes its count before its children.
    /// </summary>
    class PwPslFile
    {
        public PwPslFile()
        {
            Version = 1;
            Comment = "";
            DigitizingVectorFlag = 0;
            Passes = new List<PwPslPass>();
        }

        public PwPslFile(string filename) : this()
        {
            Read(filename);
        }

        public PwPslFile(Stream stream) : this()
        {
            Read(stream);
        }

        public int Version { get; set; }
        public string Comment { get; set; }
        public int DigitizingVectorFlag { get; set; }
        public List<PwPslPass> Passes { get; set; }


        public void Write(string fileName)
        {
            // FileMode.Create truncates any existing file of that name.
            using (Stream s = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
                Write(s);
        }

        public void Write(Stream s)
        {
            // Disposing the BinaryWriter also closes the stream passed in, so the caller cannot
            // use that stream afterwards.
            using (var bw = new BinaryWriter(s))
                Write(bw);
        }

        public void Write(BinaryWriter bw)
        {
            // The header is a 4-byte tag, an int32 version, a 128-byte comment, an int32 pass
            // count, an int32 flag and 92 zero int32s (368 bytes), 512 bytes in all. Read skips
            // the same 368 bytes.
            bw.Write(Encoding.ASCII.GetBytes("PSLF"));
            // The version written is always 1, whatever the Version property holds.
            bw.Write(1); // version
            byte[] bytes = Encoding.ASCII.GetBytes(Comment);
            // A comment longer than 127 bytes is cut to 128 bytes, with byte 127 set to zero so
            // the field always ends in a zero. Shorter comments are padded with zeros.
            if (bytes.Length > 127) bytes[127] = 0;
            for (int i = 0; i < 128; i++)
                bw.Write(((i >= bytes.Length) ? (byte)0 : bytes[i]));
            bw.Write(Passes.Count);
            bw.Write(DigitizingVectorFlag);
            for(int i = 0; i < 92; i++)
                bw.Write(0);
            foreach (var pass in Passes)
                pass.Write(bw);
        }

        public void Read(string fileName)
        {
            // FileShare.None opens the file exclusively while it is read.
            using (Stream s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
                Read(s);
        }

        public void Read(Stream s)
        {
            // As with Write, disposing the reader closes the stream passed in.
            using (var br = new BinaryReader(s))
                Read(br);
        }

        public void Read(BinaryReader br)
        {
            var ba = br.ReadBytes(4);
            if (new string(Encoding.ASCII.GetChars(ba)) != "PSLF")
                throw new Exception("Not a PSL file");
            if (br.ReadInt32() != 1)
                throw new Exception("PSL file must be version 1");
            var baComment = br.ReadBytes(128);
            // All 128 characters are kept, including the zero padding after the text.
            Comment = new string(Encoding.ASCII.GetChars(baComment));
            var passCount = br.ReadInt32();
            DigitizingVectorFlag = br.ReadInt32();
            br.ReadBytes(368); // reserved
            // Passes read here are appended to the existing list, which is not cleared first.
            for (int i = 0; i < passCount; i++)
            {
                var pass = new PwPslPass();
                pass.Read(br);
                Passes.Add(pass);
            }
        }

        // Modifies the data structure in-place, combining all points
        // per existing pass into a single scan line per pass
        public void FlattenPerPass()
        {
            foreach (var pass in Passes)
                pass.Flatten();
        }

        /// <summary>
        /// After FlattenPerPass, each pass contributes one unit direction, so each pass weighs
        /// equally. A pass of three scan lines and a pass of one give unit(unit(sum of three) +
        /// unit(one)). The merged pass gets ScannerId 0.
        /// </summary>
        public void Flatten()
        {
            FlattenPerPass();
            var flatPass = new PwPslPass();
            var scanLine = new PwPslScanLine();
            var ijkSum = Vector3D.Zero;
            foreach(var pass in Passes)
                foreach (var sc in pass.ScanLines)
                {
                    ijkSum += sc.Ijk;
                    scanLine.Points.AddRange(sc.Points);
                }
            scanLine.Ijk = ijkSum.Unit();
            flatPass.ScanLines.Add(scanLine);
            Passes.Clear();
            Passes.Add(flatPass);
        }

        /// <summary>
        /// A pass record is an int32 scan-line count, an int32 scanner id and 56 zero bytes (a
        /// 64-byte header), followed by its scan lines.
        /// </summary>
        public class PwPslPass
        {
            public PwPslPass()
            {
                ScannerId = 0;
                ScanLines = new List<PwPslScanLine>();
            }

            public int ScannerId { get; set; }
            public List<PwPslScanLine> ScanLines { get; set; }

            public void Write(BinaryWriter bw)
            {
                bw.Write(ScanLines.Count);
                bw.Write(ScannerId);
                for (int i = 0; i < 14; i++)
                    bw.Write(0);
                foreach (var sc in ScanLines)
                    sc.Write(bw);
            }

            public void Read(BinaryReader br)
            {
                // Unlike the file and scan-line readers, this reader clears its list before
                // reading.
                ScanLines.Clear();
                int nscanlines = br.ReadInt32();
                ScannerId = br.ReadInt32();
                var bytes = br.ReadBytes(56); // reserved
                for (int i = 0; i < nscanlines; i++)
                {
                    var sc = new PwPslScanLine();
                    sc.Read(br);
                    ScanLines.Add(sc);
                }
            }

            /// <summary>
            /// All scan lines merge into one that holds every point in order. Its direction is the
            /// unit vector of the summed directions, and ScannerId is kept.
            /// </summary>
            public void Flatten() 
            {
                var flatScanLine = new PwPslScanLine();
                var ijkSum = Vector3D.Zero;
                foreach (var sc in ScanLines)
                {
                    ijkSum += sc.Ijk;
                    flatScanLine.Points.AddRange(sc.Points);
                }
                flatScanLine.Ijk = ijkSum.Unit();
                ScanLines.Clear();
                ScanLines.Add(flatScanLine);
            }

        }

        /// <summary>
        /// A scan-line record is an int32 point count, three float direction components and 48 zero
        /// bytes (a 64-byte header), then 12 bytes per point.
        /// </summary>
        public class PwPslScanLine
        {
            public Vector3D Ijk { get; set; } = Vector3D.Zero;
            public List<Vector3D> Points { get; set; } = new List<Vector3D>();

            public void Write(BinaryWriter bw)
            {
                bw.Write(Points.Count);
                // Directions and points are stored as float, so any precision beyond single
                // precision is lost on a round trip.
                bw.Write((float)Ijk.I);
                bw.Write((float)Ijk.J);
                bw.Write((float)Ijk.K);
                for (int i = 0; i < 12; i++)
                    bw.Write(0);
                foreach (var p in Points)
                {
                    bw.Write((float)p.X);
                    bw.Write((float)p.Y);
                    bw.Write((float)p.Z);
                }
            }

            public void Read(BinaryReader br)
            {
                int numpoints = br.ReadInt32();
                float xi = br.ReadSingle();
                float xj = br.ReadSingle();
                float xk = br.ReadSingle();
                Ijk = new Vector3D(xi, xj, xk);
                // skip 48 bytes reserved
                byte[] bytes = br.ReadBytes(48);
                // Points read here are appended to the existing Points list.
                for (int i = 0; i < numpoints;  i++)
                {
                    float x, y, z;
                    x = br.ReadSingle();
                    y = br.ReadSingle();
                    z = br.ReadSingle();
                    var p = new Vector3D(x, y, z);
                    Points.Add(p);
                }
            }

        }
    }
}
