using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Null Reference Resolver
    /// Provides for disabling the reference handling through serializers
    /// Causes the serializer to do a "deep copy" (no refs) serialization.
    /// This is needed for propogating and merging transactions. 
    /// </summary>
    class NullReferenceResolver : IReferenceResolver
    {
        public void AddReference(object context, string reference, object value)
        {

        }

        public string GetReference(object context, object value)
        {
            // Returning null and false means the serializer never writes $id/$ref, so shared
            // objects are duplicated in full.
            return null;
        }

        public bool IsReferenced(object context, object value)
        {
            return false;
        }

        public object ResolveReference(object context, string reference)
        {
            // A $ref read with this resolver yields null instead of the shared object.
            return null; // JsonSerializer will deserialize into orignal
        }
    }
}
