using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using AlbeNex.LR.Common;


namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Guid Reference Resolver
    /// It provides for deserialization to cache refs/supplies refs if they've been cached in previous operaions.
    /// </summary>
    class GuidReferenceResolver : IReferenceResolver
    {
        /// <summary>
        /// Reference cache. Guid -> IHasGuid
        /// </summary>
        private readonly IDictionary<Guid, IHasGuid> _refs = new Dictionary<Guid, IHasGuid>();

        /// <summary>
        /// Resolve reference
        /// </summary>
        public object ResolveReference(object context, string reference)
        {
            // The reference must be GUID text; anything else makes the Guid constructor throw.
            var r = new Guid(reference);
            IHasGuid o;
            _refs.TryGetValue(r, out o);
            // An unknown GUID returns null, not an exception.
            return o;
        }

        /// <summary>
        /// Get reference
        /// </summary>
        public string GetReference(object context, object value)
        {
            if (value is IHasGuid)
            {
                var obj = (IHasGuid)value;
                // Asking for a reference also registers the object, so later IsReferenced calls
                // for the same Guid return true.
                _refs[obj.Guid] = obj;
                return obj.Guid.ToString();
            }

            return null;
        }

        /// <summary>
        /// Check whether a reference has been cached.
        /// </summary>
        public bool IsReferenced(object context, object value)
        {
            if (value is IHasGuid)
            {
                var obj = (IHasGuid)value;
                // Identity is by Guid, not by instance, so two distinct objects with equal Guids
                // count as one reference.
                return _refs.ContainsKey(obj.Guid);
            }

            return false;
        }

        /// <summary>
        /// Add a reference
        /// </summary>
        public void AddReference(object context, string reference, object value)
        {
            var r = new Guid(reference);
            if (value is IHasGuid)
            {
                // An existing entry for the same Guid is overwritten, so the last registered
                // object wins.
                _refs[r] = (IHasGuid)value;
            }
            else
            {
                throw ExceptionHelper.Log(new ArgumentException("Unknown object type", nameof(value)));
            }
        }
    }
}
