/*
 * Builds typed objects from raw objects by reflection, and builds empty template raw objects for a
 * type. A constructor is made once per type and cached in a static map. It holds one setter for
 * each writable property whose known type it handles, and it ignores all other properties.
 * CreateObject looks up or builds the constructor and creates the instance with its parameterless
 * constructor. Each setter then reads its property's title from the raw object, and sub-object and
 * array setters recurse through nested constructors. CreateSkellington walks the same setters to
 * lay out the expected titles.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace Ixsalin.Core
{
	public class IxsalinObjectConstructor
	{
		/// <summary>
		/// Shared by all callers for the life of the process; an entry is removed only when
		/// building its constructor fails.
		/// </summary>
		private static Dictionary<Type, IxsalinObjectConstructor> constructors = new Dictionary<Type,IxsalinObjectConstructor>();

		/// <summary>
		/// Each setter fills its property on a new object and also describes that property in a
		/// template.
		/// </summary>
		private interface IPropertySetter { void SetValue(object result, IIxsalinRawObject rawObject);
			void AddToSkellington(IxsalinRawObject skellington);
		}

		private class PropertySetterBase
		{
			protected PropertyInfo property;

			public PropertySetterBase(PropertyInfo property)
			{
				this.property = property;
			}

			/// <summary>
			/// In a template a plain value appears as an empty string under the property name; the
			/// sub-object and array setters override this.
			/// </summary>
			public virtual void AddToSkellington(IxsalinRawObject skellington)
			{
				skellington.AddValue(property.Name, string.Empty);
			}
		}

		private class StringPropertySetter : PropertySetterBase, IPropertySetter
		{
			public StringPropertySetter(PropertyInfo property)
				:
				base(property)
			{
			}
			public void SetValue(object result, IIxsalinRawObject rawObject)
			{
				// A missing title gives an empty string, never null.
				property.SetValue(result, rawObject.GetString(property.Name), null);
			}
		}

		private class BoolPropertySetter : PropertySetterBase, IPropertySetter
		{
			private bool isNullable;
			public BoolPropertySetter(PropertyInfo property, bool isNullable)
				:
				base(property)
			{
				this.isNullable = isNullable;
			}

			public void SetValue(object result, IIxsalinRawObject rawObject)
			{
				bool v;
				// Missing or unparsable text gives false, or null for a nullable property; "True"
				// sets true, while "yes" does not parse.
				if (rawObject.TryGetBool(property.Name, out v))
					property.SetValue(result, v, null);
				else
				{
					if(isNullable)
						property.SetValue(result, null, null);
					else
						property.SetValue(result, false, null);
				}
			}
		}

		private class EnumPropertySetter : PropertySetterBase, IPropertySetter
		{
			private bool isNullable;
			public EnumPropertySetter(PropertyInfo property, bool isNullable)
				:
				base(property)
			{
				this.isNullable = isNullable;
			}

			public void SetValue(object result, IIxsalinRawObject rawObject)
			{
				string value = rawObject.GetString(property.Name);
				// Parsing is case-insensitive; a missing key falls back to null for nullable
				// properties and to the zero value otherwise.
				Type enumType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
				object parsed = null;
				// A name that matches no member makes Enum.Parse throw, and that stops the whole
				// object from being built.
				if (!string.IsNullOrEmpty(value))
					parsed = Enum.Parse(enumType, value, true);

				if (parsed != null)
					property.SetValue(result, parsed, null);
				else if(isNullable)
					property.SetValue(result, null, null);
				else
					property.SetValue(result, Enum.ToObject(enumType, 0), null);
			}
		}

		private class IntPropertySetter : PropertySetterBase, IPropertySetter
		{
			private bool isNullable;
			public IntPropertySetter(PropertyInfo property, bool isNullable)
				:
				base(property)
			{
				this.isNullable = isNullable;
			}
			
			public void SetValue(object result, IIxsalinRawObject rawObject)
			{
				int value;
				// Example: "42" sets 42, while "4.2", text that overflows int, or a missing title
				// sets 0, or null when the property is nullable.
				if(rawObject.TryGetInt(property.Name, out value))
					property.SetValue(result, value, null);
				else
				{
					if (isNullable)
						property.SetValue(result, null, null);
					else
						property.SetValue(result, 0, null);
				}
			}
		}

		private class DoublePropertySetter : PropertySetterBase, IPropertySetter
		{
			private bool isNullable;
			public DoublePropertySetter(PropertyInfo property, bool isNullable)
				:
				base(property)
			{
				this.isNullable = isNullable;
			}
			
			public void SetValue(object result, IIxsalinRawObject rawObject)
			{
				double value;

				// Missing text, or text that double.TryParse rejects under the current culture,
				// sets 0.0, or null when the property is nullable.
				if (rawObject.TryGetDouble(property.Name, out value))
					property.SetValue(result, value, null);
				else
				{
					if (isNullable)
						property.SetValue(result, null, null);
					else
						property.SetValue(result, 0.0, null);
				}
			}
		}

		private class DateTimePropertySetter : PropertySetterBase, IPropertySetter
		{
			private bool isNullable;
			public DateTimePropertySetter(PropertyInfo property, bool isNullable)
				:
				base(property)
			{
				this.isNullable = isNullable;
			}
			
			public void SetValue(object result, IIxsalinRawObject rawObject)
			{
				DateTime value;
				// The fallback is DateTime.MinValue, or null when the property is nullable; which
				// text formats are accepted is decided by Tools.TryParseDateTime.
				if(rawObject.TryGetDateTime(property.Name, out value))
					property.SetValue(result, value, null);
				else
				{
					if (isNullable)
						property.SetValue(result, null, null);
					else
						property.SetValue(result, DateTime.MinValue, null);
				}
			}
		}

		private class DatePropertySetter : PropertySetterBase, IPropertySetter
		{
			private bool isNullable;
			public DatePropertySetter(PropertyInfo property, bool isNullable)
				:
				base(property)
			{
				this.isNullable = isNullable;
			}
			
			public void SetValue(object result, IIxsalinRawObject rawObject)
			{
				Date value;
				// The fallback is Date.Zero, or null when the property is nullable.
				if(rawObject.TryGetDate(property.Name, out value))
					property.SetValue(result, value, null);
				else
				{
					if (isNullable)
						property.SetValue(result, null, null);
					else
						property.SetValue(result, Date.Zero, null);
				}
			}
		}

		private class SubClassPropertySetter : PropertySetterBase, IPropertySetter
		{
			private IxsalinObjectConstructor constructor;
			public SubClassPropertySetter(PropertyInfo property)
				:
				base(property)
			{
				// Obtaining the nested constructor here recurses through the cache; a type that
				// contains itself is already cached at this point and gets that same instance.
				constructor = IxsalinObjectConstructor.ObtainConstructor(property.PropertyType);
			}

			public override void AddToSkellington(IxsalinRawObject skellington)
			{
				// The template nests the sub-type's own template under the property name.
				var subSkellington = skellington.AddSub(property.Name);
				constructor.AddToSkellington(subSkellington);
			}
			public void SetValue(object result, IIxsalinRawObject rawObject)
			{
				var value = rawObject.GetSub(property.Name);
				// A missing sub-object sets the property to null; otherwise the nested constructor
				// builds a fresh instance from it.
				if (value == null)
				{
					property.SetValue(result, null, null);
					return;
				}

				var subResult = constructor.CreateObjectFromRaw(value);
				property.SetValue(result, subResult, null);
			}
		}

		private class ArrayPropertySetter : PropertySetterBase, IPropertySetter
		{
			private MethodInfo addMethod;
			private IxsalinObjectConstructor itemConstructor;
			private object[] arguments;

			/// <summary>
			/// isPublicArray picks which generic argument is the item type: the second for a public
			/// array, the first for a simple one.
			/// </summary>
			public ArrayPropertySetter(PropertyInfo property, bool isPublicArray)
				:
				base(property)
			{
				var genericArgs = property.PropertyType.GetGenericArguments();

				if (isPublicArray)
				{
					if (genericArgs.Length < 2)
						throw new Exception("ArrayPropertySetter - Doesn't have correct arguments! PublicArray");

					itemConstructor = IxsalinObjectConstructor.ObtainConstructor(genericArgs[1]);
				}
				else
				{
					if (genericArgs.Length < 1)
						throw new Exception("ArrayPropertySetter - Doesn't have correct arguments! SimpleArray");

					itemConstructor = IxsalinObjectConstructor.ObtainConstructor(genericArgs[0]);
				}

				// The Add method must be public, take exactly one parameter and match the item
				// type exactly, so a base-type or interface parameter does not qualify; if none
				// matches, building the constructor throws.
				addMethod = property.PropertyType.GetMethods().Where(m => m.Name == "Add").Where(m => m.GetParameters().Count() == 1).Where(m => (m.GetParameters()[0]).ParameterType == itemConstructor.Type).FirstOrDefault();
				if (addMethod == null)
					throw new Exception("ArrayPropertySetter - Cannot find add method!");

				// One argument buffer is reused for every Add call, so each item is passed without
				// allocating a new array.
				arguments = new object[1];
			}

			public void SetValue(object result, IIxsalinRawObject rawObject)
			{
				// An existing collection, such as one created by the owning object's constructor,
				// is kept and appended to; only a null one is replaced with a new instance, which
				// needs a parameterless constructor.
				var propertyArray = property.GetValue(result, null);
				if (propertyArray == null)
				{
					propertyArray = Activator.CreateInstance(property.PropertyType);
					property.SetValue(result, propertyArray, null);
				}

				// With no array under this title the collection is left as it is, so a newly
				// created one stays empty.
				var array = rawObject.GetArray(property.Name);
				if (array == null)
					return;

				foreach (var item in array)
				{
					arguments[0] = itemConstructor.CreateObjectFromRaw(item);
					addMethod.Invoke(propertyArray, arguments);
				}
			}

			public override void AddToSkellington(IxsalinRawObject skellington)
			{
				var skellingtonArray = skellington.AddArray(property.Name);

				// The template array holds a single item template that shows the item layout.
				var item = new IxsalinRawObject();
				skellingtonArray.Add(item, true);
				itemConstructor.AddToSkellington(item);
			}
		}

		/// <summary>
		/// Built once in the constructor, then run in the same order for both object building and
		/// templates.
		/// </summary>
		private SimpleArray<IPropertySetter> propertySetters;
		public Type Type { get { return type; } }
		private Type type;

		static IxsalinObjectConstructor()
		{
		}

		/// <summary>
		/// Only writable properties get a setter, and only when their known type appears in the
		/// switch; all others keep whatever value the new instance's own constructor gave them.
		/// </summary>
		private IxsalinObjectConstructor(Type type)
		{
			this.type = type;
			// Cached before the setters are built so a type that refers to itself finds this instance.
			constructors[type] = this;

			propertySetters = new SimpleArray<IPropertySetter>();

			foreach (var item in ReflectionHelper.GetProperties(type))
			{
				if (!item.CanWrite)
					continue;

				// Each Null case builds the same setter with isNullable true, which changes only
				// the value used when the title is missing or fails to parse.
				KnownType knownType = KnownTypes.GetKnownType(item.PropertyType);
				switch (knownType)
				{
					case KnownType.String:
						propertySetters.Add(new StringPropertySetter(item), true);
						break;

					case KnownType.Bool:
						propertySetters.Add(new BoolPropertySetter(item, false), true);
						break;
					case KnownType.NullBool:
						propertySetters.Add(new BoolPropertySetter(item, true), true);
						break;

					case KnownType.Enum:
						propertySetters.Add(new EnumPropertySetter(item, false), true);
						break;
					case KnownType.NullEnum:
						propertySetters.Add(new EnumPropertySetter(item, true), true);
						break;

					case KnownType.Int:
						propertySetters.Add(new IntPropertySetter(item, false), true);
						break;

					case KnownType.NullInt:
						propertySetters.Add(new IntPropertySetter(item, true), true);
						break;

					case KnownType.Double:
						propertySetters.Add(new DoublePropertySetter(item, false), true);
						break;

					case KnownType.NullDouble:
						propertySetters.Add(new DoublePropertySetter(item, true), true);
						break;

					case KnownType.DateTime:
						propertySetters.Add(new DateTimePropertySetter(item, false), true);
						break;

					case KnownType.NullDateTime:
						propertySetters.Add(new DateTimePropertySetter(item, true), true);
						break;

					case KnownType.Date:
						propertySetters.Add(new DatePropertySetter(item, false), true);
						break;

					case KnownType.NullDate:
						propertySetters.Add(new DatePropertySetter(item, true), true);
						break;

					case KnownType.SubClass:
						propertySetters.Add(new SubClassPropertySetter(item), true);
						break;

					case KnownType.Array:
						propertySetters.Add(new ArrayPropertySetter(item, false), true);
						break;

					case KnownType.PublicArray:
						propertySetters.Add(new ArrayPropertySetter(item, true), true);
						break;
				}
			}
		}

		/// <summary>
		/// Example: a raw object that lacks every title yields a new T whose handled properties
		/// hold their fallbacks, such as empty strings, false, 0, MinValue, null subs and empty
		/// collections.
		/// </summary>
		public static T CreateObject<T>(IIxsalinRawObject rawObject)
		{
			var constructor = ObtainConstructor(typeof(T));
			return constructor.CreateObjectFromRaw<T>(rawObject);
		}

		private T CreateObjectFromRaw<T>(IIxsalinRawObject rawObject)
		{
			return (T)CreateObjectFromRaw(rawObject);
		}

		public object CreateObjectFromRaw(IIxsalinRawObject rawObject)
		{
			// Activator.CreateInstance needs a parameterless constructor; without one it throws
			// before any setter runs.
			object result = Activator.CreateInstance(type);
			
			foreach (var setter in propertySetters)
			{
				setter.SetValue(result, rawObject);
			}  
			return result;
		}

		/// <summary>
		/// Lazily creates and caches the constructor; the type is added as its constructor starts
		/// and removed again if building it fails.
		/// </summary>
		private static IxsalinObjectConstructor ObtainConstructor(Type type)
		{
			IxsalinObjectConstructor constructor;
			if (constructors.TryGetValue(type, out constructor))
				return constructor;

			try
			{
				constructor = new IxsalinObjectConstructor(type);
			}
			catch
			{
				// Removing the entry keeps a half-built constructor, which registered itself
				// before its setters existed, from being returned later; a failing nested type
				// propagates here, so the enclosing type is removed as well.
				constructors.Remove(type);
				throw;
			}
			return constructor;
		}

		/// <summary>
		/// The template lists every handled property title with empty values, nested subs and
		/// one-item arrays, ready to be filled in.
		/// </summary>
		public static IxsalinRawObject CreateSkellington<T>()
		{
			var constructor = ObtainConstructor(typeof(T));
			var skellington = new IxsalinRawObject();
			constructor.AddToSkellington(skellington);
			return skellington;
		}

		public void AddToSkellington(IxsalinRawObject skellington)
		{
			foreach (var setter in propertySetters)
			{
				setter.AddToSkellington(skellington);
			}
		}
	}
}
