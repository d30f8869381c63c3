/*
 * Holds the measurement plan choices and reports every change through PropertyChanged. These are
 * the stylus ball radius options and selection, the matte sphere quality threshold and stacking,
 * and the scale bar definitions. Both collections forward their CollectionChanged events as
 * PropertyChanged with the collection's property name, and the scalar setters raise the event only
 * when the value changes. Initialize loads default radii and three default scale bars.
 * XmlSerialize and XmlDeserialize handle the same elements in the same order, with the radius list
 * processed by hand between the scalar values and the scale bar collection.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Xml;

using AlbeNex.LR.Common;
using AlbeNex.LR.MathLib;
using System.Globalization;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// Holds the measurement plan settings: the stylus ball radius choices,
    /// the matte sphere settings and the scale bar definitions.
    /// </summary>
    internal class MeasurementPlanCtrlData : IXmlSerializable
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Never reassigned in this class, so the handlers hooked up in the constructor stay
        /// attached; callers change the contents rather than the collection objects.
        /// </summary>
        private ObservableCollection<double> _ballRadiusChoices = new ObservableCollection<double>();
        private ObservableCollection<ScaleBarDefinition> _scaleBarChoices = new ObservableCollection<ScaleBarDefinition>();

        public MeasurementPlanCtrlData()
        {
            _ballRadiusChoices.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_ballRadiusChoices_CollectionChanged);
            _scaleBarChoices.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_scaleBarChoices_CollectionChanged);
        }

        /// <summary>
        /// Clear and each Add raise separate BallRadiusChoices notifications, so listeners see five
        /// radius events here plus four scale bar events. SelectedRadius raises its event only if
        /// it was not already 0.00635.
        /// </summary>
        public void Initialize()
        {
            BallRadiusChoices.Clear();
            BallRadiusChoices.Add(0.00635);
            BallRadiusChoices.Add(0.0127);
            BallRadiusChoices.Add(0.019049999999999997);
            BallRadiusChoices.Add(0.0254);
            SelectedRadius = 0.00635;
            InitScaleBarChoices();
        }


        /// <summary>
        /// Three definitions with lengths 1.0, 1.1 and 1.2, each pairing two colors; they also
        /// serve as the fallback when a file has no scale bars.
        /// </summary>
        void InitScaleBarChoices()
        {
            ScaleBarDefinitions.Clear();
            ScaleBarDefinitions.Add(new ScaleBarDefinition(System.Drawing.Color.Red, System.Drawing.Color.Green, 1.0));
            ScaleBarDefinitions.Add(new ScaleBarDefinition(System.Drawing.Color.Green, System.Drawing.Color.Blue, 1.1));
            ScaleBarDefinitions.Add(new ScaleBarDefinition(System.Drawing.Color.Blue, System.Drawing.Color.Red, 1.2));
        }

        void _ballRadiusChoices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("BallRadiusChoices"));
            }
        }

        void _scaleBarChoices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ScaleBarDefinitions"));
            }
        }

        public ObservableCollection<double> BallRadiusChoices { get { return _ballRadiusChoices; } }
        public ObservableCollection<ScaleBarDefinition> ScaleBarDefinitions { get { return _scaleBarChoices; } }

        /// <summary>
        /// The stylus ball radius in meters for multi-target construction.
        /// </summary>
        public double SelectedRadius
        {
            get { return _ballRadiusSelection; }
            set
            {
                // Uses exact double comparison, so setting the same value again raises nothing.
                if (_ballRadiusSelection != value)
                {
                    _ballRadiusSelection = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SelectedRadius"));
                    }
                }
            }
        }

        public double MatteSphereQualityThreshold
        {
            get { return _matteSphereQualityThreshold; }
            set
            {
                if (_matteSphereQualityThreshold != value)
                {
                    _matteSphereQualityThreshold = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MatteSphereQualityThreshold"));
                    }
                }
            }
        }

       public int MatteSphereStacking
        {
            get { return _matteSphereStacking; }
            set
            {
                if (_matteSphereStacking != value)
                {
                    _matteSphereStacking = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MatteSphereStacking"));
                    }
                }
            }
        }

        #region IXmlSerializable Members
        public int XmlSerializeVersion { get { return 1; } }
        public string XmlSerializeName { get { return "MeasurementPlanCtrlData"; } }
        public void XmlSerialize(SerializationContext context)
        {
            context.XmlSerializePreamble(this);
            context.XmlSerializeValue<double>("SelectedRadius", SelectedRadius);
            context.XmlSerializeValue<double>("MatteSphereQualityThreshold", MatteSphereQualityThreshold);
            context.XmlSerializeValue<int>("MatteSphereStacking", MatteSphereStacking);

            // Radii are written by hand as Radius children. Each is formatted with G in the
            // invariant culture, so the decimal separator is always a dot and double.Parse can
            // read the value back in the invariant culture.
            XmlWriter w = context.Writer;
            w.WriteStartElement("BallRadiusChoices");
            foreach (double rad in BallRadiusChoices)
            {
                w.WriteStartElement("Radius");
                w.WriteValue(rad.ToString("G", CultureInfo.InvariantCulture));
                w.WriteEndElement();
            }
            // With no radii, XmlWriter writes BallRadiusChoices as an empty self-closing element.
            // That is why the reader expects an end tag only after it has read at least one
            // radius.
            w.WriteEndElement();
            context.XmlSerializeCollection<ScaleBarDefinition>("ScaleBarDefinitions", ScaleBarDefinitions);
            context.XmlSerializeConclusion();
        }
        public void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);
            // Values are read in the order they were written, and each setter raises
            // PropertyChanged when the value read differs from the current one.
            SelectedRadius = context.XmlDeserializeValue("SelectedRadius", 0.00635);
            this.MatteSphereQualityThreshold = context.XmlDeserializeValue("MatteSphereQualityThreshold", 40.0);
            this.MatteSphereStacking = context.XmlDeserializeValue<int>("MatteSphereStacking", 4);
            XmlReader r = context.Reader;
            // Moves to the node after the matte sphere values; it must be the BallRadiusChoices
            // start element, or MError.Throw is called.
            r.Read();
            if (r.NodeType != XmlNodeType.Element || r.Name != "BallRadiusChoices") MError.Throw("Invalid XML Encountered in MeasurementPlan");
            // Steps inside the element, or past it when the element is self-closing.
            r.Read();
            this.BallRadiusChoices.Clear();
            while (r.NodeType == XmlNodeType.Element && r.Name == "Radius")
            {
                // Inside each Radius the loop reads the text and parses it in the invariant
                // culture; a malformed number throws from double.Parse. It then steps to the end
                // tag, and ReadEndElement consumes that tag and lands on the next sibling.
                r.Read();
                double rad = double.Parse(r.Value, System.Globalization.CultureInfo.InvariantCulture);
                this.BallRadiusChoices.Add(rad);
                r.Read();
                r.ReadEndElement();
            }
            // Consumes the closing BallRadiusChoices tag, which exists only when the element has
            // content.
            if (BallRadiusChoices.Count >= 1) r.ReadEndElement();
            context.XmlDeserializeCollection<ScaleBarDefinition>("ScaleBarDefinitions", ScaleBarDefinitions);
            // A file with no scale bars gets the three defaults instead of an empty list.
            if (ScaleBarDefinitions.Count == 0)
            {
                InitScaleBarChoices();
            }
            context.XmlDeserializeConclusion();
        }
        #endregion

        /// <summary>
        /// These initial values match the fallbacks that XmlDeserialize uses.
        /// </summary>
        double _ballRadiusSelection = 0.00635;
        double _matteSphereQualityThreshold = 40.0;
        int _matteSphereStacking = 4;
    }

}
