/*
 * Converts RefOrId<T> to and from three JSON shapes: a Guid string for an id-only value, an object
 * holding just $ref for a target the serializer already knows, and a full object with $type
 * otherwise. WriteJson picks the shape from HasRef and CheckRefExists, and ReadJson recognises
 * each shape in turn, so the two methods must stay in step.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
    class JsonRefOrIdConverter<T> : JsonGEObjectConverter<RefOrId<T>>
    where T : class, IHasGuid
    {
        public JsonRefOrIdConverter() : base(convertDerivedTypes: false) { }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken t = JToken.Load(reader);
            if (t.Type == JTokenType.Null)
                return null;
            // A string token becomes an id-only RefOrId; Guid.Parse throws on text that is not a
            // Guid.
            if (t.Type == JTokenType.String)
            {
                //guid, presumably
                return new RefOrId<T>(Guid.Parse(t.Value<string>()));
            }

            if (t.Type != JTokenType.Object)
                throw new ArgumentException("Expected object").Log();

            JObject o = t.Value<JObject>();
            //if is just $ref, return reference
            if (o["$ref"] != null)
            {
                //if json is deserializing actual references, check resolver
                if (serializer.ReferenceResolver != null)
                {
                    // If the resolver knows the id, the value points at that object; otherwise the
                    // value is id-only, parsed from the same $ref text.
                    T obj = (T)serializer.ReferenceResolver.ResolveReference(serializer, o["$ref"].ToObject<string>());
                    if (obj != null)
                        return new RefOrId<T>(obj);
                }
                return new RefOrId<T>(Guid.Parse(o["$ref"].ToObject<string>()));
            }

            //otherwise, create the object from its type name and read it in full
            string tName = o["$type"].ToString();
            // The name is prefixed with this namespace and resolved without an assembly name, so
            // $type must be a short class name from this namespace.
            Type type = Type.GetType("AlbeNex.LR.GaugingEngine." + tName);
            T retObj = (T)Activator.CreateInstance(type);
            // PrivateSetGuid and CacheRefId run on the empty instance before any converter reads
            // the body; if no converter accepts the type, the returned object carries only what
            // these two calls set.
            PrivateSetGuid(retObj, o, serializer);
            CacheRefId(o, retObj, serializer);

            // hack
            foreach (JsonConverter conv in serializer.Converters)
            {
                if (conv.CanConvert(type))
                {
                    retObj = (T)conv.ReadJson(new JTokenReader(o), type, retObj, serializer);
                    break;
                }
            }

            return new RefOrId<T>(retObj);
        }


        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var tValue = (RefOrId<T>)value;

            if (tValue.HasRef)
            {
                JObject j = new JObject();
                if (CheckRefExists(tValue.Ref, serializer, add: false))
                { 
                    // ReSharper disable once ExceptionNotDocumentedOptional
                    this.AddJProperty(j, tValue.Guid.ToString(), "$ref", serializer);
                }
                else
                {
                    JTokenWriter objWriter= new JTokenWriter();
                    serializer.Serialize(objWriter, tValue.Ref);
                    JObject newRef = (JObject)objWriter.Token;
                    j.Merge(newRef);
                } 
                // ReSharper disable once ExceptionNotDocumentedOptional
                writer.WriteToken(j.CreateReader());
            }
            else
            {
                // ReSharper disable once ExceptionNotDocumentedOptional
                writer.WriteValue(tValue.Guid.ToString());
            }
        }
    }
}
