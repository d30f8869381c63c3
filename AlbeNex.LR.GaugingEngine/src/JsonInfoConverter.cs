/*
 * Three converters store geometric values as flat JSON arrays of doubles. Writing emits the number
 * array the value exposes, and reading passes every number in the array back to that type's
 * constructor. No length is checked here, so each constructor receives exactly as many numbers as
 * were stored.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine {
    class JsonPoint3DQualityConverter : JsonConverterBase<Point3DQuality> {
        public JsonPoint3DQualityConverter() : base(true, true) { }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            return new Point3DQuality(JArray.Load(reader).Select(x => (double)x).ToArray());
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            new JArray(((Point3DQuality)value).XYZQ).WriteTo(writer);
        }
    }

    class JsonVector3DConverter : JsonConverterBase<Vector3D> {
        public JsonVector3DConverter() : base(true, true) { }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            return new Vector3D(JArray.Load(reader).Select(x => (double)x).ToArray());
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            new JArray(((Vector3D)value).IJK).WriteTo(writer);
        }
    }

    class JsonTransform3DConverter : JsonConverterBase<Transform3D> {
        public JsonTransform3DConverter() : base(true, true) { }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            return new Transform3D(JArray.Load(reader).Select(x => (double)x).ToArray());
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            // Matrix is flattened in its own enumeration order, and ReadJson passes that same flat
            // sequence to the Transform3D constructor, so the constructor must expect that element
            // order.
            new JArray(((Transform3D)value).Matrix.Cast<double>()).WriteTo(writer);
        }
    }
}
