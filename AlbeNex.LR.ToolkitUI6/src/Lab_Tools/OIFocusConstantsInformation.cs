using System;
using System.Globalization;
using System.Xml;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// Who measured which scanner when, stored ahead of the measurements in an OI focus constants
    /// file as &lt;information&gt; with operator, scanner and date elements in that order.
    /// </summary>
    class OIFocusConstantsInformation
    {
        public string Operator { get; set; } = string.Empty;

        public string Scanner { get; set; } = string.Empty;

        public DateTime Date { get; set; } = DateTime.Now;

        public string DateToString
        {
            get { return Date.ToString("yyyy-MM-dd HH:mm", CultureInfo.CurrentCulture); }
        }

        public void WriteXML(XmlWriter xw)
        {
            xw.WriteStartElement("information");
            xw.WriteElementString("operator", Operator);
            xw.WriteElementString("scanner", Scanner);
            xw.WriteElementString("date", Date.ToString("o", CultureInfo.InvariantCulture));
            xw.WriteEndElement();
        }

        public void ReadXML(XmlReader xr)
        {
            xr.ReadStartElement("information");
            Operator = xr.ReadElementContentAsString("operator", "");
            Scanner = xr.ReadElementContentAsString("scanner", "");
            Date = DateTime.Parse(xr.ReadElementContentAsString("date", ""), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            xr.ReadEndElement();
        }
    }
}
