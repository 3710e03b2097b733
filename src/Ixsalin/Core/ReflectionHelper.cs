/*
 * Caches each type's public properties in a static dictionary so Type.GetProperties runs once per
 * type. Later calls return the same array instance, so a change to it is seen by every caller.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixsalin.Core
{
	public class ReflectionHelper
	{
		private static Dictionary<Type, PropertyInfo[]> types;

		static ReflectionHelper()
		{
			types = new Dictionary<Type, PropertyInfo[]>();
		}

		public static PropertyInfo[] GetProperties<T>()
		{
			return GetProperties(typeof(T));
		}

		public static PropertyInfo[] GetProperties(Type type)
		{
			PropertyInfo[] infos;
			if (types.TryGetValue(type, out infos))
			{
				return infos;
			}
			infos = type.GetProperties();
			types.Add(type, infos);
			return infos;
		}
	}
}
