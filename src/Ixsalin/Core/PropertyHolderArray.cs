/*
 * Serialises a collection property, using the first generic argument of its type as the item type
 * and an ObjectDecomposition of that type for each element. XML output wraps each element in an
 * Item element between the holder's start and end tags, and bytes are a count followed by the
 * elements. Reading rebuilds items and adds them through IAddable.
 */
using System.Xml.Linq;
using System.Reflection;
using System.Xml;

using System;
using System.Collections.Generic;
using System.Collections;

namespace Ixsalin.Core
{
	public class PropertyHolderArray : PropertyHolderBase, IPropertyHolder
	{
		private Type type;
		private ObjectDecomposition decomp;

		/// <summary>
		/// A non-generic property type leaves decomp null, which turns every method into a no-op.
		/// </summary>
		public PropertyHolderArray(PropertyInfo propertyInfo) : base(propertyInfo)
		{
			var args = propertyInfo.PropertyType.GetGenericArguments();
			if (args.Length == 0)
			{
				return;
			}
			type = args[0];

			decomp = new ObjectDecomposition(args[0], false);
		}

		public void WriteToXML(XmlWriter writer, object host)
		{
			if (decomp == null)
			{
				return;
			}

			// A null collection is written as an empty one.
			var array = propertyInfo.GetValue(host, null) as IEnumerable ?? new object[0];
			WriteXmlStart(writer);
			foreach (var ostate in array)
			{
				writer.WriteStartElement("Item");
				decomp.WriteToXml(writer, ostate);
				writer.WriteEndElement();
			}
			WriteXmlEnd(writer);
		}

		public void ReadFromXML(XElement element, object host)
		{
			if (decomp == null)
			{
				return;
			}
			// The host itself is tried as the IAddable first, then the property value.
			var handler = host as IAddable;

			if (handler == null)
			{
				handler = propertyInfo.GetValue(host, null) as IAddable;
				if (handler == null)
				{
					return;
				}
			}

			var arrayElement = element.Element(propertyInfo.Name);
			if (arrayElement == null)
			{
				return;
			}

			var items = arrayElement.Elements("Item");
			if (items == null)
			{
				return;
			}
			foreach (var item in items)
			{
				// Each Item requires a parameterless constructor on the item type; items whose
				// decomposition read fails are dropped.
				var obj = Activator.CreateInstance(type);
				if (decomp.ReadFromXml(item, obj))
				{
					handler.TryAddObject(obj);
				}
			}

		}

		public void WriteToBytes(SimpleArray<byte> bytes, object host)
		{
			if (decomp == null)
			{
				return;
			}

			var array = propertyInfo.GetValue(host, null) as IEnumerable ?? new object[0];
			// The collection is enumerated twice, once to count, so the int prefix matches the
			// number of items written after it.
			int count = 0;
			foreach (var ostate in array)
			{
				count++;
			}
			BytesHelper.AddInt(count, bytes);

			foreach (var ostate in array)
			{
				decomp.WriteToBytes(bytes, ostate);
			}
		}
	}
}
