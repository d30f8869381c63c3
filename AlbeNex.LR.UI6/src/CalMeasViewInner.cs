using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI;
using System;
using System.Globalization;
using System.Xml;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Class to encapsulate a CalMeasView within a CalMeasViewsCtrl as well as
    /// perform XML Serialization for a measurement file in CLR Calibration
    /// </summary>
    internal class CalMeasViewInner : CalMeasView
    {
        #region Data

        /// <summary>
        ///  verion number for serialization
        /// </summary>
        private const int c_nVerNum = 1;

        #endregion
        #region Construction, Initialization

        /// <summary>
        /// Constructor for CalMeasViewInner
        /// </summary>
        /// <param name="calData">Underlying Cal Data for this view</param>
        public CalMeasViewInner(CalibrationData calData) : base(calData) { }

        #endregion
        #region Serialization

        /// <summary>
        /// Initialize a view for a caldrive file for B89 tracker measurements.
        /// </summary>
        /// <param name="df">Cal drive file.</param>
        /// <param name="type">B89 test type.</param>
        /// <param name="includeBacksite">true to include backsite measurements</param>
        /// <param name="includeDrift">true to include drift verify measurements</param>
        public override void Init(CalDriveFile df, B89TestType type, bool includeBacksite, bool includeDrift)
        {
            base.Init(df, type, includeBacksite, includeDrift);
            // The count is taken before copies are appended, so the loop visits only the original
            // measurements.
            int nSize = (Targets.Measurements).Count;
            //  adding mandatory drift measurement for back site measurements
            if (includeBacksite)
            {
                // Each sphere target is split into a front-site original and an appended back-site
                // copy. For example, 3 targets including 2 spheres become 5 measurements.
                for (int  i = 0; i < nSize; i++)
                {
                    if (Targets.Measurements[i].TargetType.IsSphereTarget())
                    {
                        ICalDriveFileMeasurement newMeas = new CalDriveFileMeasurement(Targets.Measurements[i]);
                        Targets.Measurements[i].FrontSite = true;
                        newMeas.FrontSite = false;
                        Targets.Measurements.Add(newMeas);
                    }
                }
            }
            if (includeDrift)
            {
                // Find first sphere target
                int i = 0;
                // Original measurements precede the appended copies, so this finds the first
                // original sphere target.
                for (; i < Targets.Measurements.Count; ++i )
                {
                    if (Targets.Measurements[i].TargetType.IsSphereTarget()) break;
                }
                // With no sphere target, no drift measurement is added.
                if (i < Targets.Measurements.Count)
                {
                    // Adds exactly one drift-verification measurement, a copy of that sphere
                    // target, at the end of the list.
                    ICalDriveFileMeasurement newMeas = new CalDriveFileMeasurement(Targets.Measurements[i]);
                    newMeas.DriveFile = this._driveFile;
                    newMeas.TargetType = Targets.Measurements[i].TargetType;
                    newMeas.DriftVerification = true;
                    newMeas.TargetName = Properties.Resources.DriftTb;
                    Targets.Measurements.Add(newMeas);
                }
            }
            // Runs only after all additions, so it covers the final list.
            Targets.Reset();
        }

        /// <summary>
        /// Serializes this Cal Data to the specified XML Stream
        /// </summary>
        /// <param name="xw">XmlWriter for serialization</param>
        public override void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCalMeasViewInner");
            xw.WriteAttributeString("Version", this.Version.ToString());
            base.XmlSerialize(xw);
            xw.WriteEndElement(); // ClrCalMeasViewInner
        }

        /// <summary>
        /// Deserializes this Cal Data from the specified XML Stream
        /// </summary>
        /// <param name="xr">XmlReader for deserialization</param>
        public override void XmlDeserialize(XmlReader xr)
        {
            if (xr.NodeType != XmlNodeType.Element ||
                xr.Name != "ClrCalMeasViewInner")
            {
                // Any other element throws here, unlike the top-level CalibrationData, which shows
                // a message instead.
                throw new Exception("Invalid XML Encountered in ClrCalMeasViewInner");
            }
            xr.MoveToAttribute("Version");
            int nVersion = int.Parse(xr.Value, CultureInfo.InvariantCulture);

            // Moves from the Version attribute into the element content before the base class
            // reads it.
            xr.Read();
            base.XmlDeserialize(xr);
            xr.ReadEndElement();// ClrCalMeasViewInner
        }
        

        /// <summary>
        /// Get the version.
        /// </summary>
        public int Version
        {
            get { return c_nVerNum; }
        }

        #endregion
    }
}
