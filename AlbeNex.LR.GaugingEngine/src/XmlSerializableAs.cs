using System;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Names the type a class is written as when it is serialized to XML.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal class XmlSerializableAsAttribute : Attribute
    {
        public XmlSerializableAsAttribute(Type serialForm)
        {
            SerialForm = serialForm;
        }

        public Type SerialForm { get; }
    }

    /// <summary>
    /// Serial forms of <see cref="PoseResult"/>.
    /// </summary>
    internal static class PoseResultSerializer
    {
        /// <summary>
        /// The slim serial form of a pose result.
        /// </summary>
        internal class PoseResultSerialFormSlim
        {
        }
    }
}
