#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

#endregion

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
  /// <summary>
  /// Common part of the serialization contexts: the XML reader or writer, the stack of the
  /// serializables being written or read (the top one is Serializable), named values handed down to
  /// nested serializables (context["MeasurementPlan"]), and the reading and writing of single values.
  /// A value is an attribute of the element being written or read: XmlSerializeValue writes it on
  /// the open element, XmlDeserializeValue reads it from the reader's current element and leaves the
  /// reader on that attribute (the next Read moves on to the element's first child).
  /// </summary>
  internal class SerializationContextBase<T> where T : class, IXmlSerializableBase
  {
    private readonly Stack<T> _stack;
    private readonly Dictionary<string, object> _values;

    public SerializationContextBase(XmlReader r)
    {
      Reader = r;
      _stack = new Stack<T>();
      _values = new Dictionary<string, object>();
    }

    public SerializationContextBase(XmlWriter w)
    {
      Writer = w;
      _stack = new Stack<T>();
      _values = new Dictionary<string, object>();
    }

    /// <summary>
    /// Shares reader, writer, stack and values with the other context.
    /// </summary>
    public SerializationContextBase(SerializationContextBase<T> other)
    {
      Reader = other.Reader;
      Writer = other.Writer;
      _stack = other._stack;
      _values = other._values;
    }

    /// <summary>
    /// As the copy, then sets the values given as name, value, name, value...
    /// </summary>
    public SerializationContextBase(SerializationContextBase<T> other, params object[] valPairs)
      : this(other)
    {
      for (int i = 0; i + 1 < valPairs.Length; i += 2)
      {
        this[(string)valPairs[i]] = valPairs[i + 1];
      }
    }

    public XmlReader Reader { get; private set; }

    public XmlWriter Writer { get; private set; }

    /// <summary>
    /// The serializable being written or read (top of the stack), null when none.
    /// </summary>
    public T Serializable
    {
      get { return _stack.Count > 0 ? _stack.Peek() : null; }
    }

    public void PushSerializable(T s)
    {
      _stack.Push(s);
    }

    public void PopSerializable()
    {
      _stack.Pop();
    }

    public object this[string name]
    {
      get
      {
        object value;
        return _values.TryGetValue(name, out value) ? value : null;
      }
      set { _values[name] = value; }
    }

    public TValue GetValue<TValue>(string name, TValue defaultValue)
    {
      object value;
      if (_values.TryGetValue(name, out value) && value is TValue)
      {
        return (TValue)value;
      }
      return defaultValue;
    }

    /// <summary>
    /// Writes the value as an attribute of the open element; a null value writes nothing.
    /// </summary>
    public void XmlSerializeValue<TValue>(string name, TValue value)
    {
      object v = value;
      if (v == null)
      {
        return;
      }
      Writer.WriteAttributeString(name, ToXmlString(v));
    }

    /// <summary>
    /// Reads the attribute of the current element; the default when it is missing or unreadable.
    /// </summary>
    public TValue XmlDeserializeValue<TValue>(string name, TValue defaultValue)
    {
      if (!Reader.MoveToAttribute(name))
      {
        return defaultValue;
      }
      try
      {
        return (TValue)FromXmlString(Reader.Value, typeof(TValue));
      }
      catch (FormatException)
      {
        return defaultValue;
      }
      catch (ArgumentException)
      {
        return defaultValue;
      }
      catch (OverflowException)
      {
        return defaultValue;
      }
    }

    /// <summary>
    /// When the reader is on (or inside the start of) an element of that name, skips it with its
    /// content.
    /// </summary>
    public void XmlDeserializeSkipElement(string name)
    {
      if (Reader.NodeType == XmlNodeType.Attribute)
      {
        Reader.MoveToElement();
      }
      if (Reader.NodeType == XmlNodeType.Element && Reader.Name == name)
      {
        Reader.Skip();
      }
    }

    private static string ToXmlString(object v)
    {
      if (v is string) return (string)v;
      if (v is DateTime) return XmlConvert.ToString((DateTime)v, XmlDateTimeSerializationMode.RoundtripKind);
      if (v is TimeSpan) return ((TimeSpan)v).ToString("c", CultureInfo.InvariantCulture);
      if (v is double) return ((double)v).ToString("R", CultureInfo.InvariantCulture);
      if (v is float) return ((float)v).ToString("R", CultureInfo.InvariantCulture);
      if (v is bool) return (bool)v ? "true" : "false";
      if (v is Enum) return v.ToString();
      var formattable = v as IFormattable;
      if (formattable != null) return formattable.ToString(null, CultureInfo.InvariantCulture);
      return v.ToString();
    }

    private static object FromXmlString(string s, Type type)
    {
      Type underlying = Nullable.GetUnderlyingType(type);
      if (underlying != null)
      {
        return string.IsNullOrEmpty(s) ? null : FromXmlString(s, underlying);
      }
      if (type == typeof(string) || type == typeof(object)) return s;
      if (type == typeof(DateTime)) return XmlConvert.ToDateTime(s, XmlDateTimeSerializationMode.RoundtripKind);
      if (type == typeof(TimeSpan)) return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
      if (type == typeof(double)) return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
      if (type == typeof(bool)) return bool.Parse(s);
      if (type == typeof(Guid)) return new Guid(s);
      if (type.IsEnum) return Enum.Parse(type, s);
      return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(s);
    }
  }
}
