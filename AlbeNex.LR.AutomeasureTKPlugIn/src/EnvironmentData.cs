/*
 * Keeps a timestamped history of readings per environment sensor, with one AMStat per
 * ClrEnvironment key. Add records all sensors of one reading under a shared timestamp, optionally
 * altered by test noise whose switch is read once from the registry. SensorData and
 * SensorDataAtTime read the history back, creating empty entries for sensors not yet seen.
 * CopyFrom, Reset and the XML methods replace the whole table.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using System;
using System.Collections.Generic;
using System.Xml;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    internal class EnvironmentData : ICloneable, IXmlSerializable, IXmlSerializableBase
    {
        /// <summary>
        /// Null until CheckAddTestNoise first reads the registry, then cached.
        /// </summary>
        bool? _randomNoiseForTestingWithHostsim;

        Dictionary<ClrEnvironment, AMStat> _data = new Dictionary<ClrEnvironment, AMStat>();

        Random _envRandom = new Random();

        public EnvironmentData()
        {

        }
        /// <summary>
        /// The field initializer creates _data before CopyFrom runs, so copying into it works.
        /// </summary>
        public EnvironmentData(EnvironmentData other)
        {
            CopyFrom(other);
        }

        public object Clone()
        {
            return new EnvironmentData(this);
        }
        /// <summary>
        /// Clears first, then builds a new AMStat from each source entry, so the two instances do
        /// not share a dictionary.
        /// </summary>
        public void CopyFrom(EnvironmentData from)
        {
            _data.Clear();
            foreach (var k in from._data.Keys)
            {
                _data.Add(k, new AMStat(from._data[k]));
            }
        }
        public void Reset()
        {
            _data.Clear();
        }

        /// <summary>
        /// Null input is ignored. One timestamp serves the whole reading so its sensors line up in
        /// time. A sensor is registered even when its value is NaN, but NaN values are not added to
        /// its history.
        /// </summary>
        public void Add(ITxnClrEnvironmentGeneric env)
        {
            if (env == null) return;
            DateTime measureTime = DateTime.Now;
            foreach (var sensor in env.Sensors)
            {
                if (!_data.ContainsKey(sensor))
                    _data.Add(sensor, new AMStat());
                var val = env.GetEnvironmentValue(sensor);
                if (!double.IsNaN(val))
                {
                    CheckAddTestNoise(sensor, ref val);
                    _data[sensor].AddValue(measureTime, val);
                }
            }
        }

        /// <summary>
        /// Boolean and integer sensors are left unchanged; other values are replaced by a
        /// NextGaussian draw around the reading, with 0.001 as the spread argument.
        /// </summary>
        private void CheckAddTestNoise(ClrEnvironment sensor, ref double value)
        {
            if (_randomNoiseForTestingWithHostsim == null)
            {
                _randomNoiseForTestingWithHostsim = LRRegistry.GetRegValueBool("Automeasure2AddRandomNoiseForTesting", false);
            }
            if (_randomNoiseForTestingWithHostsim == true)
            {
                var units = EnvironmentEnumHelper.GetUnits(sensor);
                if (units == ClrEnvironmentUnit.Boolean || units == ClrEnvironmentUnit.Integer)
                    return;
                value = _envRandom.NextGaussian(value, 0.001);
            }
        }

        /// <summary>
        /// An unknown sensor gets a new empty AMStat added to the table, which XmlSerialize then
        /// also writes.
        /// </summary>
        public AMStat SensorData(ClrEnvironment sensor)
        {
            if (!_data.ContainsKey(sensor))
            {
                _data[sensor]=new AMStat();
            }
            return _data[sensor];
        }
        /// <summary>
        /// With interpolate false, ValueBefore supplies the value and its out index is discarded;
        /// otherwise ValueAt decides.
        /// </summary>
        public double SensorDataAtTime(ClrEnvironment sensor, DateTime at, bool interpolate = true)
        {
            var stat = SensorData(sensor);
            if (stat == null)
                return double.NaN;
            if (!interpolate)
            {
                int notUsed;
                return stat.ValueBefore(at,out notUsed);
            }
            return stat.ValueAt(at);
        }
        #region IXmlSerializableEnvironmentData
        public int XmlSerializeVersion => 1;
        public string XmlSerializeName => "EnvironmentData";

        public void XmlSerialize(SerializationContext context)
        {
            context.XmlSerializePreamble(this);
            var writer = context.Writer;
            // The layout is a Sensors element holding one SensorData per sensor, each with the
            // Sensor value followed by its AMStat.
            writer.WriteStartElement("Sensors");
            foreach (var sensor in _data.Keys)
            {
                writer.WriteStartElement("SensorData");
                context.XmlSerializeValue("Sensor", sensor);
                _data[sensor].XmlSerialize(context);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            context.XmlSerializeConclusion();
        }
        
        public void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);
            Reset();
            var reader = context.Reader;
            reader.Read();

            if (reader.NodeType == XmlNodeType.Element && reader.Name == "Sensors")
            {
                reader.Read();
                while (reader.NodeType == XmlNodeType.Element && reader.Name == "SensorData")
                {
                    var sensor = context.XmlDeserializeValue("Sensor", ClrEnvironment.Undefined);
                    var stat = new AMStat();
                    stat.XmlDeserialize(context);
                    // A sensor that appears twice makes Dictionary.Add throw ArgumentException.
                    _data.Add(sensor, stat);
                    reader.ReadEndElement();
                }
                // With zero entries, XmlWriter emits Sensors as an empty element with no separate
                // end tag, so there is nothing to consume here.
                if (_data.Count > 0)
                    reader.ReadEndElement();
            }
            context.XmlDeserializeConclusion();
        }
        #endregion
    }
}
