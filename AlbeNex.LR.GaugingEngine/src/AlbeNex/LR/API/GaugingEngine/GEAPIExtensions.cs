/*
 * Extension methods that convert between the public GETarget type and the internal ITarget type.
 * The conversions are iterator methods, so each element is converted only when the sequence is
 * enumerated. Optimize converts the targets to ITarget, calls OptimizeOrder, and converts the
 * result back. ToJson converts the targets and serializes them.
 */
using System.Collections.Generic;
using AlbeNex.LR.Common;
using AlbeNex.LR.GaugingEngine;
using AlbeNex.LR.GaugingEngine.GeomTools;
using JsonHelper = AlbeNex.LR.GaugingEngine.JsonHelper;

namespace AlbeNex.LR.API.GaugingEngine
{
	public static class GEAPIExtensions
	{
		/// <summary>
		/// The returned sequence holds new GETarget objects built from the reordered ITargets, not
		/// the caller's own instances.
		/// </summary>
		public static IEnumerable<GETarget> Optimize(this IEnumerable<GETarget> targetList, Point3D startingLocation = default(Point3D))
		{
			return targetList.ToITarget().OptimizeOrder(startingLocation, false).ToGETarget();
		}

		/// <summary>
		/// Turns an IEnumerable of GETargets into an easily serialized JSON object
		/// </summary>
		/// <param name="targetList">The target list.</param>
		/// <returns>A JSON string</returns>
		public static string ToJson(this IEnumerable<GETarget> targetList)
		{
			try
			{
				// The lazy ToITarget sequence is enumerated inside this call, so an invalid target
				// type is raised here and wrapped by the catch below.
				return JsonHelper.TxnSerializer.ToJson(targetList.ToITarget());
			}
			catch (System.Exception ex)
			{
				throw ExceptionHelper.Log(new System.Exception("Unable to convert target collection to Json. See inner exception for more details", ex));
			}
		}

		internal static IEnumerable<ITarget> ToITarget(this IEnumerable<GETarget> targetList)
		{
			foreach (var entry in targetList)
			{
				yield return entry.ToITarget();
			}
			yield break;
		}

		internal static IEnumerable<GETarget> ToGETarget(this IEnumerable<ITarget> targetList)
		{
			foreach (var entry in targetList)
			{
				// Each element becomes a new GETarget, and its constructor throws for an ITarget
				// type that has no API name.
				yield return new GETarget(entry);
			}
			yield break;
		}

		internal static IEnumerable<GETargetResult> ToGETargetResult(this IEnumerable<TargetResult> targetResultList)
		{
			foreach (var entry in targetResultList)
			{
				yield return new GETargetResult(entry);
			}
			yield break;
		}
	}
}
