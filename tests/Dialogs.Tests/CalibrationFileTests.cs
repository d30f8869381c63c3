using System.IO;
using System.Text;
using System.Xml;
using AlbeNex.LR.UI6;
using Xunit;

namespace Dialogs.Tests
{
    /// <summary>
    /// The calibration wizard's data file.
    /// </summary>
    public class CalibrationFileTests
    {
        [Fact]
        public void SettingsWithoutDriveFilesLoadBackAndLeaveTheNextElement()
        {
            // no drive files and no reference measurements: the settings element is written empty
            var xml = new StringBuilder();
            using (XmlWriter xw = XmlWriter.Create(xml))
            {
                xw.WriteStartElement("ClrCalibrationData");
                new CalSettingsData(null).XmlSerialize(xw);
                xw.WriteElementString("Next", "step");
                xw.WriteEndElement();
            }
            using (XmlReader xr = XmlReader.Create(new StringReader(xml.ToString())))
            {
                xr.ReadStartElement("ClrCalibrationData");
                new CalSettingsData(null).XmlDeserialize(xr);
                Assert.Equal(XmlNodeType.Element, xr.NodeType);
                Assert.Equal("Next", xr.Name);
            }
        }
    }
}
