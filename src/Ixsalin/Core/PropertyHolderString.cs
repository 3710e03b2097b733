/*
 * Maps a string property to XML and bytes by delegating to the base class helpers: WriteString for
 * both outputs, and TryReadString to read the XML element back onto the host.
 */
using System.Xml.Linq;
using System.Reflection;
using System.Xml;

namespace Ixsalin.Core
{
    public class PropertyHolderString : PropertyHolderBase, IPropertyHolder

    {
        public PropertyHolderString(PropertyInfo propertyInfo) : base(propertyInfo)
        {

        }

        public void WriteToXML(XmlWriter writer, object host)
        {
            WriteString(writer, host);
        }

        public void ReadFromXML(XElement element, object host)
        {
            TryReadString(element, host);
        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            WriteString(bytes, host);
        }
    }
}
