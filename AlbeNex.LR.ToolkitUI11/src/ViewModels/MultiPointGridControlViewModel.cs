/*
 * Keeps an editable list of Az, El and Fs positions for a grid and fills it from a file.
 * LoadPositions reads a MultiPointSerializationData object through FileIO.Load and replaces the
 * current entries with one MultiPointPositionEntry per stored position. Any failure is reported
 * through ExceptionHelper.Dismiss instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;

using Axis = AlbeNex.LR.Geom11.Axis;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal partial class MultiPointPositionEntry(): ObservableObject
{
    [ObservableProperty]
    private double az;
            
    [ObservableProperty]
    private double el;
            
    [ObservableProperty]
    private int fs;

    /// <summary>
    /// The array is ordered Az, El, Fs, and callers that index it depend on that order.
    /// </summary>
    public double[] Values => [Az, El, Fs];
}

internal
class MultiPointPositionGridControlViewModel
{
    public ObservableCollection<MultiPointPositionEntry> PositionEntries { get; } = new();

    public void LoadPositions(string filename)
    {
        try {
            MultiPointSerializationData data = FileIO.Load<MultiPointSerializationData>(filename, "MultiPointPositions");

            // Clearing happens only after Load returns, so a failed read leaves the previous list
            // intact. A failure while adding leaves a partial list.
            PositionEntries.Clear();
            if (data.Positions.Count > 0) {
                foreach (MultiPointSerializationData.MultiPointPosition position in data.Positions) {
                    PositionEntries.Add(new MultiPointPositionEntry { Az = position.Az, El = position.El, Fs = position.Fs });
                }
            }
        } catch (Exception e) {
            // The error is logged and swallowed, so the caller gets no sign that loading failed.
            ExceptionHelper.Dismiss(e, "Unable to load positions from file.", LogLevel.Error);
        }
    }
        
    /// <summary>
    /// Serialization of multipoint test position data
    /// </summary>
    private class MultiPointSerializationData
    {
        /// <summary>
        /// File shape: a list of positions, each with Az, El and an integer Fs, mirroring the
        /// fields of the grid entry.
        /// </summary>
        public readonly List<MultiPointPosition> Positions = [];
            
        public class MultiPointPosition
        {
            public readonly double Az;
            public readonly double El;
            public readonly int Fs;

            public MultiPointPosition (double az, double el, int fs) {
                Az = az;
                El = el;
                Fs = fs;
            }
        }
    }
}
