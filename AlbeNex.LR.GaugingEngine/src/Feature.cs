using System;

using Newtonsoft.Json;

using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
	/// <summary>
	/// A basic impelementation of IFeature.
	/// </summary>
	internal abstract class Feature : IFeature
	{
		private string _name;
		private bool _isFrozen;

		/// <summary>
		/// Constructs an instance and sets Name to the supplied value if not null.
		/// </summary>
		/// <param name="name"></param>
		protected Feature(string name = null)
		{
			// The name may be null; a new Guid identifies each instance.
			Name = name;
			Guid = Guid.NewGuid();
		}

		/// <summary>
		/// Gets or sets the name of the feature.
		/// </summary>
		public string Name
		{
			get 
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// Gets the ID string that acts as a unique key for this feature.
		/// </summary>
		[JsonIgnore]
		public Guid Guid { get; protected set; }

		/// <summary>
		/// Returns a shallow copy of the object.
		/// </summary>
		public virtual object Clone()
		{
			// Needs a public parameterless constructor on the runtime type.
			Feature f = Activator.CreateInstance(GetType()) as Feature;
			f.CopyFrom(this);
			// Clone keeps the source Guid, so the clone and the original compare as the same
			// feature key.
			f.Guid = Guid;
			return f;
		}

		/// <summary>
		/// Iteratively copy properties from other to this.
		/// </summary>
		/// <param name="other"></param>
		protected virtual void CopyFrom(Feature other)
		{
			// Copying into a frozen feature throws before anything changes.
			ThrowIfFrozen();

			Name = other.Name;
		}
		
		/// <summary>
		/// Gets a value indicating whether this object is frozen/read-only.
		/// Setter and methods which modify the object's state are forbidden
		/// and throw/return an error when called. 
		/// </summary>
		[JsonIgnore]
		public bool IsFrozen
		{
			get
			{
				return _isFrozen;
			}
		}

		/// <summary>
		/// Makes the object immutable. (Cannot be undone.)
		/// </summary>
		public void Freeze()
		{
			// No unfreeze exists; every setter that calls ThrowIfFrozen then throws.
			_isFrozen = true;
		}

		#region Freezing related

		/// <summary>
		/// Checks if the object is frozen, and throws a FrozenObjectException if so.
		/// Else, returns normally.  Use at the top of setters and methods.
		/// </summary>
		protected void ThrowIfFrozen()
		{
			if (IsFrozen)
			{
				throw new FrozenObjectException().Log();
			}
		}

		#endregion
	}
}
