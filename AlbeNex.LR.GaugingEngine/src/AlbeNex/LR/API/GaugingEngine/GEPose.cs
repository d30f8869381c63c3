/*
 * Public description of one measurement pose: alignment and measurement target lists, a nominal
 * alignment, and tolerance settings. PoseFromJson and PoseToJson go through the internal Pose
 * type, using FromInternal and ToInternal to copy each target and setting across. Reading accepts
 * either a bare pose or a measurement plan, and from a plan only the first pose is taken.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using AlbeNex.LR.Common;
using JsonHelper = AlbeNex.LR.GaugingEngine.JsonHelper;

namespace AlbeNex.LR.API.GaugingEngine
{
	public class GEPose
	{
		public List<GETarget> AlignmentTargets { get; } = new List<GETarget>();
		public List<GETarget> MeasurementTargets { get; } = new List<GETarget>();

		public Transform3D NominalAlignment
		{
			get;
			set;
		} = Transform3D.Identity;


		public double MaxAllowableTargetDeviation
		{
			get;
			set;
		} = 1e-3;

		public int MinAllowableAlignmentTargets
		{
			get;
			set;
		} = 3;

		public static GEPose PoseFromJson(string json)
		{
			if (json == null)
				throw ExceptionHelper.Log(new ArgumentNullException());
			try
			{
				// Reading uses the transaction serializer, while PoseToJson writes with the file
				// serializer.
				var res = JsonHelper.TxnSerializer.FromJson(json);

				AlbeNex.LR.GaugingEngine.Pose pose = null;

				// When a plan has several poses, only Poses[0] is used; a plan with no poses is an
				// error.
				if (res is AlbeNex.LR.GaugingEngine.MeasurementPlan plan)
				{
					if (plan.Poses.Count == 0)
						throw ExceptionHelper.Log(new Exception("Measurement plan contained no poses."));
					else
						pose = plan.Poses[0];
				}
				else if (res is AlbeNex.LR.GaugingEngine.Pose p)
				{
					pose = p;
				}
				else
					throw ExceptionHelper.Log(new Exception("Json did not contain a pose"));
				return FromInternal(pose);
			}
			catch (Exception ex)
			{
				// Every failure in the try, including the exceptions thrown above, is wrapped
				// again with this message, so the specific cause is in the inner exception.
				throw ExceptionHelper.Log(new Exception("Error converting json to Pose.", ex));
			}
		}

		public static string PoseToJson(GEPose pose)
		{
			if (pose == null)
				throw ExceptionHelper.Log(new ArgumentNullException());
			try
			{
				var ip = ToInternal(pose);
				return JsonHelper.FileSerializer.ToJson(ip);
			}
			catch (Exception ex)
			{
				throw ExceptionHelper.Log(new Exception("Error converting GEPose to json.", ex));
			}
		}

		internal static GEPose FromInternal(AlbeNex.LR.GaugingEngine.Pose pose)
		{
			var to = new GEPose();

			// Targets are wrapped in new GETarget objects rather than shared with the internal
			// pose.
			to.AlignmentTargets.AddRange(pose.AlignmentTargets.Select(t => new GETarget(t)));
			to.MeasurementTargets.AddRange(pose.MeasurementTargets.Select(t => new GETarget(t)));
			to.NominalAlignment = pose.NominalAlignment;
			to.MinAllowableAlignmentTargets = pose.MinAllowableAlignmentTargets;
			to.MaxAllowableTargetDeviation = pose.MaxAllowableTargetDeviation;

			return to;
		}
		internal static AlbeNex.LR.GaugingEngine.Pose ToInternal(GEPose pose)
		{
			var to = new AlbeNex.LR.GaugingEngine.Pose();

			// Each target is converted through ToITarget and then cast, so a target whose type
			// does not implement IAlignmentTarget throws InvalidCastException here.
			foreach (var a in pose.AlignmentTargets.Select(t => (AlbeNex.LR.GaugingEngine.IAlignmentTarget)t.ToITarget()))
			{
				to.AlignmentTargets.Add(a);
			}
			foreach (var m in pose.MeasurementTargets.Select(t => (AlbeNex.LR.GaugingEngine.IMeasurementTarget)t.ToITarget()))
			{
				to.MeasurementTargets.Add(m);
			}
			to.NominalAlignment = pose.NominalAlignment;
			to.MinAllowableAlignmentTargets = pose.MinAllowableAlignmentTargets;
			to.MaxAllowableTargetDeviation = pose.MaxAllowableTargetDeviation;

			return to;
		}
	}
}
