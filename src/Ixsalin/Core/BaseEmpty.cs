/*
 * Fills a new object's public properties with placeholder values by reflection. Smart-handler
 * properties get the result of SmartHandler.Empty or EmptySetable, closed over the property type's
 * first generic argument. Properties of the ISmartAction, ISmartToggle and ISmartRangeInt known
 * types get SmartAction.Empty, a new SmartToggle or SmartRangeInt.Empty. Closed generic methods
 * are cached by type, so a repeated property type skips MakeGenericMethod.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixsalin.Core
{
	public class BaseEmpty
	{
		/// <summary>
		/// These caches belong to each instance, so every new object starts with empty dictionaries
		/// and builds its own closed methods.
		/// </summary>
		private Dictionary<Type, MethodInfo> emptySmartHandlerMethods = new Dictionary<Type, MethodInfo>();
		private Dictionary<Type, MethodInfo> emptySetableSmartHandlerMethods = new Dictionary<Type, MethodInfo>();
		private static MethodInfo EmptySmartHandlerMethod;
		private static MethodInfo EmptySetableSmartHandlerMethod;

		static BaseEmpty()
		{
			EmptySmartHandlerMethod = typeof(SmartHandler).GetMethod("Empty");
			EmptySetableSmartHandlerMethod = typeof(SmartHandler).GetMethod("EmptySetable");
		}

		protected BaseEmpty()
		{
			// GetType() returns the runtime type, so a derived class's properties are filled too;
			// this runs before the derived constructor's body, which can still replace them.
			foreach (var field in GetType().GetProperties())
			{
				var propertyType = field.PropertyType;

				// The setable check runs first, so a property type that matches both interfaces
				// gets the setable placeholder.
				if (Tools.TypeImplementsInterface<ISetableSmartHandler>(field.PropertyType))
				{
					object setHandler = GetEmptySetableSmartHandlerMethod(Tools.GetGenericArgument(field.PropertyType, 0)).Invoke(this, null);
					field.SetValue(this, setHandler, null);
					continue;
				}

				if (Tools.TypeImplementsInterface<ISmartHandler>(field.PropertyType))
				{
					object handler = GetEmptySmartHandlerMethod(Tools.GetGenericArgument(field.PropertyType, 0)).Invoke(this, null);
					field.SetValue(this, handler, null);
					continue;
				}

				// Properties of any other known type are left at their default value.
				switch(KnownTypes.GetKnownType(propertyType))
				{
					case KnownType.ISmartAction:
						field.SetValue(this, SmartAction.Empty, null);
						break;
					case KnownType.ISmartToggle:
						field.SetValue(this, new SmartToggle("Not Availble"), null);
						break;
					case KnownType.ISmartRangeInt:
						field.SetValue(this, SmartRangeInt.Empty, null);
						break;
				}
			}
		}

		private MethodInfo GetEmptySmartHandlerMethod(Type type)
		{
			MethodInfo info;
			if (emptySmartHandlerMethods.TryGetValue(type, out info))
				return info;

			var generic = EmptySmartHandlerMethod.MakeGenericMethod(type);
			emptySmartHandlerMethods.Add(type, generic);
			return generic;
		}

		private MethodInfo GetEmptySetableSmartHandlerMethod(Type type)
		{
			MethodInfo info;
			if (emptySetableSmartHandlerMethods.TryGetValue(type, out info))
				return info;

			var generic = EmptySetableSmartHandlerMethod.MakeGenericMethod(type);
			emptySetableSmartHandlerMethods.Add(type, generic);
			return generic;
		}
	}
}
