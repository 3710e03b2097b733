/*
 * Maps a bool property to XML and bytes by delegating to the base class helpers: WriteStruct<bool>
 * for both outputs, and TryReadBool to read the XML element back onto the host.
 */
using System.Xml.Linq;
using System.Reflection;
using System.Xml;

namespace Ixsalin.Core
{
    public class PropertyHolderBool : PropertyHolderBase, IPropertyHolder
    {
        public PropertyHolderBool(PropertyInfo propertyInfo) : base(propertyInfo)
        {
        }

        public void WriteToXML(XmlWriter writer, object host)
        {
            WriteStruct<bool>(writer, host);
        }

        public void ReadFromXML(XElement element, object host)
        {
            TryReadBool(element, host);
        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            WriteStruct<bool>(bytes, host);
        }
    }
}
