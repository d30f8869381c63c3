/*
 * Holds a feature's LibFel type and a dictionary of input-geometry settings whose keys come from
 * that type's descriptor. The constructor sets the type, which checks that a descriptor can be
 * found, and then calls InitFromLibFel, which in this class fills the dictionary from the
 * descriptor's InputGeometry category. Derived features expose typed properties that read and
 * write through GetInputGeometryValue and SetInputGeometryValue. CopyFrom carries the type and the
 * settings over to another instance. Mutating members check the frozen flag first.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using LibFel = AlbeNex.LR.LibFel;


namespace AlbeNex.LR.GaugingEngine
{
	/// <summary>
	/// Base class for all LibFel features.
	/// </summary>
	internal class LibFelFeatureBase : Feature, IMeasurementFeature
	{
		private string _featureType;
		private Dictionary<string, object> _inputGeometry = new Dictionary<string, object>();

		public LibFelFeatureBase(string name = null, string featureType = null) : base(name)
		{
			// The order matters because InitFromLibFel uses FeatureType to find the descriptor. A
			// null type leaves the dictionary empty.
			FeatureType = featureType;
			InitFromLibFel();
		}


		[JsonIgnore]
		public string FeatureType
		{
			get
			{
				return _featureType;
			}
			private set
			{
				ThrowIfFrozen();
				// Assigning the current value does nothing, so null at construction just leaves
				// the type unset. Once a type is set, any different value throws.
				if (_featureType != value)
				{
					if (_featureType != null)
					{
						Exception e = new Exception("The feature type cannot be changed once it has been set.");
						throw e.Log();
					}
					if (value == null)
					{
						throw new ArgumentException("Feature type cannot be null").Log();
					}
					_featureType = value;
					if (_featureType != null)
					{
						try
						{
							// The descriptor lookup validates the type name. A null result, or any
							// exception from the lookup, is rethrown as a logged "not found"
							// error.
							if (LibFelFeatureDescriptor == null)
							{
								throw new ArgumentException(string.Format("LibFel feature '{0}' not found.", FeatureType));
							}
						}
						catch (Exception ex)
						{
							Exception e = new Exception(string.Format("LibFel feature '{0}' not found.", FeatureType), ex);
							throw e.Log();
						}
					}
				}
			}
		}

		public T GetInputGeometryValue<T>(string name)
		{
			// An unknown name throws KeyNotFoundException, and a stored value that is not a T
			// throws on the cast.
			return (T) _InputGeometry[name];
		}

		public void SetInputGeometryValue<T>(string name, T value)
		{
			ThrowIfFrozen();

			if (_InputGeometry.ContainsKey(name))
			{
				// The key must already exist from the descriptor. A non-null stored value fixes
				// the type, so a value of another type is refused, while a null slot accepts any
				// T.
				if (_InputGeometry[name] != null && !(_InputGeometry[name] is T))
				{
					Exception e = new ArgumentException(
						string.Format("InputGeometry setting named '{0}' is not of type '{1}'", name, typeof(T).Name));
					throw e.Log();
				}
				_InputGeometry[name] = value;
			}
			else
			{
				Exception e = new ArgumentException(
					string.Format("No InputGeometry setting named '{0}' exists for feature '{1}'", name, FeatureType));
				throw e.Log();
			}
		}

		[JsonIgnore]
		protected Dictionary<string, object> _InputGeometry
		{
			get { return _inputGeometry; }
		}

		/// <summary>
		/// This is a read-only view of the same dictionary, so callers see later changes.
		/// </summary>
		[JsonIgnore]
		public IReadOnlyDictionary<string, object> InputGeometry
		{
			get { return _InputGeometry; }
		}

		protected override void CopyFrom(Feature other)
		{
			ThrowIfFrozen();

			base.CopyFrom(other);

			var fb = other as LibFelFeatureBase;
			if (fb != null)
			{
				// This throws if this instance already holds a different type.
				FeatureType = fb.FeatureType;
				_InputGeometry.Clear();
				foreach (var kv in fb._InputGeometry)
				{
					// ICloneable values are cloned so the copy does not share those objects with
					// the source. All other values are added as they are.
					object value = (kv.Value != null && kv.Value is ICloneable) ? ((ICloneable) kv.Value).Clone() : kv.Value;
					_InputGeometry.Add(kv.Key, value);
				}
			}
		}

		[JsonIgnore]
		public LibFel.FeatureDescriptor LibFelFeatureDescriptor
		{
			get
			{
				return LibFelHelper.LibFelFeatureDescriptor(FeatureType);
			}
		}

		protected virtual void InitFromLibFel()
		{
			ThrowIfFrozen();

			// Clearing first means that running this again leaves no stale keys behind.
			_InputGeometry.Clear();

			if (FeatureType == null)
			{
				return;
			}
			LibFelHelper.InitializeDictionaryFromFeatureDescriptor(LibFelFeatureDescriptor,
				LibFel.FeatureSettingCategory.InputGeometry, _InputGeometry);
		}
	}
}
