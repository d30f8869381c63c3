using AlbeNex.LR.Comm11.GE.GeImpl;
using AlbeNex.LR.Geom11;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.Comm11.GE;

internal static class GeTargetListExtensions
{
  /// <summary>
  /// Calculates optimum order to visit the targets in the list given a start point.
  /// </summary>
  /// <param name="targets"></param>
  /// <param name="startFrom"></param>
  /// <returns>Indices in order of optimum path, start index is in Item2, end index is in Item3</returns>
  public static (int[], double, double) CalculateOptimalOrder(this IList<ITarget> targets, Vector3D startFrom)
  {
    var opt = new PointListOptimizer();
    var indices = opt.Optimize(targets.Select(t => t.NominalCenter).ToList(), startFrom, out double start, out double end);
    return (indices, start, end);
  }

}
