/*
 * Reads and writes a line-based CSV layout in which each line is a key followed by comma-separated
 * values, and a line keyed Entry starts a new record. Read groups lines into CsvEntry
 * dictionaries, with each CsvAttribute keeping its values and source line. Write emits records
 * back with the Entry line first and a blank line after each record. CsvAttribute.AsType converts
 * the stored text into the scalar, enum or geometric types the importer asks for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using AlbeNex.LR.Common;

using API = AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine
{
    class GECsvReaderWriter
    {
        /// <summary>
        /// Holds the values of one key in file order; scalar conversions read only the first value,
        /// while geometric ones read all of them.
        /// </summary>
        public class CsvAttribute : List<string>
        {
            public CsvAttribute()
            {

            }

            public CsvAttribute(IEnumerable<string> collection) : base(collection)
            {

            }

            public int LineNumber { get; set; }

            /// <summary>
            /// Numbers parse with the invariant culture, so a dot is the decimal separator, and
            /// bool.Parse accepts true or false in any letter case. An empty attribute makes every
            /// this[0] case throw ArgumentOutOfRangeException.
            /// </summary>
            public object AsType(Type t)
            {
                if (t == typeof(double))
                {
                    return double.Parse(this[0], CultureInfo.InvariantCulture);
                }
                else if(t == typeof(int))
                {
                    return int.Parse(this[0], CultureInfo.InvariantCulture);
                }
                else if(t == typeof(bool))
                {
                    return bool.Parse(this[0]);
                }
                else if (t == typeof (string))
                {
                    return this[0];
                }
                else if (t.IsEnum)
                {
                    // The exporter writes enum settings (e.g. IDCMethod) by name.
                    return Enum.Parse(t, this[0]);
                }
                else if(t == typeof(API.Point3D))
                {
                    // The point, range, vector and transform constructors receive every value as a
                    // double array, so how many values are accepted is up to those constructors.
                    return new API.Point3D(this.Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray());
                }
                else if (t == typeof(API.AzElRange))
                {
                    return new API.AzElRange(this.Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray());
                }
                else if (t == typeof(API.Vector3D))
                {
                    return new API.Vector3D(this.Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray());
                }
                else if (t == typeof(API.Transform3D))
                {
                    return new API.Transform3D(this.Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray());
                }
                else
                {
                    // Types not listed above, including nullable types, are logged and rejected.
                    throw ExceptionHelper.Log(new Exception(String.Format("Unknown type: {0}", t.Name)));
                }
            }
        }

        /// <summary>
        /// Keys use the default case-sensitive comparer; LineNumber is what the importer quotes in
        /// its messages.
        /// </summary>
        public class CsvEntry : Dictionary<string, CsvAttribute>
        {
            public int LineNumber { get; set; }
        }

        public static void Write(List<CsvEntry> elements, System.IO.Stream stream)
        {
            // Disposing the writer also closes the caller's stream.
            using (StreamWriter sw = new StreamWriter(stream))
            {
                foreach (CsvEntry element in elements) //one row has one attribute.
                {
                    // Records without an Entry key are not written.
                    if (element.ContainsKey("Entry"))
                    {
                        var entries = element.Where(k => k.Key == "Entry").Select(k => MakeCSVLine(k));
                        var otherEntries = element.Where(k => k.Key != "Entry").Select(k => MakeCSVLine(k));
                        foreach (var line in entries.Concat(otherEntries))
                        {
                            sw.WriteLine(line);
                        }
                        sw.WriteLine();
                    }
                }
            }
        }
        /// <summary>
        /// Writes the key first, then each value prefixed by a comma, e.g. key A with values 1 and
        /// 2 gives 'A,1,2'; values are written as they are, without quoting.
        /// </summary>
        private static string MakeCSVLine(KeyValuePair<string, CsvAttribute> kvp)
        {
            //Similar to Join in JavaScript.
            return kvp.Value.Aggregate(kvp.Key, (ret, next) => ret += "," + next);
        }

        /// <summary>
        /// Builds records line by line: a line with an empty first token is skipped, values stop at
        /// the first empty token, and an Entry line closes the record in progress. Records with
        /// fewer than two keys are dropped.
        /// </summary>
        public static List<CsvEntry> Read(System.IO.Stream stream)
        {
            List<CsvEntry> readElements = new List<CsvEntry>();
            string line = string.Empty;
            CsvEntry entry = new CsvEntry();

            int lineNumber = 0;
            using (StreamReader sr = new StreamReader(stream))
            {
                while ((line = sr.ReadLine()) != null) //split one line to a element.
                {
                    lineNumber++;
                    string key = string.Empty;
                    // Splitting on every comma means a value cannot itself contain a comma.
                    string[] tokens = line.Split(',');
                    if (tokens.Length > 0 && !string.IsNullOrEmpty(tokens[0]))
                    {
                        var attribute = new CsvAttribute
                        {
                            LineNumber = lineNumber
                        };
                        key = tokens[0];
                        for (int i = 1; i < tokens.Length; ++i)
                        {
                            // Stops at the first blank field, so trailing commas add nothing and
                            // values after a gap are lost, e.g. 'A,1,,2' stores only 1.
                            if (string.IsNullOrEmpty(tokens[i]))
                                break;
                            attribute.Add(tokens[i]);
                        }
                        //If new entry read was started: end previous one and restart new entry.
                        if ((entry.Count > 1 || entry.ContainsKey(key)) && key.ToLower() == "entry")
                        {
                            entry.LineNumber = lineNumber;
                            if (entry.Count > 1)
                                readElements.Add(entry);
                            entry = new CsvEntry();
                        }

                        // A key seen twice in one record makes Add throw ArgumentException.
                        entry.Add(key, attribute);
                        // The first line of a record sets its LineNumber.
                        if(entry.LineNumber == 0)
                        {
                            entry.LineNumber = lineNumber;
                        }
                    }
                }
                //add last one.
                if (entry.Count > 1)
                    readElements.Add(entry);
            }

            return readElements;
        }
    }
}
