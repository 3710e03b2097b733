/*
 * Provides the generic core for holders of properties whose value is an ISetableSmartHandler of T.
 * The handler's Value is written as text under the property name, and read back through a
 * TryParse-style converter supplied by each subclass. The byte form writes nothing.
 */
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderBase<T>
    {
        private PropertyInfo propertyInfo;
        /// <summary>
        /// Called with the element text; returning false leaves the handler untouched.
        /// </summary>
        private SmartPropertyReaderFunction<T> readConverter;

        protected SmartPropertyHolderBase(PropertyInfo propertyInfo, SmartPropertyReaderFunction<T> readConverter)
        {
            this.propertyInfo = propertyInfo;
            this.readConverter = readConverter;
        }

        public void WriteToXML(XmlWriter writer, object host)
        {
            // Property values that are not an ISetableSmartHandler of T, or whose handler Value is
            // null, are skipped, so no element is written for them.
            var handler = propertyInfo.GetValue(host, null) as ISetableSmartHandler<T>;
            if (handler != null && handler.Value != null)
            {
                writer.WriteElementString(propertyInfo.Name, handler.Value.ToString());
            }
        }

        public void ReadFromXML(XElement element, object host)
        {
            var handler = propertyInfo.GetValue(host, null) as ISetableSmartHandler<T>;
            if (handler == null)
            {
                return;
            }

            var elm = element.Element(propertyInfo.Name);
            if (elm == null)
            {
                return;
            }

            // A non-handler property, a missing element or a failed conversion each exits without
            // changing the handler.
            T output;
            if (!readConverter(elm.Value, out output))
            {
                return;
            }
            
            handler.Value = output;
        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            
        }

        /// <summary>
        /// Also serves as the XML element name used by both read and write.
        /// </summary>
        public string Name
        {
            get
            {
                return propertyInfo.Name;
            }
        }
    }
}
