#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;

using AlbeNex.LR.Common;

#endregion

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
  /// <summary>
  /// XmlSerializationContext - holds XML reader/writer, uses stack to maintain caller hierarchy.
  /// Classes that could contain other XML serializables should implement xml serialization
  /// Methods here for convenience.
  /// XMLVersion used by internal serializables, external PlugIns create their own serialization context.
  /// </summary>
  internal class SerializationContext : SerializationContextBase<IXmlSerializable>
  {

    #region Constr

    /// <summary>
    /// Construct from a reader.
    /// </summary>
    public SerializationContext(XmlReader r) : base(r) { }

    /// <summary>
    /// Construct from a writer.
    /// </summary>
    public SerializationContext(XmlWriter w) : base(w) { }

    /// <summary>
    /// Constructor helper for making a new context when pushing a new object on the stack.
    /// </summary>
    public SerializationContext(SerializationContext other) : base(other) { }

    /// <summary>
    /// Constructor helper for passing parameters to XmlDeserialize/Serialize, pass variable length parameters as comma-separated pairs.
    /// </summary>
    public SerializationContext(SerializationContext other, params object[] valPairs) : base(other, valPairs) { }

    #endregion

    #region Utils

    /// <summary>
    /// Preamble to XML write
    /// </summary>
    public void XmlSerializePreamble(IXmlSerializable s)
    {
      // Push first, because the element name and Version are read from Serializable. Every call
      // must be paired with XmlSerializeConclusion.
      PushSerializable(s);
      Writer.WriteStartElement(Serializable.XmlSerializeName);
      Writer.WriteAttributeString("Version", Serializable.XmlSerializeVersion.ToString());
    }

    /// <summary>
    /// Terminals to write
    /// </summary>
    public void XmlSerializeConclusion()
    {
      // Reverse of the preamble: close the element, then pop.
      Writer.WriteEndElement();
      PopSerializable();
    }

    /// <summary>
    /// Write XML for any collection
    /// </summary>
    public void XmlSerializeCollection<T>(string collectionName, ICollection<T> collection) where T:IXmlSerializable, new()
    {
      // Items go inside a wrapper element named collectionName, and each item writes its own
      // element.
      Writer.WriteStartElement(collectionName);
      foreach (T t in collection)
      {
        t.XmlSerialize(this);
      }
      Writer.WriteEndElement();
    }

    /// <summary>
    /// Preamble to XML read.
    /// </summary>
    public int XmlDeserializePreamble(IXmlSerializable obj)
    {
      PushSerializable(obj);
      // Move to first element.
      while (Reader.NodeType != XmlNodeType.Element && Reader.Name != Serializable.XmlSerializeName)
      {
        Reader.Read();
      }
      // A missing or non-integer Version counts as 0. A version newer than
      // Serializable.XmlSerializeVersion throws. The reader is left on the attribute if one was
      // found.
      Reader.MoveToAttribute("Version");
      int dataVersion;
      if (!int.TryParse(Reader.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out dataVersion)) { dataVersion = 0; }
      if (dataVersion > Serializable.XmlSerializeVersion) { MError.Throw("Deserialize " + Serializable.XmlSerializeName + "  file version too new"); }
      return dataVersion;
    }

    /// <summary>
    /// Terminal to XML read.
    /// </summary>
    public void XmlDeserializeConclusion()
    {
      // If the reader still sits on the element or its attribute, a single Read moves past it. If
      // it sits on an end element, that end element is consumed instead.
      if (Reader.NodeType == XmlNodeType.Element || Reader.NodeType == XmlNodeType.Attribute)
      {
        Reader.Read();  // terminate.
      }
      else if (Reader.NodeType == XmlNodeType.EndElement)
      {
        Reader.ReadEndElement();
      }
      PopSerializable();
    }

    /// <summary>
    /// Generic Xml read.
    /// </summary>
    public void XmlDeserializeCollection<T>(string collectionName, ICollection<T> collection) where T:IXmlSerializable, new()
    {
      // Cleared first, so existing contents are lost even when the wrapper element is absent.
      collection.Clear();
      // Steps past the owner's own element, or any non-element node, to reach the wrapper.
      if ((Reader.NodeType == XmlNodeType.Element && Reader.Name == Serializable.XmlSerializeName) || Reader.NodeType != XmlNodeType.Element) { Reader.Read(); } // could already be in "child"
      if (Reader.NodeType == XmlNodeType.Element && Reader.Name == collectionName)
      {
        // An empty wrapper has no end tag, so this is captured before the Read moves past it.
        bool empty = Reader.IsEmptyElement;
        Reader.Read();
        // bookmark lets us do some pseudo-XmlDeserializePreamble/XmlDeserializeConclusion stuff here.
        while (!empty && Reader.NodeType == XmlNodeType.Element)
        {
          T item = new T();
          // Each item must move the reader past its own element, or this loop does not advance.
          item.XmlDeserialize(this);
          collection.Add(item);
        }

        // The wrapper's end tag is consumed only when at least one item was read.
        if (collection.Count > 0) { Reader.ReadEndElement(); }
      }
    }

    /// <summary>
    /// Serailizes Guid->Image dictionaries.
    /// </summary>
    public void XmlSerializeImageDictionary(string dictionaryName, Dictionary<Guid, Image> dict)
    {
      Writer.WriteStartElement(dictionaryName);
      // Each non-null image becomes a VideoFrame element with a Guid attribute and base64 JPEG
      // data at quality 80. A failing image is reported through MError.Dismiss, and the rest are
      // still written.
      foreach (var item in dict)
      {
        if (item.Value != null)
        {
          try
          {
            using (var memoryStream = new MemoryStream())
            {
              item.Value.SaveJpeg(memoryStream, 80L);
              this.Writer.WriteStartElement("VideoFrame");
              this.Writer.WriteAttributeString("Guid", item.Key.ToString());
              this.Writer.WriteBase64(memoryStream.ToArray(), 0, (int)memoryStream.Length);
              this.Writer.WriteEndElement();
            }
          }
          catch (Exception e)
          {
            MError.Dismiss("Error serializing image to memory stream.", e);
          }
        }
      }

      Writer.WriteEndElement();
    }

    /// <summary>
    /// Reads Image dictionaries.
    /// </summary>
    public void XmlDeserializeImageDictionary(string collectionName, Dictionary<Guid, Image> dict)
    {
      dict.Clear();
      if ((Reader.NodeType == XmlNodeType.Element && Reader.Name == Serializable.XmlSerializeName) || Reader.NodeType != XmlNodeType.Element) { Reader.Read(); } // could already be in "child"
      if (Reader.NodeType == XmlNodeType.Element && Reader.Name == collectionName)
      {
        bool empty = Reader.IsEmptyElement;
        Reader.Read();
        // bookmark lets us do some pseudo-XmlDeserializePreamble/XmlDeserializeConclusion stuff here.
        while (!empty && Reader.NodeType == XmlNodeType.Element)
        {
          Guid key = XmlDeserializeValue("Guid", Guid.Empty);
          // Moves back from the Guid attribute to the element so its content can be read.
          // ReadElementContentAsString then moves past it.
          Reader.MoveToElement();
          byte[] bytes = Convert.FromBase64String(Reader.ReadElementContentAsString());
          // An empty payload adds no entry.
          if (bytes != null && bytes.Length > 0)
          {
            // The stream is left open because an image from Image.FromStream needs its stream for
            // its whole lifetime.
            Image image = Image.FromStream(new MemoryStream(bytes, 0, bytes.Length));
            // Other formats are re-encoded at quality 80, so the dictionary holds JPEGs like those
            // the writer produces. A repeated Guid makes Add throw.
            if(!image.RawFormat.Equals(ImageFormat.Jpeg))
            {
              image = image.ToJpeg(80L);
            }
            dict.Add(key, image);
          }
        }
        // Same end-tag rule as XmlDeserializeCollection.
        if (dict.Count > 0) { Reader.ReadEndElement(); }
      }
      
    }

    #endregion
  }

}
