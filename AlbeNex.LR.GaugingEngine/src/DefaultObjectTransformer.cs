/*
 * Moves an object's geometry into another coordinate frame by reflection. Transform walks every
 * public property of the object's runtime type and looks up a handler by the property's declared
 * type: Point3D, Vector3D, ScanPath or ScanData. Points and vectors are read, transformed and
 * written back through the setter. ScanPath and ScanData are changed in place on the instance the
 * getter returns. Any property of another type is left as it is.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.MathLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AlbeNex.LR.GaugingEngine
{
	internal class DefaultObjectTransformer : IObjectTransformer
	{

		/// <summary>
		/// Keys are exact types and the lookup uses PropertyType as declared, so a property typed
		/// as a subclass or interface finds no entry and is skipped.
		/// </summary>
		Dictionary<Type, Action<object, PropertyInfo, AsiTransformationMatrix>> _transformers;

		public DefaultObjectTransformer()
		{
			_transformers = new Dictionary<Type, Action<object, PropertyInfo, AsiTransformationMatrix>>()
			{
				{ typeof(Point3D), TransformPoint3DProperty },
				{ typeof(Vector3D), TransformVector3DProperty },
				{ typeof(ScanPath), TransformScanPathProperty },
				{ typeof(ScanData), TransformScanDataProperty }
			};
		}

		public bool CanTransform(object f)
		{
			return true;
		}

		public void Transform(object f, AsiTransformationMatrix tfm)
		{
			foreach (PropertyInfo pi in f.GetType().GetProperties())
			{
				if (_transformers.ContainsKey(pi.PropertyType))
				{
					_transformers[pi.PropertyType](f, pi, tfm);
				}
			}
		}

		private void TransformPoint3DProperty(object f, PropertyInfo pi, AsiTransformationMatrix tfm)
		{
			// GetGetMethod and GetSetMethod return only public accessors, so the property needs a
			// public getter and a public setter.
			Point3D oldPoint = (Point3D)pi.GetGetMethod().Invoke(f, null);
			Point3D newPoint = tfm.Multiply(oldPoint.ToInternalPoint()).ToPoint3D();
			pi.GetSetMethod().Invoke(f, new object[] { newPoint });
		}

		private void TransformVector3DProperty(object f, PropertyInfo pi, AsiTransformationMatrix tfm)
		{
			Vector3D oldVector = (Vector3D)pi.GetGetMethod().Invoke(f, null);
			// Vectors are multiplied by tfm.Matrix, not by tfm itself as points are.
			Vector3D newVector = tfm.Matrix.Multiply(oldVector.ToInternalVector()).ToVector3D();
			pi.GetSetMethod().Invoke(f, new object[] { newVector });
		}

		private void TransformScanPathProperty(object f, PropertyInfo pi, AsiTransformationMatrix tfm)
		{
			ScanPath oldPath = (ScanPath)pi.GetGetMethod().Invoke(f, null);
			// The transformed segments are gathered first, then the same ScanPath instance is
			// cleared and refilled, so the property setter is never called.
			List<IEnumerable<Point3D>> newSegments = new List<IEnumerable<Point3D>>();
			for (int i = 0; i < oldPath.SegmentCount; ++i)
			{
				newSegments.Add(oldPath.SegmentPointsXYZ(i).Select(
					pt => tfm.Multiply(pt.ToInternalPoint()).ToPoint3D()));
			}

			oldPath.Clear();
			foreach (var seg in newSegments)
			{
				oldPath.AddSegment(seg);
			}
		}

		private void TransformScanDataProperty(object f, PropertyInfo pi, AsiTransformationMatrix tfm)
		{
			// ScanData transforms itself, and the object returned by the getter is modified
			// without any write-back.
			ScanData sd = (ScanData)pi.GetGetMethod().Invoke(f, null);
			sd.Transform(tfm);
		}
	}
}
