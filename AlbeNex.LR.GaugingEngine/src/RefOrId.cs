using System;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// A class that contains a reference or a Guid id
    /// </summary>
    internal class RefOrId<T> : IHasGuid, ICloneable
        where T : class, IHasGuid
    {
        /// <summary>
        /// Invariant: whenever _ref is non-null, _id holds the Guid the reference had when it was
        /// assigned.
        /// </summary>
        private T _ref;
        private Guid _id = Guid.Empty;

        /// <summary>
        /// Gets if the Id is associated to a reference
        /// </summary>
        public bool HasRef
        {
            get { return _ref != null; }
        }

        /// <summary>
        /// Gets or sets Guid
        /// </summary>
        public Guid Guid
        {
            // This returns the stored id. It does not follow later changes to the referenced
            // object's own Guid.
            get { return _id; }
            set
            {
                // Setting an id that differs from the held reference's Guid drops the reference.
                // Setting the same id keeps it.
                if (_ref != null && _ref.Guid != value)
                {
                    // Id belong to Ref but does not match its Id. reset the reference
                    _ref = null;
                }
                _id = value;
            }
        }

        /// <summary>
        /// creates an "empty RefId"
        /// </summary>
        public RefOrId()
        {
        }

        /// <summary>
        /// creates an Ref with the given reference
        /// </summary>
        /// <param name="r"></param>
        public RefOrId(T r)
        {
            _ref = r;
            // A null reference gives Guid.Empty.
            _id = _ref != null ? _ref.Guid : Guid.Empty;
        }

        /// <summary>
        /// creates an Ref with no reference but an Id
        /// </summary>
        /// <param name="id"></param>
        public RefOrId(Guid id)
        {
            _ref = null;
            _id = id;
        }

        /// <summary>
        /// This shares the other's reference rather than cloning it, and falls back to copying only
        /// the id. A null other yields an empty instance.
        /// </summary>
        public RefOrId(RefOrId<T> other)
        {
            if (other != null)
            {
                if (other.HasRef)
                    Ref = other.Ref;
                else
                    Guid = other.Guid;
            }
        }

        /// <summary>
        /// Assigns a new reference. Ref and Id will be coherent.
        /// </summary>
        /// <param name="r"></param>
        public void Assign(T r)
        {
            Ref = r;
        }

        /// <summary>
        /// Assigns a new Id. Ref will be set to null.
        /// </summary>
        /// <param name="id"></param>
        public void Assign(Guid id)
        {
            Guid = id;
        }

        /// <summary>
        /// Copy values from <param name="other"/>
        /// </summary>
        /// <param name="other"></param>
        public void AssignFrom(RefOrId<T> other)
        {
            // A null other only clears the reference. Through the Ref setter the previous id is
            // kept.
            if (other == null)
                Assign(default(T));
            else
            {
                if (other.HasRef)
                    Assign(other.Ref);
                else
                    Assign(other.Guid);
            }
        }

        /// <summary>
        /// Gets or sets the reference
        /// </summary>
        public T Ref
        {
            get { return _ref; }
            set
            {
                // Assigning null clears the reference but keeps the last id, so HasRef becomes
                // false while Guid still holds the old value.
                if (_ref != value)
                {
                    _ref = value;
                    if (_ref != null)
                        _id = _ref.Guid;
                }
            }
        }

        /// <summary>
        /// t must not be null, or the conversion throws.
        /// </summary>
        public static implicit operator Guid(RefOrId<T> t)
        {
            return t.Guid;
        }

        /// <summary>
        /// When only an id is held, this yields null. t itself must not be null.
        /// </summary>
        public static implicit operator T(RefOrId<T> t)
        {
            return t.Ref;
        }

        public static implicit operator RefOrId<T>(T r)
        {
            return new RefOrId<T>(r);
        }

        public static implicit operator RefOrId<T>(Guid id)
        {
            return new RefOrId<T>(id);
        }

        /// <summary>
        /// Equality compares Guid only. A holder with a reference and an id-only holder with the
        /// same Guid are equal, and two empty holders (Guid.Empty) are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as RefOrId<T>;

            if (other == null)
                return false;

            return Guid == other.Guid;
        }

        /// <summary>
        /// The hash follows Guid, which is settable. Changing Guid after insertion into a
        /// hash-based collection changes the hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Guid.GetHashCode();
        }

        public object Clone()
        {
            return new RefOrId<T>(this);
        }

        /// <summary>
        /// Two null operands are equal, and one null operand makes them unequal. Otherwise the
        /// Guids are compared, as in Equals.
        /// </summary>
        static public bool operator ==(RefOrId<T> a, RefOrId<T> b)
        {
            if (ReferenceEquals(a, null) && ReferenceEquals(b, null))
                return true;

            if (ReferenceEquals(a, null) && !ReferenceEquals(b, null))
                return false;

            if (!ReferenceEquals(a, null) && ReferenceEquals(b, null))
                return false;

            if (ReferenceEquals(a, b))
                return true;

            return a.Guid == b.Guid;
        }

        static public bool operator !=(RefOrId<T> a, RefOrId<T> b)
        {
            return !(a == b);
        }
    }
}
