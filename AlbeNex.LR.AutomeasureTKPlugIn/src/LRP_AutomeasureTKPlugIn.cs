namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    #region Using Directives

    #region .NET Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using System.Xml;
    using System.Windows.Forms;

    #endregion .NET Directives

    #region LR Directives

    using AlbeNex.LR.AutomeasureTKPlugIn.Properties;
    using AlbeNex.LR.Common;
    using AlbeNex.LR.MathLib;
    using AlbeNex.LR.ToolkitUI;
    using AlbeNex.LR.UI;

    #endregion LR Directives

    #endregion Using Directives

    /// <summary>
    /// This is a data-exchange context that provides a writing connection to xml and an LR
    /// Serializable context.  Its role is to provide a single context that has access to both
    /// xml and Serializable writing.
    /// </summary>
    internal class ReportSerializationContext : SerializationContextBase<IXmlReportSerializable>
    {
        #region Construction

        public ReportSerializationContext(XmlReader r)
            : base(r)
        {
        }

        public ReportSerializationContext(XmlWriter w)
            : base(w)
        {
        }

        public ReportSerializationContext(ReportSerializationContext other)
            : base(other)
        {
        }

        public ReportSerializationContext(ReportSerializationContext other, params object[] valPairs)
            : base(other, valPairs)
        {
        }
        #endregion Construction

        /// <summary>
        /// Must be paired with XmlReportSerializeConclusion; the pushed serializable stays current
        /// until then, so the element name and version come from the object being written.
        /// </summary>
        public void XmlReportSerializePreamble(IXmlReportSerializable s)
        {
            PushSerializable(s);
            Writer.WriteStartElement(Serializable.XmlSerializeName);
            Writer.WriteAttributeString(@"Version", Serializable.XmlSerializeVersion.ToString());
        }

        public void XmlReportSerializeConclusion()
        {
            // Closes the element opened by the preamble before popping, so nested serializables
            // must conclude in reverse order of their preambles.
            Writer.WriteEndElement();
            PopSerializable();
        }

        /// <summary>
        /// An empty collection still writes an empty element named collectionName, and each item
        /// writes itself through this same context.
        /// </summary>
        public void XmlSerializeReportCollection<T>(string collectionName, ICollection<T> collection) where T : IXmlReportSerializable, new()
        {
            Writer.WriteStartElement(collectionName);
            foreach (T value in collection)
                value.XmlSerializeReport(this);
            Writer.WriteEndElement();
        }
    } // end class ReportSerializationContext

    /// <summary>
    /// An event args class used when certain properties of a target are changed.
    /// </summary>
    internal class TargetPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        #region Construction
        public TargetPropertyChangedEventArgs(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Use this overload when listeners need the value as well as the name; the other leaves
        /// NewValue null.
        /// </summary>
        public TargetPropertyChangedEventArgs(string name, object newValue)
            : base(name)
        {
            NewValue = newValue;
        }
        #endregion Construction

        #region Public Properties

        /// <summary>
        /// Gets the new Value for the property whose name is given in PropertyName.
        /// </summary>
        public object NewValue { get; private set; }
        #endregion Public Properties
    } // end class TargetPropertyChangedEventArgs

    /// <summary>
    /// Helper class for handling target type abbreviation prefixes.
    /// </summary>
    internal static class TargetTypePrefix
    {
        #region Public Members
        /// <summary>
        /// Returns the short label for a target kind; any kind not listed raises InvalidArgument
        /// through MError.
        /// </summary>
        public static string For(AutomeasureTargetType tt)
        {
            switch (tt)
            {
                case AutomeasureTargetType.ToolingBall:
                    return Resources.ToolingBallAbbreviation;
                case AutomeasureTargetType.MatteSphere:
                    return Resources.MatteSphereAbbreviation;
                case AutomeasureTargetType.ReferenceArm:
                    return Resources.ReferenceArmAbbreviation;
                case AutomeasureTargetType.Mirror:
                    return Resources.MirrorAbbreviation;
                case AutomeasureTargetType.SurfacePoint:
                    return Resources.SurfacePointAbbreviation;
            }
            MError.Throw(@"InvalidArgument");
            // Only reached if MError.Throw returns, so callers could see null here.
            return null;
        }

        public static string FSBSAbbrevFor(AzElRange aer)
        {
            double el = aer.El;
            // Fold the elevation into (-PI, PI] so that angles given as full turns past the
            // horizon classify the same way; for example 5.5 rad becomes about -0.78 rad, a front
            // sight.
            while (el > Math.PI)
                el -= 2 * Math.PI;
            while (el < -Math.PI)
                el += 2 * Math.PI;

            // An elevation whose magnitude is above PI/2 means the instrument has flipped over the
            // zenith, which is reported as back sight; exactly PI/2 still counts as front sight.
            if (Math.Abs(el) > Math.PI / 2)
                return Resources.BackSightAbbreviation;
            return Resources.FrontSightAbbreviation;
        }
        #endregion Public Members
    } // end class TargetTypePrefix

    /// <summary>
    /// Helper class for setting and resetting the waitcursor on any form.
    /// </summary>
    internal class WaitCursorHelper: IDisposable
    {
        #region Construction

        /// <summary>
        /// Remembers the cursor the form had so it can be put back; the form must not be null.
        /// </summary>
        public WaitCursorHelper(Form form)
        {
            Form = form;
            OriginalCursor = Form.Cursor;
            Form.Cursor = Cursors.WaitCursor;
        } // end c-tor
        #endregion Construction

        #region Public Members
        /// <summary>
        /// Restores the cursor and drops the form, so a later Dispose does nothing and the cursor
        /// is not reset twice.
        /// </summary>
        public void Finished()
        {
            Form.Cursor = OriginalCursor;
            Form = null;
        }
        #endregion Public Members

        #region Private Properties

        private Form Form { get; set; }

        private Cursor OriginalCursor { get; set; }
        #endregion Private Properties

        #region IDisposable Members
        public void Dispose()
        {
            // Dispose without Finished still restores the cursor, so a using block covers early
            // returns and exceptions.
            if (Form != null)
                Form.Cursor = OriginalCursor;
        }
        #endregion IDisposable Members
    } // end class WaitCursorHelper
} // end namespace ... AutomeasureTKPlugIn

namespace AlbeNex.LR.AutomeasureTKPlugIn.Util
{
    /// <summary>
    /// A class derived from EventArgs which can be used to send additional information.
    /// </summary>
    internal class TEventArgs<T> : System.EventArgs
    {
        #region Construction
        public TEventArgs(T data)
        {
            Data = data;
        }
        #endregion Construction

        #region Public Properties
        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public T Data { get; }
        #endregion
    } // end of class TEventArgs
} // end of namespace AlbeNex.LR.AutomeasureTKPlugIn.Util
