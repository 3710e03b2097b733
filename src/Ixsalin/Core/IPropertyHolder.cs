namespace Ixsalin.Core
{
    /// <summary>
    /// Holds a property that can be read and written.
    /// </summary>
    public interface IPropertyHolder
    {
        /// <summary>
        /// Name of the property.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Write the property of the host to XML.
        /// </summary>
        void WriteToXML(System.Xml.XmlWriter writer, object host);

        /// <summary>
        /// Read the property of the host from XML.
        /// </summary>
        void ReadFromXML(System.Xml.Linq.XElement element, object host);

        /// <summary>
        /// Write the property of the host to bytes.
        /// </summary>
        void WriteToBytes(SimpleArray<byte> bytes, object host);
    }

    /// <summary>
    /// Represents an object that can be set from another.
    /// </summary>
    public interface IPropertySettable
    {
        /// <summary>
        /// Set this object from another.
        /// </summary>
        void SetFrom(object toSet);
    }
}
