/*
 * Handles a property whose value is a smart handler of an enum type known only at run time, so it
 * reaches the handler's Value through reflection instead of a typed interface. The handler is
 * fetched from the host, and its runtime type is searched for a public Value property. That
 * property is read for XML output or set from parsed XML text. enumType, supplied by the caller,
 * is the type the text is parsed into; nothing is written to bytes.
 */
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

using System;

namespace Ixsalin.Core
{
    public class SmartPropertyHolderEnum : IPropertyHolder
    {
        private PropertyInfo propertyInfo;
        private Type enumType;

        public SmartPropertyHolderEnum(PropertyInfo propertyInfo, Type enumType)
        {
            this.propertyInfo = propertyInfo;
            this.enumType = enumType;
        }

        public void WriteToXML(XmlWriter writer, object host)
        {
            object handler;
            var valueProperty = GetValueProperty(host, out handler);
            if (valueProperty == null)
            {
                return;
            }

            var val = valueProperty.GetValue(handler, null);
            if (val != null)
            {
                writer.WriteElementString(propertyInfo.Name, val.ToString());
            }
        }

        public void ReadFromXML(XElement element, object host)
        {
            object handler;
            var valueProperty = GetValueProperty(host, out handler);
            if (valueProperty == null)
            {
                return;
            }

            var elm = element.Element(propertyInfo.Name);
            if (elm == null)
            {
                return;
            }

            // Enum.Parse is case-sensitive and throws ArgumentException when the text is not a
            // name or numeric value of enumType.
            object converted = Enum.Parse(enumType, elm.Value);
            if (converted == null)
            {
                return;
            }

            valueProperty.SetValue(handler, converted, null);
        }

        private PropertyInfo GetValueProperty(object host)
        {
            object ignore;
            return GetValueProperty(host, out ignore);
        }

        /// <summary>
        /// Returns null when the property value is null. GetProperty also returns null when the
        /// handler type has no public Value property, and both callers then do nothing.
        /// </summary>
        private PropertyInfo GetValueProperty(object host, out object smartHandler)
        {
            smartHandler = propertyInfo.GetValue(host, null);

            if (smartHandler == null)
            {
                return null;
            }

            var handlerType = smartHandler.GetType();
            var valueProperty = handlerType.GetProperty("Value");
            return valueProperty;
        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            
        }

        public string Name
        {
            get
            {
                return propertyInfo.Name;
            }
        }
    }
}
