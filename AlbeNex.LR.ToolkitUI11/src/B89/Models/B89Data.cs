/*
 * A serializable B89 session made of the drive file, the full/lite flag, the operator name and an
 * ordered list of views. The default name arrays are kept out of the JSON and only used to build
 * views. The building constructor adds one end-on Initial view, then an extra Full view in full
 * mode, and then one view for each bar, distance and rotation (4 × 2 × 4 = 32). That gives 33
 * views in lite mode and 34 in full mode.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using AlbeNex.LR.Comm11.Utils;

namespace AlbeNex.LR.ToolkitUI11.B89.Models;

internal class B89Data 
{
	[JsonIgnore] public readonly string[] DefaultLrRotations = { "0deg", "90deg", "180deg", "270deg" };
	[JsonIgnore] public readonly string[] DefaultBarOrientations = { "Horiz", "LDiag", "RDiag", "Vert" };
	[JsonIgnore] public readonly string[] DefaultDistanceNames = { "3m", "6m" };
	[JsonIgnore] public readonly string DefaultFullFirstDistanceName = "2m";
	
	/// <summary>
	/// Instantiate with no parameters for (de)serialization
	/// </summary>
	public B89Data()
	{
	}

	public B89Data(DriveFile drive, bool isFull, int numEndOnRepeats, int numStandardViewRepeats)
	{
		DriveFile = drive;
		IsFull = isFull;

		Views.Add(new B89View(drive, B89View.B89ViewType.Initial, numEndOnRepeats) { Name = "End-On Initial" });

		if (isFull)
		{
			// This extra view comes out named "Horiz-2m-0deg".
			Views.Add(new B89View(drive, B89View.B89ViewType.Full, numStandardViewRepeats)
				{ Name = $"{DefaultBarOrientations[0]}-{DefaultFullFirstDistanceName}-{DefaultLrRotations[0]}" });
		}

		// Bar is the outer loop and rotation the inner one, so the names run "Horiz-3m-0deg",
		// "Horiz-3m-90deg" and so on up to "Vert-6m-270deg".
		foreach (string bar in DefaultBarOrientations)
		{
			foreach (string distance in DefaultDistanceNames)
			{
				foreach (string rotation in DefaultLrRotations)
				{
					Views.Add(new B89View(drive, isFull ? B89View.B89ViewType.Full : B89View.B89ViewType.Lite,
						numStandardViewRepeats) { Name = $"{bar}-{distance}-{rotation}" });
				}
			}
		}
	}

	public DriveFile DriveFile { get; init; } = new DriveFile();

	public bool IsFull { get; init; }

	public List<B89View> Views { get; init; } = new List<B89View>();

	public string OperatorName { get; set; } = string.Empty;
}
