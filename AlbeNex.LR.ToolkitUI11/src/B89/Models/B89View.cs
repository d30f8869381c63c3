/*
 * A single B89 view with its name, type, timestamps, transform data and ordered target list. The
 * building constructor needs a drive file with exactly three targets, read as end, start and
 * intermediate by index. For each repeat it adds end and start for Initial and Lite views. Full
 * views also get the intermediate target twice, the second time as a backsight. Any other view
 * type throws.
 */
using System;
using System.Collections.Generic;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.ToolkitUI11.B89.Models;

internal class B89View
{
	public string Name { get; init; } = string.Empty;
	public B89ViewType ViewType { get; init; } = B89ViewType.Full;
	public enum B89ViewType
	{
		Initial,
		Full,
		Lite,
		SingleBall,
		SinglePass,
		RepeatPass,
		BoreVector,
		Vx,
		Cylindricity
	}

	public DateTime StartTime { get; init; } = DateTime.MinValue;

	public DateTime FinishTime { get; init; } = DateTime.MinValue;

	public IReadOnlyList<B89Target> Targets { get; init; } = Array.Empty<B89Target>();

	public Transform3D Transform { get; init; } = Transform3D.Invalid;

	public string TransformStatusStr { get; init; } = "No transform yet. Manually measure trihedral to establish a transform.";

	public Transform3D TrihedralMeasurement { get; init; } = Transform3D.Invalid;

	public double TrihedralQuality { get; init; } = Double.NaN;

	public B89View()
	{
	}

	public B89View(DriveFile drive, B89ViewType viewType, int numRepeats)
	{
		ViewType = viewType;
		// Only Initial views replace the default transform status text.
		if (ViewType == B89ViewType.Initial)
		{
			TransformStatusStr = "Measure the two TBs once to enable automated measurement.";
		}

		List<B89Target> targets = new List<B89Target>();
		// Any count other than three throws, including zero. The check comes after the type and
		// status text are set.
		if (drive.TargetList.Count != 3)
		{
			throw new Exception("B89 Drive File must have 3 targets");
		}

		DriveTarget end = drive.TargetList[0];
		DriveTarget start = drive.TargetList[1];
		DriveTarget intermediate = drive.TargetList[2];
		switch (ViewType)
		{
			case B89ViewType.Initial:
			{
				// For example, numRepeats = 3 gives 6 targets in the order end, start, end, start,
				// end, start. A zero or negative count gives an empty list.
				for (int i = 0; i < numRepeats; i++)
				{
					targets.Add(new B89Target { Name = end.Name, Iteration = i, IsBacksight = false });
					targets.Add(new B89Target { Name = start.Name, Iteration = i, IsBacksight = false });
				}

				break;
			}

			case B89ViewType.Full:
			{
				// Here numRepeats = 2 gives 8 targets, four per iteration.
				for (int i = 0; i < numRepeats; i++)
				{
					targets.Add(new B89Target { Name = end.Name, Iteration = i, IsBacksight = false });
					targets.Add(new B89Target { Name = start.Name, Iteration = i, IsBacksight = false });
					targets.Add(new B89Target { Name = intermediate.Name, Iteration = i, IsBacksight = false });
					targets.Add(new B89Target { Name = intermediate.Name, Iteration = i, IsBacksight = true });
				}

				break;
			}
			case B89ViewType.Lite:
			{
				for (int i = 0; i < numRepeats; i++)
				{
					targets.Add(new B89Target { Name = end.Name, Iteration = i, IsBacksight = false });
					targets.Add(new B89Target { Name = start.Name, Iteration = i, IsBacksight = false });
				}

				break;
			}

			// SingleBall, SinglePass, RepeatPass, BoreVector, Vx and Cylindricity views cannot be
			// built through this constructor.
			default:
				throw new ArgumentOutOfRangeException(nameof(viewType));
		}

		Targets = targets;
	}
}
