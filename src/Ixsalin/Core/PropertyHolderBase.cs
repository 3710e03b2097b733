using System;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Ixsalin.Core
{
    /// <summary>
    /// Shared reading and writing of one property of a host: to XML as an element named after the
    /// property, and to bytes through BytesHelper. A missing or unreadable element leaves the
    /// property as it is.
    /// </summary>
    public class PropertyHolderBase
    {
        protected PropertyInfo propertyInfo;

        protected PropertyHolderBase(PropertyInfo propertyInfo)
        {
            this.propertyInfo = propertyInfo;
        }

        public string Name
        {
            get { return propertyInfo.Name; }
        }

        protected T GetValue<T>(object host)
        {
            return (T)propertyInfo.GetValue(host, null);
        }

        protected void WriteXmlStart(XmlWriter writer)
        {
            writer.WriteStartElement(Name);
        }

        protected void WriteXmlEnd(XmlWriter writer)
        {
            writer.WriteEndElement();
        }

        protected void WriteStruct<T>(XmlWriter writer, object host)
        {
            object value = propertyInfo.GetValue(host, null);
            if (value != null)
            {
                writer.WriteElementString(Name, value.ToString());
            }
        }

        protected void WriteStruct<T>(SimpleArray<byte> bytes, object host)
        {
            object value = propertyInfo.GetValue(host, null);
            if (value is Enum)
            {
                BytesHelper.AddInt(Convert.ToInt32(value), bytes);
            }
            else
            {
                BytesHelper.Add((T)value, bytes);
            }
        }

        protected void WriteString(XmlWriter writer, object host)
        {
            writer.WriteElementString(Name, GetValue<string>(host) ?? string.Empty);
        }

        protected void WriteString(SimpleArray<byte> bytes, object host)
        {
            BytesHelper.AddString(GetValue<string>(host) ?? string.Empty, bytes);
        }

        protected void WriteTimeSpan(XmlWriter writer, object host)
        {
            writer.WriteElementString(Name, GetValue<TimeSpan>(host).ToString());
        }

        protected void WriteTimeSpan(SimpleArray<byte> bytes, object host)
        {
            BytesHelper.AddTimeSpan(GetValue<TimeSpan>(host), bytes);
        }

        protected void WriteGUID(XmlWriter writer, object host)
        {
            writer.WriteElementString(Name, GetValue<Guid>(host).ToString());
        }

        protected void WriteGUID(SimpleArray<byte> bytes, object host)
        {
            BytesHelper.AddString(GetValue<Guid>(host).ToString(), bytes);
        }

        private bool TryRead<T>(XElement element, object host, SmartPropertyReaderFunction<T> reader)
        {
            var elm = element.Element(Name);
            T value;
            if (elm == null || !propertyInfo.CanWrite || !reader(elm.Value, out value))
            {
                return false;
            }
            propertyInfo.SetValue(host, value, null);
            return true;
        }

        protected bool TryReadBool(XElement element, object host)
        {
            return TryRead<bool>(element, host, bool.TryParse);
        }

        protected bool TryReadInt(XElement element, object host)
        {
            return TryRead<int>(element, host, int.TryParse);
        }

        protected bool TryReadDouble(XElement element, object host)
        {
            return TryRead<double>(element, host, double.TryParse);
        }

        protected bool TryReadString(XElement element, object host)
        {
            return TryRead<string>(element, host, (string text, out string value) => { value = text; return true; });
        }

        protected bool TryReadTimeSpan(XElement element, object host)
        {
            return TryRead<TimeSpan>(element, host, TimeSpan.TryParse);
        }

        protected bool TryReadGUID(XElement element, object host)
        {
            return TryRead<Guid>(element, host, Guid.TryParse);
        }

        protected bool TryReadEnum(XElement element, object host)
        {
            Type enumType = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;
            return TryRead<object>(element, host, (string text, out object value) =>
            {
                value = null;
                if (!Enum.IsDefined(enumType, text))
                {
                    return false;
                }
                value = Enum.Parse(enumType, text);
                return true;
            });
        }
    }
}
