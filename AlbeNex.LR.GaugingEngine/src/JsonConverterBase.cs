using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System.Runtime.Serialization;
using AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Base class for custom converters, not Type specific.
    /// </summary>
    abstract class JsonConverterBase : JsonConverter
    {
        public static Type TypeStringToType(string typeName, SerializationBinder binder)
        {
            string assemblyName = null;
            int commaIdx = typeName.IndexOf(',');
            if (commaIdx >= 0)
            {
                // Everything after the first comma is treated as the assembly name. For example,
                // "Pose, GE.Lib" gives type "Pose" and assembly "GE.Lib".
                assemblyName = typeName.Substring(commaIdx + 1).Trim();
                typeName = typeName.Substring(0, commaIdx).Trim();
            }

            return binder.BindToType(assemblyName, typeName);
        }
    }

    /// <summary>
    /// Base class for Type Specific JsonConverters
    /// </summary>
    /// <typeparam name="T">Type for this Converter</typeparam>
    abstract class JsonConverterBase<T> : JsonConverterBase
    {       
        /// <summary>
        /// The can read flag
        /// </summary>
        protected bool _canRead;
        
        /// <summary>
        /// The can write flag
        /// </summary>
        protected bool _canWrite;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="canRead">True if Read is supported</param>
        /// <param name="canWrite">True if Write is supported</param>
        protected JsonConverterBase(bool canRead = false, bool canWrite = false)
        {
            _canRead = canRead;
            _canWrite = canWrite;
        }
        
        /// <summary>
        /// Private Set a proper by by name and value
        /// </summary>
        /// <param name="obj">Object to private set</param>
        /// <param name="prop">Property</param>
        /// <param name="val">Value</param>
        protected void PrivateSet(object obj, string prop, object val)
        {
            // This throws if the property does not exist or has no setter of any visibility.
            obj.GetType().GetProperty(prop).GetSetMethod(true).Invoke(obj, new object[] { val });
        }

        /// <summary>
        /// Helper to do JToken ToObject conversion
        /// </summary>        
        protected TObj ToObject<TObj>(JToken tok, JsonSerializer serializer, Func<TObj> defaultValCreator = null)
        {
            if (tok == null)
            {
                if (defaultValCreator != null)
                    return defaultValCreator();
                return default(TObj);
            }

            return tok.ToObject<TObj>(serializer);
        }

        /// <summary>
        /// Private set using a JToken Object, auto conversion to TObj
        /// </summary>
        /// <typeparam name="TObj">Value type</typeparam>
        /// <param name="obj">GE Object</param>
        /// <param name="prop">Property to set</param>
        /// <param name="tok">JToken to convert</param>
        /// <param name="serializer">Serializer to use for conversion</param>
        protected void PrivateSet<TObj>(object obj, string prop, JToken tok, JsonSerializer serializer, Func<TObj> defaultValCreator = null)
        {
            // The JSON key must equal the property name. A missing key gives the default or the
            // defaultValCreator result, and the property is still assigned.
            var val = ToObject<TObj>(tok[prop], serializer, defaultValCreator);
            var propToSet = obj.GetType().GetProperty(prop);
            if (propToSet.GetSetMethod(true) == null)
            {
                // When the runtime type's property lookup finds no setter, it is looked up again
                // on the declaring type to reach a private setter declared there.
                propToSet = propToSet.DeclaringType.GetProperty(propToSet.Name);
            }
            propToSet.GetSetMethod(true).Invoke(obj, new object[] { val });
        }

        /// <summary>
        /// Add converted jProp to JObject if val is not null
        /// </summary>
        /// <typeparam name="TObj">Value type</typeparam>
        /// <param name="jObj">JObject to append to</param>
        /// <param name="obj">Value</param>
        /// <param name="serializer">Serializer to use for conversion</param>
        protected void AddJProperty<TObj>(JObject jObj, TObj obj, string propName, JsonSerializer serializer)
        {
            if (obj == null)
                return;


            // special handling for enumerable types
            if (obj is IEnumerable<object>)
            {
                jObj.Add(new JProperty(propName,
                    new JArray(((IEnumerable<object>)obj).Select(x => JToken.FromObject(x, serializer)).ToArray())
                    ));
            }
            else
            {
                jObj.Add(new JProperty(propName, JToken.FromObject(obj, serializer)));
            }
        }

        /// <summary>
        /// Can convert?
        /// </summary>
        /// <param name="objectType">Type to convert</param>
        /// <returns>True if convertable</returns>
        public override bool CanConvert(Type objectType)
        {
            return IsExactConverterMatchFor(objectType);
        }

        public bool IsExactConverterMatchFor(Type objectType)
        {
            return objectType == typeof(T);
        }

        /// <summary>
        /// See JsonConverter.CanRead
        /// </summary>
        public override bool CanRead
        {
            get { return _canRead; }
        }

        /// <summary>
        /// See JsonConverter.CanWrite
        /// </summary>
        public override bool CanWrite
        {
            get { return _canWrite; }
        }

        /// <summary>
        /// (Not supported) WriteJson
        /// </summary>
        /// <param name="writer">Writer</param>
        /// <param name="value">Value to write</param>
        /// <param name="serializer">Serializer</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// (Not supported) ReadJson
        /// </summary>
        /// <param name="reader">JsonReader</param>
        /// <param name="objectType">Object type</param>
        /// <param name="existingValue">Exiting object</param>
        /// <param name="serializer">Serializer</param>
        /// <returns>Deserialized object</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Converter for GEObjects
    /// </summary>
    /// <typeparam name="T"></typeparam>
    class JsonGEObjectConverter<T> : JsonConverterBase<T>, IConvertsJObject
    {
        /// <summary>
        /// Convert derived types
        /// </summary>
        /// <remarks>If not set, standard type matching is used.</remarks>
        private bool _convertDerivedTypes;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="convertDerivedTypes">if set to <c>true</c> [convert derived types].</param>
        public JsonGEObjectConverter(bool convertDerivedTypes = false) : base(true, true)
        {
            _convertDerivedTypes = convertDerivedTypes;
        }

        /// <summary>
        /// Can convert specified object type?
        /// </summary>
        /// <param name="objectType">Type to check</param>
        /// <returns>True if supported. False if not supported</returns>
        public override bool CanConvert(Type objectType)
        {
            if (_convertDerivedTypes)
            {
                // With derived conversion on, any subtype is accepted, which lets one instance
                // serve a whole interface hierarchy.
                return typeof(T).IsAssignableFrom(objectType);
            }
            else
            {
                return base.CanConvert(objectType);
            }
        }

        /// <summary>
        /// Write to JSON
        /// </summary>
        /// <param name="writer">JsonWriter</param>
        /// <param name="value">Object to write</param>
        /// <param name="serializer">JsonSerializer</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The object could already be being written to json by another thread
            // lock to ensure consistent serialized data
            object lockObj = value is IHasLockObj ? ((IHasLockObj)value).LockObj : new object();
            // Locking the shared LockObj keeps another thread from changing the object while it is
            // being written.
            lock (lockObj)
            {
                var rval = (T)value;
                JObject jObj = new JObject();

                // $type and $id are written for IHasGuid objects only
                if (rval is IHasGuid)
                {
                    // CheckRefExists also registers the object, so the first occurrence is written
                    // in full and every later one becomes a $ref.
                    if (!CheckRefExists(value, serializer))
                    {
                        // The runtime type's short name is written; reading relies on the binder
                        // resolving it without an assembly name.
                        this.AddJProperty<string>(jObj, rval.GetType().Name, "$type", serializer);
                        this.AddJProperty<string>(jObj, ((IHasGuid)rval).Guid.ToString(), "$id", serializer);

                        WriteToJObject(jObj, rval, serializer);
                    }
                    else
                    {
                        // Write out $ref only
                        this.AddJProperty<string>(jObj, ((IHasGuid)rval).Guid.ToString(), "$ref", serializer);
                    }
                }
                else
                {
                    WriteToJObject(jObj, rval, serializer);
                }

                // The object is built as a JObject first, so $type and $id precede the merged
                // properties in the output.
                writer.WriteToken(jObj.CreateReader());
            }
        }

        /// <summary>
        /// Write to JObject (to be overidden)
        /// </summary>
        /// <param name="obj">JObject</param>
        /// <param name="value">Object</param>
        /// <param name="serializer">JsonSerializer</param>
        protected virtual void WriteToJObject(JObject obj, T value, JsonSerializer serializer)
        {
            // "SuspendConverter" prevents use from calling WriteJson(writer, myvObj, serializer)
            // which causes infinit cycles for GEObjcts
            using (new SuspendConverter(serializer, value))
            { 
                JTokenWriter tw = new JTokenWriter();
                serializer.Serialize(tw, value);
                // Merge adds the regular properties to the $type/$id already in jObj.
                obj.Merge(tw.Token);
            }
        }

        /// <summary>
        /// Read from JSON
        /// </summary>
        /// <param name="reader">JsonReader</param>
        /// <param name="objectType">Object Type</param>
        /// <param name="existingValue">Existing value</param>
        /// <param name="serializer">JsonSerializer</param>
        /// <returns>Object</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            JObject o = JObject.Load(reader);

            // A $ref is resolved before any instance is created. A null result, whether the $ref
            // is absent or unresolved, falls through and builds a new object.
            var refObj = CheckResolveRef(o, serializer);
            if (refObj != null)
                return refObj;

            var tgtType = objectType;
            // An explicit $type overrides the declared type, so interface-typed members get their
            // concrete class back.
            if (o["$type"] != null)
                tgtType = TypeStringToType(o["$type"].ToString(), serializer.Binder);

            // OptionalParamBinding lets constructors whose parameters all have defaults be used as
            // parameterless.
            var resultObj = (T)System.Activator.CreateInstance(
                tgtType,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.OptionalParamBinding | BindingFlags.CreateInstance, null, null, System.Globalization.CultureInfo.CurrentCulture);

            object lockObj = resultObj is IHasLockObj ? ((IHasLockObj)resultObj).LockObj : new object();
            lock (lockObj)
            { 
                PrivateSetGuid(resultObj, o, serializer);
                // The object is cached before its members are read, so $ref entries inside it that
                // point back to it can resolve.
                CacheRefId(o, resultObj, serializer);
                // A converter registered for the exact concrete type supplies member reading,
                // while this converter still handles instance creation, Guid and reference
                // caching.
                var converter = serializer.Converters.Where(p => p is IConvertsJObject && ((IConvertsJObject)p).IsExactConverterMatchFor(tgtType)).FirstOrDefault() as IConvertsJObject;
                if (converter != null)
                {
                    converter.ReadFromJObject(resultObj, o, serializer);
                }
                else
                {
                    ReadFromJObject(resultObj, o, serializer);
                }

                return resultObj;
            }
        }

        /// <summary>
        /// Read From JObject (may be derived to customized behavior)
        /// </summary>
        /// <param name="obj">Object</param>
        /// <param name="jObj">JObject</param>
        /// <param name="serializer">JsonSerializer</param>
        public virtual void ReadFromJObject(object obj, JObject jObj , JsonSerializer serializer)
        {
            serializer.Populate(new JTokenReader(jObj), obj);
        }

        /// <summary>
        /// Private Set Guid in IHasGuid objects
        /// </summary>
        /// <param name="obj">Object</param>
        /// <param name="jObj">JObject</param>
        /// <param name="serializer">JsonSerializer</param>
        /// <returns></returns>
        protected void PrivateSetGuid(object obj, JObject jObj, JsonSerializer serializer)
        {
            if (obj is IHasGuid)
            {
                Guid guid;
                if (jObj["$id"] != null)
                {
                    // $id must be GUID text.
                    guid = new Guid(jObj["$id"].ToObject<string>(serializer));
                }
                else
                {
                    // An object without $id gets a fresh Guid, so it never matches a $ref.
                    guid = Guid.NewGuid();
                }

                this.PrivateSet(obj, "Guid", guid);
            }
        }

        /// <summary>
        /// Check for references
        /// </summary>
        /// <param name="value">Object</param>
        /// <param name="serializer">JsonSerializer</param>
        /// <param name="add">Add?</param>
        /// <returns>True if reference located in cache</returns>
        protected bool CheckRefExists(object value, JsonSerializer serializer, bool add = true)
        {
            if (value is IHasGuid)
            {
                var guid = ((IHasGuid)value).Guid;
                // The state is read before AddReference, so the result reflects whether the object
                // was seen before this call.
                bool isRef = serializer.ReferenceResolver.IsReferenced(serializer, value);

                if (add)
                {
                    serializer.ReferenceResolver.AddReference(serializer, guid.ToString(), value);
                }

                return isRef;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Resolve the reference by getting the value from the cache and puts it into the object tree.
        /// </summary>
        /// <param name="obj">Object</param>
        /// <param name="serializer">JsonSerializer</param>
        /// <returns>Object whoses reference was resolved or null</returns>
        /// Expect:
        ///     JObject ($ref, $id)
        ///     Return null/does not error if not a reference, perform normal serialization in that case
        protected T CheckResolveRef(JObject obj, JsonSerializer serializer)
        {
            if (obj["$ref"] != null && serializer.ReferenceResolver != null)
            {
                return (T)serializer.ReferenceResolver.ResolveReference(serializer, obj["$ref"].ToObject<string>());
            }
            return default(T);
        }

        /// <summary>
        /// Cache reference
        /// </summary>
        /// <param name="jobj">JObject</param>
        /// <param name="obj">Object</param>
        /// <param name="serializer">JsonSerializer</param>
        protected void CacheRefId(JObject jobj, object obj, JsonSerializer serializer)
        {
            var id = jobj["$id"];
            if (id != null && serializer.ReferenceResolver != null)
            {
                // The $id is cached as written, not the object's own Guid.
                string r = id.ToObject<string>();
                if (!serializer.ReferenceResolver.IsReferenced(serializer, obj))
                {
                    serializer.ReferenceResolver.AddReference(serializer, r, obj);
                }
            }
        }

        protected object ConvertJArrayToArray(JArray jarr)
        {
            if (jarr == null || jarr.Count == 0)
                return new object[0];

            // The element type is chosen from the first element only; for example, [1, 2.5] reads
            // as int[] and the second value fails to convert.
            switch (jarr[0].Type)
            {
                case JTokenType.Float:
                    return jarr.ToObject<double[]>();
                case JTokenType.Integer:
                    return jarr.ToObject<int[]>();
                case JTokenType.String:
                    return jarr.ToObject<string[]>();
                case JTokenType.Boolean:
                    return jarr.ToObject<bool[]>();
                default:
                    return jarr.ToObject<object[]>();
            }
        }
    }

    /// <summary>
    /// Converts any IHasGuid object not handled by a preceding converter.
    /// </summary>
    class JsonDelegatingConverter : JsonGEObjectConverter<object>
    {
        /// <summary>
        /// Every IHasGuid type is accepted, so this converter must stay last in the list.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(IHasGuid).IsAssignableFrom(objectType);
        }

        public JsonDelegatingConverter() : base()
        {

        }
    }
}
