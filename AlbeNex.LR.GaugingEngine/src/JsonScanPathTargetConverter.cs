/*
 * Converts a ScanPathTarget to and from a JSON object with fixed property names. Writing emits
 * five plain properties and then one "PointSpacing" property whose JSON shape depends on
 * PointSpacingType. Reading sets the five properties through PrivateSet and infers the spacing
 * type back from that shape: a number, an array of numbers, or an array of arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
    internal class JsonScanPathTargetConverter : JsonGEObjectConverter<ScanPathTarget>
    {
        public JsonScanPathTargetConverter() : base(false)
        {
        }

        protected override void WriteToJObject(JObject jObj, ScanPathTarget spt, JsonSerializer serializer)
        {
            AddJProperty<int>(jObj, spt.Stacking, "Stacking", serializer);
            AddJProperty<double>(jObj, spt.QualityThreshold, "QualityThreshold", serializer);
            AddJProperty<EnhancedMeasurementMode>(jObj, spt.IDCMethod, "IDCMethod", serializer);
            AddJProperty<ScanPathFeature>(jObj, spt.Feature, "Feature", serializer);
            AddJProperty<eScanPathReturnType>(jObj, spt.ScanPathReturnType, "ScanPathReturnType", serializer);
            // A PointSpacingType outside the three listed cases writes no PointSpacing property at
            // all.
            switch (spt.PointSpacingType)
            {
                case PointSpacing.PointSpacingDefintion.Uniform:
                    AddJProperty<double>(jObj, spt.UniformPointSpacing, "PointSpacing", serializer);
                    break;
                case PointSpacing.PointSpacingDefintion.UniformPerSegment:
                    AddJProperty<List<double>>(jObj, spt.UniformPerSegmentPointSpacing, "PointSpacing", serializer);
                    break;
                case PointSpacing.PointSpacingDefintion.Custom:
                    AddJProperty<List<List<double>>>(jObj, spt.CustomPointSpacing, "PointSpacing", serializer);
                    break;
            }
        }

        public override void ReadFromJObject(object obj, JObject jObj, JsonSerializer serializer)
        {
            var spt = (ScanPathTarget)obj;
            PrivateSet<int>(spt, "Stacking", jObj, serializer, null);
            PrivateSet<double>(spt, "QualityThreshold", jObj, serializer, null);
            PrivateSet<EnhancedMeasurementMode>(spt, "IDCMethod", jObj, serializer, null);
            PrivateSet<ScanPathFeature>(spt, "Feature", jObj, serializer, null);
            PrivateSet<eScanPathReturnType>(spt, "ScanPathReturnType", jObj, serializer, null);

            var pointSpacingJToken = jObj["PointSpacing"];
            // Only a Float token selects Uniform; an integer token such as 2 is neither Float nor
            // Array, so no spacing is read and PointSpacingType keeps its prior value.
            if (pointSpacingJToken?.Type == JTokenType.Float)
            {
                spt.PointSpacingType = PointSpacing.PointSpacingDefintion.Uniform;
                spt.UniformPointSpacing = jObj["PointSpacing"].ToObject<double>();
            }
            else if (pointSpacingJToken?.Type == JTokenType.Array)
            {
                var array = (JArray) pointSpacingJToken;
                // An empty array sets nothing, so an empty per-segment or custom list reads back
                // with the spacing type left as it was.
                if (array.Count > 0)
                {
                    // The first element decides the type: [0.5, 1.0] gives UniformPerSegment and
                    // [[0.5], [1.0, 2.0]] gives Custom; later elements are not checked.
                    if (array.First().Type == JTokenType.Float)
                    {
                        spt.PointSpacingType = PointSpacing.PointSpacingDefintion.UniformPerSegment;
                        // Populate adds the array's items to the list the target already holds
                        // rather than assigning a new list.
                        serializer.Populate(pointSpacingJToken.CreateReader(), spt.UniformPerSegmentPointSpacing);
                    }
                    else if (array.First.Type == JTokenType.Array)
                    {
                        spt.PointSpacingType = PointSpacing.PointSpacingDefintion.Custom;
                        serializer.Populate(pointSpacingJToken.CreateReader(), spt.CustomPointSpacing);
                    }
                }
            }
        }
    }
}
