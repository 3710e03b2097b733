/*
 * Serializes a property whose value is itself an object, handing the nested members to an
 * ObjectDecomposition built once from the given type. Each method first swaps the host for the
 * value fetched by GetValue, then writes or reads that nested object as XML inside the holder's
 * own element, or as bytes.
 */
using System;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Ixsalin.Core
{
    public class PropertyHolderClass : PropertyHolderBase, IPropertyHolder
    {
        ObjectDecomposition decomposition;

        public PropertyHolderClass(Type type, PropertyInfo propertyInfo, bool saveAll):
            base(propertyInfo)
        {
            decomposition = new ObjectDecomposition(type, saveAll);
        }

        public void WriteToXML(XmlWriter writer, object host)
        {
            // With no decomposed properties, nothing is written, not even the wrapping element.
            if (decomposition.Properties.Count == 0)
            {
                return;
            }
            host = GetValue<object>(host);

            WriteXmlStart(writer);
            decomposition.WriteToXml(writer, host);
            WriteXmlEnd(writer);
        }

        public void ReadFromXML(XElement element, object host)
        {
            if (decomposition.Properties.Count == 0)
            {
                return;
            }
            host = GetValue<object>(host);
            // A missing child element leaves the nested object unchanged.
            element = element.Element(Name);
            if (null != element)
            {
                decomposition.ReadFromXml(element, host);
            }
        }

        /// <summary>
        /// Unlike the XML methods, this skips the empty-properties check and always delegates.
        /// </summary>
        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            host = GetValue<object>(host);
            decomposition.WriteToBytes(bytes, host);
        } 
    }
}
