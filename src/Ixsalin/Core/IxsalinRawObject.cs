/*
 * Stores an object as nested string data: plain values by title, sub-objects as further raw
 * objects, and collections as arrays of raw objects. It is filled either by reflecting over an
 * existing object in the constructor or piece by piece through AddValue, AddSub and AddArray. It
 * is read back through typed TryGet methods that parse the stored strings.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace Ixsalin.Core
{
	public class IxsalinRawObject : IIxsalinRawObject
	{
		/// <summary>
		/// The three maps are keyed by title, so a title can appear at most once in each of them.
		/// </summary>
		private Dictionary<string, IIxsalinRawObjectValue> values;
		private Dictionary<string, IIxsalinRawObjectSub> subItems;
		private Dictionary<string, IIxsalinRawObjectArray> arrays;

		public IxsalinRawObject(object obj = null)
		{
			values = new Dictionary<string, IIxsalinRawObjectValue>();
			subItems = new Dictionary<string, IIxsalinRawObjectSub>();
			arrays = new Dictionary<string, IIxsalinRawObjectArray>();
			Set(obj);
		}
		
		private void Set(object obj)
		{
			if (obj == null)
				return;

			foreach (PropertyInfo propertyInfo in ReflectionHelper.GetProperties(obj.GetType()))
			{
				// Properties typed as System.Type are skipped and appear in none of the maps.
				if (propertyInfo.PropertyType == typeof(System.Type))
					continue;

				object value = propertyInfo.GetValue(obj, null);
				string title = propertyInfo.Name;
				// Known struct values are stored through ToString, so a value of 3 becomes "3",
				// and a null value becomes an empty string.
				if (KnownTypes.IsKnownStruct(propertyInfo.PropertyType))
				{
					if (value == null)
						values.Add(title, new IxsalinRawObjectValue(title, string.Empty));
					else
						values.Add(title, new IxsalinRawObjectValue(title, value.ToString()));
				}
				else if (propertyInfo.PropertyType.IsClass || propertyInfo.PropertyType.IsInterface)
				{
					// A collection property becomes an array holding one raw object per item, each
					// built recursively; a null collection adds no entry.
					if (propertyInfo.PropertyType.GetInterfaces().Contains(typeof(System.Collections.IEnumerable)))
					{
						var valueAsEnumerable = value as System.Collections.IEnumerable;
						if (valueAsEnumerable != null)
						{
							var array = new PublicArray<IIxsalinRawObject, IxsalinRawObject>();
							arrays.Add(title, new IxsalinRawObjectArray(title, array));

							foreach (var item in valueAsEnumerable)
							{
								array.Add(new IxsalinRawObject(item));
							}
						}
					}
					else
					{
						// Any other class or interface value becomes a sub-object even when it is
						// null, because the nested constructor then leaves it empty, so GetSub
						// returns an empty object rather than null.
						subItems.Add(propertyInfo.Name, new IxsalinRawObjectSub(title, new IxsalinRawObject(value)));
					}
				}
				else
				{
					values.Add(propertyInfo.Name, new IxsalinRawObjectValue(title, value.ToString()));
				}
			}
		}


		/// <summary>
		/// Dictionary.Add throws when the title is already present, so each title can be added only
		/// once per map.
		/// </summary>
		public void AddValue(string title, string value)
		{
			values.Add(title, new IxsalinRawObjectValue(title, value));
		}

		public IxsalinRawObject AddSub(string title)
		{
			var item = new IxsalinRawObject();
			subItems.Add(title, new IxsalinRawObjectSub(title, item));
			return item;
		}

		/// <summary>
		/// Returns the new array's SimpleArray, which the template builder fills with one item
		/// template.
		/// </summary>
		public SimpleArray<IxsalinRawObject> AddArray(string title)
		{
			var array = new PublicArray<IIxsalinRawObject, IxsalinRawObject>();
			arrays.Add(title, new IxsalinRawObjectArray(title, array));
			return array.SimpleArray;
		}

		/// <summary>
		/// A missing title and a stored empty string both give an empty string here.
		/// </summary>
		public string GetString(string title)
		{
			string value;
			if (!TryGetValue(title, out value))
				return string.Empty;
			return value;
		}

		/// <summary>
		/// Missing titles and text that bool.TryParse rejects both return false with value false;
		/// "True" and "false" parse, "yes" does not.
		/// </summary>
		public bool TryGetBool(string title, out bool value)
		{
			string str;
			if (!TryGetValue(title, out str))
			{
				value = false;
				return false;
			}
			return bool.TryParse(str, out value);
		}

		/// <summary>
		/// A stored "42" yields 42, while "4.2" or an empty string fails with value 0.
		/// </summary>
		public bool TryGetInt(string title, out int value)
		{
			string str;
			if (!TryGetValue(title, out str))
			{
				value = 0;
				return false;
			}
			return int.TryParse(str, out value);
		}

		public bool TryGetDouble(string title, out double value)
		{
			string str;
			if (!TryGetValue(title, out str))
			{
				value = 0.0;
				return false;
			}
			// double.TryParse follows the current culture, so "1.5" may fail where the decimal
			// separator is a comma.
			return double.TryParse(str, out value);
		}

		public bool TryGetDateTime(string title, out DateTime value)
		{
			string str;
			if (!TryGetValue(title, out str))
			{
				value = DateTime.MinValue;
				return false;
			}
			return Tools.TryParseDateTime(str, out value);
		}

		/// <summary>
		/// The parsed DateTime is wrapped in a Date; any failure gives Date.Zero and false.
		/// </summary>
		public bool TryGetDate(string title, out Date value)
		{
			string str;
			if (!TryGetValue(title, out str))
			{
				value = Date.Zero;
				return false;
			}
			DateTime dateTime;
			if (!Tools.TryParseDateTime(str, out dateTime))
			{
				value = Date.Zero;
				return false;
			}
			value = new Date(dateTime);
			return true;
		}

		private bool TryGetValue(string title, out string str)
		{
			IIxsalinRawObjectValue item;
			if (!values.TryGetValue(title, out item))
			{
				str = string.Empty;
				return false;
			}
			str = item.Value;
			return true;
		}

		public IIxsalinRawObject GetSub(string title)
		{
			IIxsalinRawObjectSub item;
			if (subItems.TryGetValue(title, out item))
				return item.Value;
			return null;
		}

		public IArray<IIxsalinRawObject> GetArray(string title)
		{
			IIxsalinRawObjectArray item;
			if (arrays.TryGetValue(title, out item))
				return item.Value;
			return null;
		}

		/// <summary>
		/// These expose the live dictionary value collections, so later Add calls show up in them,
		/// and their enumeration order is not sorted by title.
		/// </summary>
		public IEnumerable<IIxsalinRawObjectValue> Values { get { return values.Values; } }
		public IEnumerable<IIxsalinRawObjectSub> SubItems { get { return subItems.Values; } }
		public IEnumerable<IIxsalinRawObjectArray> Arrays { get { return arrays.Values; } }
	}

	public class IxsalinRawObjectValue : IIxsalinRawObjectValue
	{
		public IxsalinRawObjectValue(string title, string value)
		{
			Title = title;
			Value = value;
		}

		public string Title { get; private set; }
		public string Value { get; private set; }
	}

	public class IxsalinRawObjectSub : IIxsalinRawObjectSub
	{
		public IxsalinRawObjectSub(string title, IxsalinRawObject value)
		{
			Title = title;
			Value = value;
		}

		public string Title { get; private set; }
		public IxsalinRawObject Value { get; private set; }
	}

	public class IxsalinRawObjectArray : IIxsalinRawObjectArray
	{
		public IxsalinRawObjectArray(string title, PublicArray<IIxsalinRawObject, IxsalinRawObject> value)
		{
			Title = title;
			Value = value;
		}
		public string Title { get; private set; }
		public PublicArray<IIxsalinRawObject, IxsalinRawObject> Value { get; private set; }
	}
}
