/*
 * Public, reflection-driven mirror of an internal ITarget. The target kind is a string name
 * matched against GEAPITargetAttribute on types in this assembly, and feature and measurement
 * values live in two string-keyed dictionaries. InitThisFromITarget fills the dictionaries by
 * reading properties tagged with the input-geometry and measurement-setting attributes. ToITarget
 * reverses this: it creates a fresh ITarget and invokes the setter of each tagged property whose
 * key is present. Values going back pass through CopyVal, which accepts only a fixed set of types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AlbeNex.LR.Common;
using AlbeNex.LR.GaugingEngine;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.API.GaugingEngine
{
	public class GETarget
	{
		/// <summary>
		/// A default-constructed object has no usable target type, so TargetType must be set to a
		/// name from AvailableTargetTypes before ToITarget is called.
		/// </summary>
		public GETarget()
		{
			TargetType = "";
			Guid = Guid.NewGuid();
			InputGeometry = new Dictionary<string, object>();
			MeasurementSettings = new Dictionary<string, object>();
		}

		public GETarget(string targetType)
			: this()
		{
			// An unknown name gives null and is rejected. A known name yields a
			// default-constructed internal target whose values seed the dictionaries, so the new
			// object starts with that type's defaults.
			var ty = TargetNameToTargetType(targetType);
			if (ty == null)
				throw ExceptionHelper.Log(new ArgumentException(string.Format("Target type '{0}' not valid", targetType)));
			var t = (ITarget)Activator.CreateInstance(ty);
			InitThisFromITarget(t);
		}

		public string Name
		{
			get;
			set;
		}
		public string TargetType
		{
			get;
			set;
		}
		public Guid Guid
		{
			get;
			set;
		}

		/// <summary>
		/// All instrument state specific to the feature.
		/// </summary>
		/// <value>The input geometry.</value>
		public Dictionary<string, object> InputGeometry
		{
			get;
			private set;
		}

		/// <summary>
		/// All instrument state specific to the measurement algorithm and scan path generation.
		/// </summary>
		/// <value>The measurement settings.</value>
		public Dictionary<string, object> MeasurementSettings
		{
			get;
			private set;
		}

		public static IEnumerable<string> AvailableTargetTypes
		{
			get
			{
				// Every type in the assembly is scanned on each read, yielding the APIName of each
				// type that carries GEAPITargetAttribute.
				return typeof(GETarget).Assembly.GetTypes().Where(ty => ty.GetCustomAttribute<GEAPITargetAttribute>() != null).Select(ty => ty.GetCustomAttribute<GEAPITargetAttribute>().APIName);
			}
		}

		#region To/From ITarget
		internal static Type TargetNameToTargetType(string name)
		{
			// Returns the first type whose attribute name equals name exactly, or null when none
			// matches.
			return typeof(GETarget).Assembly.GetTypes().Where(ty =>
			{
				var attr = ty.GetCustomAttribute<GEAPITargetAttribute>();
				return attr != null && attr.APIName == name;
			}).FirstOrDefault();
		}

		internal static string TargetTypeToTargetName(Type t)
		{
			var attr = t.GetCustomAttribute<GEAPITargetAttribute>();
			if (attr == null)
				return null;
			return attr.APIName;
		}

		internal ITarget ToITarget()
		{
			var targetType = TargetNameToTargetType(TargetType);
			if (targetType == null)
				throw ExceptionHelper.Log(new Exception(string.Format("Target type '{0}' not valid", TargetType)));
			// The feature type comes from the declared type of the Feature property, so only that
			// type's tagged properties are applied, not those added by a subclass.
			var featureType = targetType.GetProperty("Feature").PropertyType;

			var t = (ITarget)Activator.CreateInstance(targetType);

			// set Guid
			targetType.GetProperty("Guid").GetSetMethod(true).Invoke(t, new object[] { Guid });
			t.Feature.Name = Name;

			// set feature parameters from InputProperties
			foreach (var property in featureType.GetProperties())
			{
				var attr = property.GetCustomAttribute<GEAPIInputGeometryAttribute>();
				// A missing key leaves the target's default value in place, and keys with no
				// matching attribute are ignored.
				if (attr != null && InputGeometry.ContainsKey(attr.APIName))
				{
					property.GetSetMethod(true).Invoke(t.Feature, new object[] { CopyVal(InputGeometry[attr.APIName]) });
				}
			}

			// set measurement parameters from InputProperties
			foreach (var property in targetType.GetProperties())
			{
				var attr = property.GetCustomAttribute<GEAPIMeasurementSettingAttribute>();
				if (attr != null && MeasurementSettings.ContainsKey(attr.APIName))
				{
					property.GetSetMethod(true).Invoke(t, new object[] { CopyVal(MeasurementSettings[attr.APIName]) });
				}
			}
			return t;
		}

		internal GETarget(ITarget from)
			: this()
		{
			InitThisFromITarget(from);
		}

		private void InitThisFromITarget(ITarget from)
		{
			if (from == null)
				throw ExceptionHelper.Log(new ArgumentNullException("from"));

			// The API name comes from the concrete runtime type, so only attributed target classes
			// can be wrapped.
			TargetType = TargetTypeToTargetName(from.GetType());
			if (TargetType == null)
				throw ExceptionHelper.Log(new Exception(string.Format("Target type {0} is not valid for a GETarget", from.GetType().Name)));

			Name = from.Name;
			Guid = from.Guid;

			// Both dictionaries are cleared before refilling, so no keys from an earlier state
			// survive.
			InputGeometry.Clear();
			MeasurementSettings.Clear();

			// Setup input geometry
			foreach (var property in from.Feature.GetType().GetProperties())
			{
				var attr = property.GetCustomAttribute<GEAPIInputGeometryAttribute>();
				if (attr != null)
				{
					InputGeometry[attr.APIName] = property.GetGetMethod(true).Invoke(from.Feature, null);
				}
			}
			// Setup measurement settings
			foreach (var property in from.GetType().GetProperties())
			{
				var attr = property.GetCustomAttribute<GEAPIMeasurementSettingAttribute>();
				if (attr != null)
				{
					// Enum settings are stored as their int value, so API callers see numbers
					// rather than enum members.
					if (property.PropertyType.IsEnum)
						MeasurementSettings[attr.APIName] = (int)property.GetGetMethod(true).Invoke(from, null);
					else
						MeasurementSettings[attr.APIName] = property.GetGetMethod(true).Invoke(from, null);
				}
			}
		}
		#endregion

		#region Internals

		/// <summary>
		/// Copies each value before it is written into a target, so the target does not share
		/// Point3D, Vector3D or inner array instances with the dictionary. Any other type,
		/// including null, throws InvalidCastException.
		/// </summary>
		private object CopyVal(object val)
		{
			if (val is double)
				return (double)val;
			else if (val is int)
				return (int)val;
			else if (val is bool)
				return (bool)val;
			else if (val is Point3D)
				return new Point3D((Point3D)val);
			else if (val is AzElRange)
				return (AzElRange)val;
			else if (val is Vector3D)
				return new Vector3D((Vector3D)val);
			else if (val is IEnumerable<double[]>)
			{
				// Each inner array is copied into a new array, giving a deep copy; [[1,2],[3]]
				// becomes a new list holding two new arrays.
				var l = new List<double[]>();
				foreach (var entry in (IEnumerable<double[]>)val)
				{
					l.Add(new double[entry.Length]);
					entry.CopyTo(l.Last(), 0);
				}
				return l;
			}
			else
			{
				throw ExceptionHelper.Log(new System.InvalidCastException());
			}
		}
		#endregion
	}
}
