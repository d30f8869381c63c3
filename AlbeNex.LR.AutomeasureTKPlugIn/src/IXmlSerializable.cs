/*
 * Declares the XML persistence contracts. A shared base exposes a version number and a name. One
 * extension both writes and reads through a SerializationContext.
 */
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using AlbeNex.LR.AutomeasureTKPlugIn.Properties;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    internal interface IXmlSerializableBase
    {
        int XmlSerializeVersion
        {
            get;
        }

        string XmlSerializeName
        {
            get;
        }
    }

    internal interface IXmlSerializable : IXmlSerializableBase
    {
        void XmlSerialize(SerializationContext context);

        void XmlDeserialize(SerializationContext context);
    }

    /// <summary>
    /// Report serialization has no matching read method, so it only writes.
    /// </summary>
    internal interface IXmlReportSerializable : IXmlSerializableBase
    {
        void XmlSerializeReport(ReportSerializationContext context);
    }
}
