using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using NJsonSchema;
using NJsonSchema.Validation;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Serializer / Deserializer for Json
    /// Note: mix of Newtonsoft Serializer (JsonSerializer) and custom converters (JsonConverter)
    /// </summary>
    class JsonHelper
    {
        /// <summary>
        /// Schema for validating serialized data
        /// </summary>
        private static JsonSchema s_schema;

        /// <summary>
        /// Serialize to Json string
        /// </summary>
        /// <param name="o">The object to serialize</param>
        /// <returns>The Json string</returns>
        public string ToJson(object o)
        {
            // When the object offers no shared lock, a fresh object is locked, so concurrent
            // callers are not serialized against each other; only IHasLockObj instances get mutual
            // exclusion with writers that use the same LockObj.
            object lockObj = o is IHasLockObj ? ((IHasLockObj)o).LockObj : new object();

            lock (lockObj)
            {
                return JsonConvert.SerializeObject(o , Settings);
            }
        }

        /// <summary>
        /// Serialize to Json stream
        /// </summary>
        /// <param name="o">The object to serialize</param>
        /// <param name="streamOut">The stream to serialize to</param>
        public void ToJson(object o, Stream streamOut)
        {
            object lockObj = o is IHasLockObj ? ((IHasLockObj)o).LockObj : new object();

            lock (lockObj)
            {
                // The StreamWriter is disposed here, which also closes streamOut, so the caller
                // cannot keep using the stream afterwards. The text stays ASCII: non-ASCII
                // characters in string values are written as \u escapes.
                using (StreamWriter sw = new StreamWriter(streamOut, Encoding.ASCII))
                using (JsonWriter writer = new JsonTextWriter(sw) { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii })
                {
                    // A new serializer is built per call, so each call gets its own reference
                    // resolver from ReferenceResolverProvider and no $id/$ref state leaks between
                    // documents.
                    JsonSerializer serializer = JsonSerializer.Create(this.Settings);
                    serializer.Serialize(writer, o);
                    writer.Flush();
                }
            }
        }

        /// <summary>
        /// Serialize to BSON stream
        /// </summary>
        /// <param name="o">The object to serialize</param>
        /// <param name="streamOut">The stream to serialize to</param>
        public void ToBson(object o, Stream streamOut)
        {
            object lockObj = o is IHasLockObj ? ((IHasLockObj)o).LockObj : new object();

            lock (lockObj)
            {
                // Disposing the BsonWriter also closes streamOut by default.
                using (var writer = new Newtonsoft.Json.Bson.BsonWriter(streamOut))
                {
                    JsonSerializer serializer = JsonSerializer.Create(this.Settings);
                    serializer.Serialize(writer, o);
                    writer.Flush();
                }
            }
        }

        /// <summary>
        /// Deserialize a Bson stream
        /// </summary>
        public T FromBson<T>(Stream streamIn)
        {
            using (var reader = new Newtonsoft.Json.Bson.BsonReader(streamIn))
            {
                JsonSerializer serializer = JsonSerializer.Create(this.Settings);
                return serializer.Deserialize<T>(reader);
            }
        }

        /// <summary>
        /// Deserialize a Json string
        /// </summary>
        /// <param name="s">Json string</param>
        /// <returns>Instance of type specified</returns>
        public object FromJson(string s)
        {
            // The untyped path walks the token tree itself instead of calling Deserialize, so a
            // root without a usable "$type" does not fail inside the serializer.
            JsonSerializer serializer = JsonSerializer.Create(this.Settings);
            JToken jTok = JToken.Parse(s);
            return FromJToken(jTok, serializer);
        }
        /// <summary>
        /// Deserialize a Json stream
        /// </summary>
        public T FromJson<T>(Stream streamIn)
        {
            // The encoding must match ToJson(object, Stream), which writes ASCII. The reader
            // disposal closes streamIn.
            using (StreamReader sr = new StreamReader(streamIn, Encoding.ASCII))
            {
                using (var reader = new JsonTextReader(sr))
                {
                    JsonSerializer serializer = JsonSerializer.Create(this.Settings);
                    return serializer.Deserialize<T>(reader);
                }
            }
        }

        /// <summary>
        /// Deserialize from JToken
        /// </summary>
        /// <param name="jTok">JToken</param>
        /// <param name="serializer">Serializer</param>
        /// <returns>Instance of deserialized type</returns>
        private object FromJToken(JToken jTok, JsonSerializer serializer)
        {
            // Only objects and arrays are accepted at any level; a bare string, number or null
            // inside an array throws.
            switch (jTok.Type)
            {
                case JTokenType.Object:
                    return FromJObject(jTok as JObject, serializer);
                case JTokenType.Array:
                    return FromJArray(jTok as JArray, serializer);
                default:
                    // ExceptionHelper.Log returns the exception so it can be thrown here after
                    // logging.
                    throw ExceptionHelper.Log(new ArgumentException());
            }
        }

        /// <summary>
        /// Deserialize from JArray
        /// Note: if explicit "ListType" is needed, we will have to do the custom handling as we do for JObject
        /// </summary>
        /// <param name="arr">Json Array</param>
        /// <param name="serializer">Serializer</param>
        /// <returns>Instance of type specified</returns>
        public List<object> FromJArray(JArray arr, JsonSerializer serializer)
        {
            List<object> ret = new List<object>();
            foreach (JToken jTok in arr)
            {
                ret.Add(FromJToken(jTok, serializer));
            }

            return ret;
        }

        /// <summary>
        /// Deserialize from JObject
        /// </summary>
        /// <param name="jObj">Json Object</param>
        /// <param name="serializer">Serializer</param>
        /// <returns>Instance of type specified</returns>
        public object FromJObject(JObject jObj, JsonSerializer serializer)
        {
            // An object with neither "$type" nor "$ref" yields null instead of an untyped
            // dictionary, so plain data objects in an untyped array are dropped as null entries.
            if (jObj["$type"] == null)
            {
                if (jObj["$ref"] != null)
                {
                    var r = jObj["$ref"].ToObject<string>();
                    // A $ref only resolves if its $id appeared earlier in the same document,
                    // because the resolver is filled in reading order.
                    return serializer.ReferenceResolver.ResolveReference(serializer, r);
                }

                return null;
            }

            // The type name is split at the first comma and handed to the binder, so both bare
            // names and "Name, Assembly" forms are accepted. A null from the binder makes the next
            // lines throw.
            Type tgtType = JsonConverterBase.TypeStringToType(jObj["$type"].ToObject<string>(), this.Settings.Binder);

            // Converters are tried in list order, so the first one whose CanConvert accepts the
            // type wins; the order in GetStandardConverters therefore matters.
            var customConv = this.Settings.Converters.FirstOrDefault(x => x.CanConvert(tgtType));
            if (customConv != null)
            {
                var reader = new JTokenReader(jObj);

                return customConv.ReadJson(reader, tgtType, null, serializer);
            }

            // Types without a converter need a public parameterless constructor.
            var inst = Activator.CreateInstance(tgtType);

            serializer.Populate(new JTokenReader(jObj), inst);

            return inst;
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <typeparam name="T">Type to deserialize into</typeparam>
        /// <param name="s">Json string</param>
        public T FromJson<T>(string s)
        {
            JToken jTok = JToken.Parse(s);
            if (jTok.Type == JTokenType.Object ? jTok["$type"] != null : typeof(T).IsAssignableFrom(typeof(List<object>)))
                return (T)FromJToken(jTok, JsonSerializer.Create(this.Settings));
            return JsonConvert.DeserializeObject<T>(s, this.Settings);
        }

        /// <summary>
        /// Validate json against GE schema.
        /// </summary>
        /// <param name="json">Json string</param>
        /// <returns>True if the Json string is valid. False if the string failes validation or is invalid Json.</returns>
        public bool Validate(string json)
        {
            string errs;
            return Validate(json, out errs);
        }

        /// <summary>
        /// Validate json against GE schema.
        /// </summary>
        /// <param name="json">Json string</param>
        /// <param name="error">Error string</param>
        /// <returns>True if the Json string is valid. False if the string failes validation or is invalid Json.</returns>
        public bool Validate(string json, out string error)
        {
            try
            {
                IList<ValidationError> errs;
                var jobj = JObject.Parse(json);
                // The text must be a JSON object; an array or scalar root makes Parse throw, which
                // is reported through the catch as invalid.
                errs = GaugingEngineSchema.Validate(jobj).ToList();
                bool isValid = errs.Count == 0;

                // Error stays null on success, so callers can test it for null.
                error = !isValid ? ExpandValidationError(errs) : null;

                return isValid;
            }
            catch(Exception ex)
            {
                error = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Expand validation errors
        /// </summary>
        private string ExpandValidationError(IList<ValidationError> errs)
        {
            if (errs == null)
                return null;

            var sb = new StringBuilder();
            foreach (var err in errs)
                sb.AppendLine(ExpandValidationError(err));
            return sb.ToString();
        }

        /// <summary>
        /// Recursively expand validation error
        /// </summary>
        private string ExpandValidationError(ValidationError err)
        {
            StringBuilder errStr = new StringBuilder();
            return ExpandValidationError(errStr, err).ToString();
        }

        /// <summary>
        /// Recursively expand validation error
        /// </summary>
        private StringBuilder ExpandValidationError(StringBuilder errStr, ValidationError err, int indentLevel = 0)
        {
            errStr.Append(new string(' ', indentLevel));
            errStr.Append(err.ToString());
            // Errors found inside a sub-schema (oneOf/anyOf/allOf, $ref) are the child errors.
            var childErrors = err is ChildSchemaValidationError child ? child.Errors.Values.SelectMany(e => e).ToList() : new List<ValidationError>();
            // A newline is written only before child errors; sibling errors are separated by
            // AppendLine in the caller.
            if (childErrors.Count > 0)
                errStr.Append("\n");
            foreach (var chldErr in childErrors)
                ExpandValidationError(errStr, chldErr, indentLevel + 1);
            return errStr;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serializerSettings">JsonSerializerSettings</param>
        private JsonHelper(JsonSerializerSettings serializerSettings)
        {
            this.Settings = serializerSettings;
        }

        /// <summary>
        /// Json serializer settings
        /// </summary>
        private JsonSerializerSettings Settings { get; set; }

        /// <summary>
        /// Gets JSON handler for GE objects (MPlan, Pose, Target etc).
        /// </summary>
        public static JsonHelper FileSerializer
        {
            get
            {
                // Each property get builds a new helper and new converter instances, so helpers
                // never share settings or reference caches.
                return new JsonHelper(new JsonSerializerSettings()
                {

                    Formatting = Formatting.Indented,
                    ContractResolver = new PrivateSetterContractResolver(),
                    TypeNameHandling = TypeNameHandling.Auto,
                    NullValueHandling = NullValueHandling.Ignore,
                    Binder = new TypeNameSerializationBinder(),
                    ReferenceResolverProvider = () => new GuidReferenceResolver(),
                    ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                    Converters = GetStandardConverters()
                });
            }
        }

        /// <summary>
        /// Gets JSON handler for GE objects for serializing the binary data to .gejson
        /// </summary>
        public static JsonHelper FileSerializerBinaryScanData
        {
            get
            {
                // Same as FileSerializer, except scan data is written in binary form.
                return new JsonHelper(new JsonSerializerSettings()
                {

                    Formatting = Formatting.Indented,
                    ContractResolver = new PrivateSetterContractResolver(),
                    TypeNameHandling = TypeNameHandling.Auto,
                    NullValueHandling = NullValueHandling.Ignore,
                    Binder = new TypeNameSerializationBinder(),
                    ReferenceResolverProvider = () => new GuidReferenceResolver(),
                    ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                    Converters = GetStandardConverters(true)
                });
            }
        }


        /// <summary>
        /// Gets JSON handler for GE transactions/results
        /// </summary>
        public static JsonHelper TxnSerializer
        {
            get
            {
                return new JsonHelper(new JsonSerializerSettings()
                {

                    Formatting = Formatting.Indented,
                    ContractResolver = new PrivateSetterContractResolver(),
                    TypeNameHandling = TypeNameHandling.Auto,
                    NullValueHandling = NullValueHandling.Ignore,
                    Binder = new TypeNameSerializationBinder(),
                    ReferenceResolverProvider = () => new NullReferenceResolver(),
                    ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                    Converters = GetTxnConverters().Concat(GetStandardConverters(true)).ToList()
                });
            }
        }

        /// <summary>
        /// Same as TxnSerializer, with the scan data format chosen by the caller; TxnSerializer
        /// equals GetTxnSerializer(true).
        /// </summary>
        public static JsonHelper GetTxnSerializer(bool binaryScandata)
        {
            return new JsonHelper(new JsonSerializerSettings()
            {

                Formatting = Formatting.Indented,
                ContractResolver = new PrivateSetterContractResolver(),
                TypeNameHandling = TypeNameHandling.Auto,
                NullValueHandling = NullValueHandling.Ignore,
                Binder = new TypeNameSerializationBinder(),
                ReferenceResolverProvider = () => new NullReferenceResolver(),
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                Converters = GetTxnConverters().Concat(GetStandardConverters(binaryScandata)).ToList()
            });
        }

        /// <summary>
        /// Get all transaction type converters
        /// </summary>
        private static JsonConverter[] GetTxnConverters()
        {
            return new JsonConverter[] {
                new JsonRectangularScanTargetToScanPathConverter()
            };
        }

        /// <summary>
        /// Gets all standard custom converters
        /// </summary>
        /// <returns>Standard converters</returns>
        private static JsonConverter[] GetStandardConverters(bool binaryScanData = false)
        {
            // Order is significant: exact-type converters must come before the derived-type
            // JsonGEObjectConverter entries, and JsonDelegatingConverter must come last because it
            // accepts every IHasGuid type.
            return new JsonConverter[] {
                // Misc converters
                new JsonPoint3DConverter(),
                new JsonVector3DConverter(),
                new JsonAzElRangeConverter(),
                new JsonPoint3DQualityConverter(),
                new JsonTransform3DConverter(),
                new StringEnumConverter(),
                
                // GE converters
                new JsonScanDataConverter(binaryScanData),
                new JsonScanPathConverter(PointDataFormat.LR_AER),                
                new JsonResultLogEntryConverter(),
                new JsonMeasurementPlanConverter(),
                new JsonPartConverter(),
                new JsonPoseConverter(),
                new JsonMeasurementPlanResultConverter(),
                new JsonPoseResultConverter(),

                new JsonLibFelFeatureConverter() ,
                new JsonGEObjectConverter<IFeature>(true),

                new JsonLibFelTargetConverter(),
                new JsonScanPathTargetConverter(),
                new JsonGEObjectConverter<ITarget>(true),                
                new JsonLibFelTargetResultConverter(),
                new JsonGEObjectConverter<TargetResult>(true),

                new JsonGEListConverter<IMeasurementTarget>(),
                new JsonGEListConverter<TargetResult>(),

                new JsonRefOrIdConverter<MeasurementPlan>(),
                new JsonRefOrIdConverter<MeasurementPlanResult>(),
                new JsonRefOrIdConverter<Pose>(),
                new JsonRefOrIdConverter<PoseResult>(),
                new JsonRefOrIdConverter<ITarget>(),

                // Remaining IHasGuid objects
                new JsonDelegatingConverter()
            };
        }

        /// <summary>
        /// GaugingEngine JSON schema (singleton)
        /// </summary>
        private static JsonSchema GaugingEngineSchema
        {
            get
            {
                // Lazy initialisation is not locked, so concurrent first calls may each parse the
                // schema; the last assignment wins.
                if (s_schema == null)
                {
                    // The resource name is the default namespace plus the folder path; renaming or
                    // moving the file breaks this lookup and fs becomes null.
                    var fs = typeof(JsonHelper).Assembly.GetManifestResourceStream("AlbeNex.LR.GaugingEngine.JsonSchemas.GESchema.json");
                    var r = new StreamReader(fs);
                    s_schema = JsonSchema.FromJsonAsync(r.ReadToEnd()).GetAwaiter().GetResult();
                }

                return s_schema;
            }
        }
    }
}
