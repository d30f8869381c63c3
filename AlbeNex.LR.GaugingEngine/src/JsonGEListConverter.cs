/*
 * Reads a JSON array of polymorphic items into a List<T>, handing each element to whichever
 * registered serializer converter accepts its declared type. A null token yields null rather than
 * an empty list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
    class JsonGEListConverter<T> : JsonConverterBase<List<T>>
    where T: IHasGuid
    {
        public JsonGEListConverter() : base(true, false) { }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            JArray arr = JArray.Load(reader);
            List<T> retObj = new List<T>();
            foreach (JToken item in arr)
            {
                //important, typename shouldn't have names prepended or suffixed, 
                //unlike in IDescriptor_ConverterBase
                string tName = item["$type"].ToObject<string>();
                // The binder is given no assembly name, so $type must be a bare name the binder
                // can resolve by itself.
                Type ticType = serializer.Binder.BindToType(null, tName);

                //hack
                foreach (JsonConverter conv in serializer.Converters)
                {
                    // The first converter in serializer.Converters that accepts the type wins, so
                    // registration order matters; an element that no converter accepts is left out
                    // of the list without error.
                    if (conv.CanConvert(ticType))
                    {
                        retObj.Add((T)conv.ReadJson(item.CreateReader(), ticType, null, serializer));
                        break;
                    }
                }
            }
            return retObj;
        }
    }
}
