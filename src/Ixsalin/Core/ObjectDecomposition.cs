using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Ixsalin.Core
{
    /// <summary>
    /// The saveable properties of a type, each with the property holder that writes it to XML or
    /// bytes and reads it back. Plain values need a setter, public or not; smart
    /// handlers, smart ranges and range controls are written through their Value; other classes are
    /// decomposed in turn by their declared type. Properties marked IxsalinStopXML are left out.
    /// </summary>
    public class ObjectDecomposition
    {
        [ThreadStatic]
        private static HashSet<Type> typesInProgress;

        private readonly SimpleArray<IPropertyHolder> properties = new SimpleArray<IPropertyHolder>();

        public ObjectDecomposition(Type type, bool saveAll)
        {
            if (typesInProgress == null)
            {
                typesInProgress = new HashSet<Type>();
            }
            // A type that contains itself is decomposed only at the outer level.
            if (!typesInProgress.Add(type))
            {
                return;
            }
            try
            {
                foreach (PropertyInfo property in GetProperties(type))
                {
                    var holder = CreateHolder(property, saveAll);
                    if (holder != null)
                    {
                        properties.Add(holder, false);
                    }
                }
            }
            finally
            {
                typesInProgress.Remove(type);
            }
        }

        public IArray<IPropertyHolder> Properties
        {
            get { return properties; }
        }

        private static IEnumerable<PropertyInfo> GetProperties(Type type)
        {
            var names = new HashSet<string>();
            var types = new List<Type> { type };
            if (type.IsInterface)
            {
                types.AddRange(type.GetInterfaces());
            }
            foreach (Type t in types)
            {
                foreach (PropertyInfo property in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (property.GetIndexParameters().Length == 0 && property.CanRead && names.Add(property.Name))
                    {
                        yield return property;
                    }
                }
            }
        }

        private static IPropertyHolder CreateHolder(PropertyInfo property, bool saveAll)
        {
            var stop = (IxsalinStopXMLAttribute)Attribute.GetCustomAttribute(property, typeof(IxsalinStopXMLAttribute));
            if (stop != null && stop.StopXML)
            {
                return null;
            }
            Type type = property.PropertyType;
            bool canSet = property.GetSetMethod(true) != null;

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ISetableSmartHandler<>))
            {
                return CreateSmartHolder(property, type.GetGenericArguments()[0]);
            }
            switch (KnownTypes.GetKnownType(type))
            {
                case KnownType.String:
                    return canSet ? new PropertyHolderString(property) : null;
                case KnownType.Bool:
                    return canSet ? new PropertyHolderBool(property) : null;
                case KnownType.Int:
                    return canSet ? new PropertyHolderInt(property) : null;
                case KnownType.Double:
                    return canSet ? new PropertyHolderDouble(property) : null;
                case KnownType.TimeSpan:
                    return canSet ? new PropertyHolderTimeSpan(property) : null;
                case KnownType.Enum:
                    return canSet ? new PropertyHolderEnum(property) : null;
                case KnownType.IRangeValueControl:
                    return new PropertyHolderIRangeValueControl(property);
                case KnownType.ISmartRangeInt:
                    return new PropertyHolderSmartRangeInt(property);
                case KnownType.Array:
                    // Items are read back through a public parameterless constructor; collections of
                    // interfaces or of classes without one are left out.
                    Type item = type.IsGenericType ? type.GetGenericArguments()[0] : null;
                    return item != null && (item.IsValueType || (!item.IsAbstract && item.GetConstructor(Type.EmptyTypes) != null))
                        ? new PropertyHolderArray(property) : null;
                case KnownType.Struct:
                    return canSet && type == typeof(Guid) ? new PropertyHolderGUID(property) : null;
                case KnownType.SubClass:
                    if (typeof(ISmartRangeDouble).IsAssignableFrom(type))
                    {
                        return new PropertyHolderSmartRangeDouble(property);
                    }
                    if (typeof(ISmartHandler).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type))
                    {
                        return null;
                    }
                    return new PropertyHolderClass(type, property, saveAll);
            }
            return null;
        }

        private static IPropertyHolder CreateSmartHolder(PropertyInfo property, Type valueType)
        {
            if (valueType == typeof(bool))
            {
                return new SmartPropertyHolderBool(property);
            }
            if (valueType == typeof(int))
            {
                return new SmartPropertyHolderInt(property);
            }
            if (valueType == typeof(double))
            {
                return new SmartPropertyHolderDouble(property);
            }
            if (valueType == typeof(string))
            {
                return new SmartPropertyHolderString(property);
            }
            if (valueType == typeof(TimeSpan))
            {
                return new SmartPropertyHolderTimeSpan(property);
            }
            if (valueType == typeof(DateTime))
            {
                return new SmartPropertyHolderDateTime(property);
            }
            if (valueType.IsEnum)
            {
                return new SmartPropertyHolderEnum(property, valueType);
            }
            return null;
        }

        public void WriteToXml(XmlWriter writer, object host)
        {
            if (host == null)
            {
                return;
            }
            foreach (IPropertyHolder property in properties)
            {
                property.WriteToXML(writer, host);
            }
        }

        /// <summary>
        /// Reads every property that the element holds; false when there is nothing to read into.
        /// </summary>
        public bool ReadFromXml(XElement element, object host)
        {
            if (host == null || element == null)
            {
                return false;
            }
            foreach (IPropertyHolder property in properties)
            {
                property.ReadFromXML(element, host);
            }
            return true;
        }

        public void WriteToBytes(SimpleArray<byte> bytes, object host)
        {
            if (host == null)
            {
                return;
            }
            foreach (IPropertyHolder property in properties)
            {
                property.WriteToBytes(bytes, host);
            }
        }
    }
}
