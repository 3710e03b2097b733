/*
 * Maps a double property to XML and bytes by delegating to the base class helpers:
 * WriteStruct<double> for both outputs, and TryReadDouble to read the XML element back onto the
 * host.
 */
using System.Xml.Linq;
using System.Reflection;
using System.Xml;

namespace Ixsalin.Core
{
    public class PropertyHolderDouble : PropertyHolderBase, IPropertyHolder
    {
        public PropertyHolderDouble(PropertyInfo propertyInfo) : base(propertyInfo)
        {
        }

        public void WriteToXML(XmlWriter writer, object host)
        {
            WriteStruct<double>(writer, host);
        }

        public void ReadFromXML(XElement element, object host)
        {
            TryReadDouble(element, host);
        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            WriteStruct<double>(bytes, host);
        }
    }
}
