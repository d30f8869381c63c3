/*
 * Converts ScanData either to a base64 string in a binary layout or, when BinaryScanData is false,
 * to the serializer's default object form. ReadJson accepts both forms whatever the current
 * settings are, telling them apart by whether the token is a string. FormatSize only affects
 * writing, where it picks the layout through DetermineInternalFormat.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
    class JsonScanDataConverter : JsonConverterBase<ScanData>
    {
        public bool BinaryScanData { get; set; } = true;
        public StorageSize FormatSize { get; set; } = StorageSize.Tiny;
        public enum StorageSize
        {
            Full,
            Small,
            Tiny
        }
        public JsonScanDataConverter(bool binaryScanData = true) : base(true, true)
        {
            this.BinaryScanData = binaryScanData;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {

            if (reader.ValueType == typeof(string))
            {
                //string representation of base 64 data
                return ScanDataBinaryConverter.ReadScanDataFromBase64((string)reader.Value);
            }
            JObject array = JObject.Load(reader);
            var dataFormatToken = array.GetValue("DataFormat");
            // A missing DataFormat is read as LR_AER; Data is an array of points, each point an
            // array of doubles.
            PointDataFormat dataFormat = ToObject(dataFormatToken, serializer, () => PointDataFormat.LR_AER);
            JArray items = array.GetValue("Data").Value<JArray>();

            //deserialize data
            var list = items.Select(pt=>
            pt.Select(coord => (double)coord).ToArray());

            // The point sequence is lazy, so the numbers are converted only when the ScanData
            // constructor enumerates it.
            return new ScanData(dataFormat, list);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            ScanData data = (ScanData)value;
            if (BinaryScanData)
            {
                ScanDataBinaryFormat scanFormat = DetermineInternalFormat(data);
                writer.WriteValue(ScanDataBinaryConverter.WriteScanDataToBase64(data, new ScanDataBinaryConversionOptions
                {
                    Format = scanFormat
                }));
            }
            else
            {
                // The converter is suspended for this value, so FromObject uses default
                // serialization instead of calling WriteJson again.
                using (new SuspendConverter(serializer, value))
                {
                    JToken.FromObject(value, serializer).WriteTo(writer);
                }
            }
        }

        private ScanDataBinaryFormat DetermineInternalFormat(ScanData sd)
        {
            // FormatSize picks a pair of layouts and SerializationFormat picks one of the pair.
            // LR_AER data takes the layout whose name starts with A and any other format the one
            // starting with X, so Small with LR_AER data gives A8E8R8Q4I2F1. A StorageSize value
            // outside the three members throws.
            switch (FormatSize)
            {
                case StorageSize.Full:
                    if (sd.SerializationFormat == PointDataFormat.LR_AER)
                    {
                        return ScanDataBinaryFormat.A8E8R8Q8I2F1;
                    }
                    return ScanDataBinaryFormat.X8Y8Z8Q8I2F1;
                case StorageSize.Small:
                    if (sd.SerializationFormat == PointDataFormat.LR_AER)
                    {
                        return ScanDataBinaryFormat.A8E8R8Q4I2F1;
                    }
                    return ScanDataBinaryFormat.X8Y8Z8Q4I2F1;
                case StorageSize.Tiny:
                    if (sd.SerializationFormat == PointDataFormat.LR_AER)
                    {
                        return ScanDataBinaryFormat.A8E8R8Q8I4F0;
                    }
                    return ScanDataBinaryFormat.X4Y4Z4Q2I2F1;
                default:
                    throw new ArgumentException("Unknown StorageSize").Log();
            }

        }

    }
}
