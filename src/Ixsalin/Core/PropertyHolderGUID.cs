/*
 * Maps a GUID property to XML and bytes by delegating to the base class helpers: WriteGUID for
 * both outputs, and TryReadGUID to read the XML element back onto the host.
 */
using System.Xml.Linq;
using System.Reflection;
using System.Xml;

namespace Ixsalin.Core
{
    public class PropertyHolderGUID : PropertyHolderBase, IPropertyHolder
    {
        public PropertyHolderGUID(PropertyInfo propertyInfo) : base(propertyInfo)
        {
        }

        public void WriteToXML(XmlWriter writer, object host)
        {
            WriteGUID(writer, host);
        }

        public void ReadFromXML(XElement element, object host)
        {
            TryReadGUID(element, host);
        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            WriteGUID(bytes, host);
        }
    }
}
