/*
 * Converts Point3D and AzElRange values to and from flat JSON arrays of numbers. Each reader loads
 * the array and passes its elements as doubles to the type's array constructor, and each writer
 * emits the value's ToArray result. Through JsonConverterBase<T>, CanConvert matches only the
 * exact type.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Point3D converter
    /// </summary>
    class JsonPoint3DConverter : JsonConverterBase<Point3D>
    {
        /// <summary>
        /// Both flags are true because the base defaults are false, and the serializer would then
        /// skip ReadJson and WriteJson.
        /// </summary>
        public JsonPoint3DConverter() : base(true, true)
        {
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Each array element is cast to double, so a non-numeric element throws.
            return new Point3D(JArray.Load(reader).Select(x => (double)x).ToArray());
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The array is written as a bare token, so no $type or $id wrapper is added.
            new JArray(((Point3D)value).ToArray()).WriteTo(writer);
        }
    }

    /// <summary>
    /// AzElRange converter
    /// </summary>
    class JsonAzElRangeConverter : JsonConverterBase<AzElRange>
    {
        public JsonAzElRangeConverter() : base(true, true)
        {
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return new AzElRange(JArray.Load(reader).Select(x => (double)x).ToArray());
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // As with Point3D, the value's ToArray order is exactly what ReadJson's constructor
            // receives back.
            new JArray(((AzElRange)value).ToArray()).WriteTo(writer);
        }
    }

}
