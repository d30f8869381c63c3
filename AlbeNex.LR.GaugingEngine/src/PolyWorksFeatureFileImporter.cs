/*
 * Reads a comma-separated PolyWorks feature export and turns it into a list of IFeature objects.
 * The first line alone picks the layout: with at least 11 fields it is read as the full layout,
 * otherwise as the simple one, and a marker text on that line shifts the name, property and value
 * columns by one. Both layouts then reread the whole file, keep rows with a numeric value column,
 * scale values down by 1000, group rows by feature name and build one feature per group.
 * CreateFeatureFromPWName picks the type from the name, AssignNominalCoordinateByName applies each
 * row's property, and MakeBoxScanPath builds the back-and-forth path for rectangle and polygon
 * entries in the simple layout.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using AlbeNex.LR.MathLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Imports features from a PolyWorks CSV feature file.
    /// </summary>
    internal class PolyWorksFeatureFileImporter : IFeatureFileImporter
    {
        public IEnumerable<IFeature> LoadFeatureFile(string filename)
        {
            // Any failure while reading, such as a missing file, is rethrown as a new Exception
            // carrying only the original message, passed through ExceptionHelper.Log.
            try
            {
                double tst;

                //read the file
                int alignment_offset = 0;
                bool simple_file = false;
                using (System.IO.StreamReader PWFeatureFile = new System.IO.StreamReader(filename))
                {
                    // The loop always ends after the first line: both branches of the field-count
                    // test break, so only that line sets alignment_offset and simple_file. An
                    // empty file leaves both at their defaults, which selects the full layout with
                    // no offset.
                    while (!PWFeatureFile.EndOfStream)
                    {
                        string line = PWFeatureFile.ReadLine();
                        // When the first line contains this marker, name, property and value are
                        // read one column to the right.
                        if (line.Contains("Table Type,Statistical Process Control (Overall Statistics)"))
                            alignment_offset = 1;
                        if (line.Split(',').Length >= 11)
                        {
                            break;
                        }
                        else
                        {
                            simple_file = true;
                            break;
                        }
                    }
                }

                if (simple_file)
                {
                    // Example with offset 0: the row "circle 1,Diameter,12.5,x" has four fields
                    // and a numeric third one, so it joins the "circle 1" group as Property
                    // "Diameter", Value 0.0125. Rows with fewer than four fields, or a non-numeric
                    // value such as a header, are dropped.
                    var tsvFileGroupsNominal =
                        from line in System.IO.File.ReadLines(filename)
                        select new { raw = line, entries = line.Split(',') } into a
                        where (a.entries.Length > alignment_offset + 3) && Double.TryParse(a.entries[alignment_offset + 2], out tst)
                        group new
                        {
                            Name = a.entries[alignment_offset+Convert.ToInt32(0)],
                            Property = a.entries[alignment_offset+Convert.ToInt32(1)],
                            Value = Double.Parse(a.entries[alignment_offset+Convert.ToInt32(2)]) / 1000.0
                        } by a.entries[alignment_offset + Convert.ToInt32(0)] into g
                        select g;

                    var section = new List<IFeature>();

                    foreach (var f in tsvFileGroupsNominal)
                    {
                        // StartsWith is case-sensitive, so only names beginning with lowercase
                        // "rectangle" or "polygon" take these branches; other spellings fall
                        // through to CreateFeatureFromPWName, which compares in lower case.
                        if (f.Key.StartsWith("rectangle"))
                        {
                            // These defaults stay when the group has no X or Y row; rows with
                            // other properties are ignored for rectangles.
                            double rect_i = 0.01;
                            double rect_j = 0.13;
                            foreach (var p in f)
                            {
                                if (p.Property == "X")
                                    rect_i = p.Value;
                                else if (p.Property == "Y")
                                    rect_j = p.Value;
                            }
                            // The fixed-size box path is mapped through a matrix built from the
                            // group's X and Y values, with its other four arguments zero.
                            AsiTransformationMatrix tfm = new AsiTransformationMatrix(rect_i, rect_j, 0, 0, 0, 0);
                            ScanPathFeature rect = new ScanPathFeature();
                            rect.Path = MakeBoxScanPath(tfm, 0.035, 0.042, 0.0075);
                            rect.Name = f.Key;
                            section.Add(rect);
                        }
                        else if (f.Key.StartsWith("polygon"))
                        {
                            // Handled as in the rectangle branch: X and Y rows replace these
                            // defaults, and the path uses the same box size and spacing.
                            double cyl_x = -0.08;
                            double cyl_y = 0.04;
                            foreach (var p in f)
                            {
                                if (p.Property == "X")
                                    cyl_x = p.Value;
                                else if (p.Property == "Y")
                                    cyl_y = p.Value;
                            }
                            AsiTransformationMatrix tfm = new AsiTransformationMatrix(cyl_x, cyl_y, 0, 0, 0, 0);
                            ScanPathFeature cyl = new ScanPathFeature();
                            cyl.Path = MakeBoxScanPath(tfm, 0.035, 0.042, 0.0075);
                            cyl.Name = f.Key;
                            section.Add(cyl);
                        }
                        else
                        {
                            // A name that matches no PolyWorks type gives null and is skipped.
                            IFeature newpwfeature = CreateFeatureFromPWName(f.Key);
                            if (newpwfeature != null)
                            {
                                foreach (var p in f)
                                {
                                    AssignNominalCoordinateByName(newpwfeature, p.Property, p.Value);
                                }
                                section.Add(newpwfeature);
                            }
                        }
                    }

                    return section;
                }
                else
                {
                    // Columns 8 to 10 are read without the offset, and a missing or non-numeric
                    // cell gives 0 for that component.
                    var tsvFileGroupsNominal =
                        from line in System.IO.File.ReadLines(filename)
                        select new { raw = line, entries = line.Split(',') } into a
                        where (a.entries.Length > alignment_offset + 3) && Double.TryParse(a.entries[alignment_offset + 2], out tst)
                        group new
                        {
                            Name = a.entries[alignment_offset + Convert.ToInt32(0)],
                            Property = a.entries[alignment_offset + Convert.ToInt32(1)],
                            Value = Double.Parse(a.entries[alignment_offset + Convert.ToInt32(2)]) / 1000.0,
                            I = (a.entries.Length > 8 && Double.TryParse(a.entries[8], out tst)) ? Double.Parse(a.entries[8]) / 1000.0 : 0.0,
                            J = (a.entries.Length > 9 && Double.TryParse(a.entries[9], out tst)) ? Double.Parse(a.entries[9]) / 1000.0 : 0.0,
                            K = (a.entries.Length > 10 && Double.TryParse(a.entries[10], out tst)) ? Double.Parse(a.entries[10]) / 1000.0 : 0.0,
                        } by a.entries[alignment_offset + Convert.ToInt32(0)] into g
                        select g;

                    var section = new List<IFeature>();

                    // Unlike the simple layout, rectangle and polygon names get no box path here;
                    // CreateFeatureFromPWName returns a bare ScanPathFeature for them.
                    foreach (var f in tsvFileGroupsNominal)
                    {
                        //create feature basd on name
                        IFeature newpwfeature = CreateFeatureFromPWName(f.Key);
                        if (newpwfeature != null)
                        {
                            foreach (var p in f)
                            {
                                AssignNominalCoordinateByName(newpwfeature, p.Property, p.Value);
                                // Only a SurfaceNormalFeature takes a normal from the file, and
                                // only from the row whose property reads "surface point x" in any
                                // case; that row's I, J and K replace the whole normal.
                                if (newpwfeature is SurfaceNormalFeature && p.Property.ToLower() == "surface point x")
                                    ((SurfaceNormalFeature)newpwfeature).Normal = new Vector3D(p.I, p.J, p.K);
                            }
                            section.Add(newpwfeature);
                        }
                    }

                    return section;
                }

            }
            catch (Exception e) { throw ExceptionHelper.Log(new Exception(e.Message), null); }
        }
        private void AssignNominalCoordinateByName(IFeature feature, string name, double value)
        {
            try
            {
                // Casting first means every property, including I, J, K and Diameter, needs the
                // feature to be an ISinglePointFeature; if it is not, the cast throws, the catch
                // logs it and only that one property is skipped while the import goes on.
                Point3D tmp = ((ISinglePointFeature)feature).Location;
                switch (name)
                {
                    case "I":
                        if (feature is HoleFeature)
                        {
                            Vector3D temp = ((HoleFeature)feature).Normal;
                            ((HoleFeature)feature).Normal = new Vector3D(value, temp.J, temp.K);
                        }
                        break;
                    case "J":
                        if (feature is HoleFeature)
                        {
                            Vector3D temp = ((HoleFeature)feature).Normal;
                            ((HoleFeature)feature).Normal = new Vector3D(temp.I, value, temp.K);
                        }
                        break;
                    case "K":
                        if (feature is HoleFeature)
                        {
                            Vector3D temp = ((HoleFeature)feature).Normal;
                            ((HoleFeature)feature).Normal = new Vector3D(temp.I, temp.J, value);
                        }
                        break;
                    // The file gives a diameter and the features store a radius: a scaled value of
                    // 0.01 sets Radius to 0.005. Only holes and spheres take it.
                    case "Diameter":
                        if (feature is HoleFeature)
                            ((HoleFeature)feature).Radius = value / 2.0;
                        else if (feature is MatteSphereFeature)
                            ((MatteSphereFeature)feature).Radius = value / 2.0;
                        break;
                    default:
                        // Any other name is matched by its last letter, so "X" and "Surface Point
                        // X" both set the X coordinate while keeping Y and Z. The match is
                        // case-sensitive, so a name ending in lowercase "x" reaches the error
                        // below.
                        if (name.EndsWith("X"))
                        {
                            ((ISinglePointFeature)feature).Location = new Point3D(value, tmp.Y, tmp.Z);
                        }
                        else if (name.EndsWith("Y"))
                        {
                            ((ISinglePointFeature)feature).Location = new Point3D(tmp.X, value, tmp.Z);
                        }
                        else if (name.EndsWith("Z"))
                        {
                            ((ISinglePointFeature)feature).Location = new Point3D(tmp.X, tmp.Y, value);
                        }
                        else
                        {
                            // Thrown only to reach the catch below, which logs the message; the
                            // caller never sees it.
                            throw new Exception(String.Format("Unknown feature property '{0}'", name));
                        }
                        break;

                }
            }
            catch (Exception e)
            {
                GaugingLogger.Log("Error assigning feature property while importing PolyWorks CSV file: {0}", e.Message);
            }
        }

        private IFeature CreateFeatureFromPWName(string name)
        {
            // The tests run in this order and the first match wins, so "circle point 1" becomes a
            // HoleFeature and "sphere surf pt" a MatteSphereFeature. Matching uses the lowercased
            // name, but the feature keeps the name as given.
            string pwname = name.ToLower();
            IFeature stub = null;
            if (pwname.Contains("polygon") || pwname.Contains("rectangle"))
                stub = new ScanPathFeature();
            else if (pwname.Contains("tooling ball") || pwname.Contains("sphere"))
                stub = new MatteSphereFeature();
            else if (pwname.Contains("circle"))
                stub = new HoleFeature();
            else if (pwname.Contains("point") || pwname.Contains("surf pt"))
                stub = new SurfaceNormalFeature();
            else
                GaugingLogger.Log("Unknown feature type while importing PolyWorks CSV File: '{0}'", name);

            if (stub != null)
            {
                stub.Name = name;
            }

            return stub;
        }

        private ScanPath MakeBoxScanPath(AsiTransformationMatrix center, double width, double height, double lineSpacing)
        {
            //number of lines we'll be going to get integer number of lines.  This may leave an
            //awkward partial line at the end
            int lines = (int)(height / lineSpacing);
            double extra = height - lines * lineSpacing;

            List<AsiPoint3D> precenterPath = new List<AsiPoint3D>();

            double f = extra / 2.0;
            double fc = (height / 2.0) - f;
            for (int i = 0; i < lines + 1; i++)
            {
                // alt flips on each row, so consecutive rows run from left to right and then from
                // right to left, giving a back-and-forth path across the width.
                int alt = (i % 2 == 0) ? 1 : -1;
                precenterPath.Add(new AsiPoint3D(-width / 2.0 * alt, fc + i * -lineSpacing, 0));
                precenterPath.Add(new AsiPoint3D(width / 2.0 * alt, fc + i * -lineSpacing, 0));
            }
            //center the path
            IEnumerable<AsiPoint3D> centeredPath =
                from pt in precenterPath
                select center.Multiply(pt);

            List<AsiPoint3D> tmpPath = centeredPath.ToList();

            ScanPath scanPath = new ScanPath();
            // Points were added in pairs, so the list length is even and each pair becomes one
            // straight segment; the moves between rows are not added as segments.
            for (int i = 0; i < tmpPath.Count; i += 2)
            {
                Point3D[] segPts = { tmpPath[i].ToPoint3D(), tmpPath[i + 1].ToPoint3D() };

                scanPath.AddSegment(segPts);
            }

            return scanPath;

        }
    }
}
