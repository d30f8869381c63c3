/*
 * Reads a whole delimited file in the constructor into per-column lists typed by the first data
 * row. Each column index maps to a list of doubles or of strings, and header names, or column
 * numbers as text when there is no header row, map to indexes for the lookup methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace AlbeNex.LR.Common11.Utils;

internal class CsvReader
{
    public int Count { get; private set; }

    public List<string> Headers;
    public List<Type> Types;
    public Dictionary<int, List<double>> DoubleColumns;
    public Dictionary<int, List<string>> StringColumns;
    public Dictionary<string, int> HeaderToCol;

    public CsvReader(string filename, bool headerRow, char delimiter = ',')
    {
        Headers = [];
        Types = [];
        DoubleColumns = [];
        StringColumns = [];
        HeaderToCol = [];

        using var sr = new StreamReader(filename);
        int cols;
        if (headerRow)
        {
            // One row of headers to read that tell us:
            // 1 - how many columns we have
            // 2 - what names to use in header column lookups
            Headers = sr.ReadLine()?.Split(delimiter).Select(s => s.Trim()).ToList() ?? [];
            if (Headers.Count == 0)
                throw new ArgumentException("file " + filename + " did not have any columns in the header row", nameof(filename));

            cols = Headers.Count;
            for (var c = 0; c < cols; ++c)
                HeaderToCol[Headers[c]] = c;
        }
        else
        {
            // Read the first row to determine how many columns we have
            var s = sr.ReadLine()?.Trim().Split(delimiter);
            // Split always returns at least one element, so this throws only when the file is
            // empty.
            if (s == null || s.Length == 0)
                throw new ArgumentException("file " + filename + " did not have any columns in the first row", nameof(filename));

            InferTypes(s);

            cols = s.Length;
            for (var c = 0; c < cols; ++c)
            {
                Headers.Add(c.ToString()); // dummy header since we won't get one from the file
                HeaderToCol[Headers[c]] = c;
            }

            // Without a header the first line is both the type sample and the first data row.
            ParseRow(s);
        }


        while (true)
        {
            var line = sr.ReadLine();
            if (line == null)
                break;

            var row = line.Trim().Split(delimiter);
            // A blank line splits to one empty cell and so fails here unless the file has one
            // column.
            if (row == null || row.Length != Headers.Count)
                throw new ArgumentException("file " + filename + " did not have the proper number of columns in a row", nameof(filename));

            // Example: header "x,name" and first row "1.5,abc" make x a double column and name a
            // string column. With no data rows no columns are created, so every lookup throws.
            if (Count == 0)
                InferTypes(row);

            ParseRow(row);
        }
    }

    void InferTypes(IReadOnlyList<string> vals)
    {
        for (var i = 0; i < vals.Count; ++i)
        {
            if (double.TryParse(vals[i], CultureInfo.InvariantCulture, out _))
            {
                Types.Add(typeof(double));
                DoubleColumns[i] = [];
            }
            else
            {
                Types.Add(typeof(string));
                StringColumns[i] = [];
            }
        }
    }

    void ParseRow(IReadOnlyList<string> vals)
    {
        for (var i = 0; i < Types.Count; ++i)
        {
            if (Types[i] == typeof(double))
                DoubleColumns[i].Add(double.Parse(vals[i], CultureInfo.InvariantCulture));
            else
                StringColumns[i].Add(vals[i]);
        }

        Count++;
    }

    public IList<double> DoubleCol(string s)
    {
        // An unknown name, or a column of the other type, throws KeyNotFoundException.
        return DoubleColumns[HeaderToCol[s]];
    }

    public IList<string> StringCol(string s)
    {
        return StringColumns[HeaderToCol[s]];
    }

    public IList<double> DoubleCol(int c)
    {
        return DoubleColumns[c];
    }

    public IList<string> StringCol(int c)
    {
        return StringColumns[c];
    }

    public Type TypeOf(string c)
    {
        return Types[HeaderToCol[c]];
    }

    public Type TypeOf(int c)
    {
        return Types[c];
    }
}
