/*
 * Maps a TimeSpan property to XML and bytes by delegating to the base class helpers: WriteTimeSpan
 * for both outputs, and TryReadTimeSpan to read the XML element back onto the host.
 */
using System.Xml.Linq;
using System.Reflection;
using System.Xml;

namespace Ixsalin.Core
{
    public class PropertyHolderTimeSpan : PropertyHolderBase, IPropertyHolder
    {
        public PropertyHolderTimeSpan(PropertyInfo propertyInfo) : base(propertyInfo)
        {
        }

        public void WriteToXML(XmlWriter writer, object host)
        {
            WriteTimeSpan(writer, host);
        }

        public void ReadFromXML(XElement element, object host)
        {
            TryReadTimeSpan(element, host);
        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            WriteTimeSpan(bytes, host);
        }
    }
}
