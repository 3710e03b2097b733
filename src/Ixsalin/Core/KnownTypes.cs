using System;
using System.Collections.Generic;

namespace Ixsalin.Core
{
    /// <summary>
    /// Sorts a type into the KnownType kinds that the savers, the byte helpers and the editors
    /// handle. The smart types are recognised through the interfaces they implement.
    /// </summary>
    public static class KnownTypes
    {
        public static readonly Type TypeString = typeof(string);
        public static readonly Type TypeBool = typeof(bool);
        public static readonly Type TypeNullBool = typeof(bool?);
        public static readonly Type TypeInt = typeof(int);
        public static readonly Type TypeNullInt = typeof(int?);
        public static readonly Type TypeDouble = typeof(double);
        public static readonly Type TypeNullDouble = typeof(double?);
        public static readonly Type TypeDateTime = typeof(DateTime);
        public static readonly Type TypeNullDateTime = typeof(DateTime?);
        public static readonly Type TypeDate = typeof(Date);
        public static readonly Type TypeNullDate = typeof(Date?);

        private static readonly Dictionary<Type, KnownType> plainTypes = new Dictionary<Type, KnownType>
        {
            { typeof(string), KnownType.String },
            { typeof(bool), KnownType.Bool },
            { typeof(bool?), KnownType.NullBool },
            { typeof(ushort), KnownType.UShort },
            { typeof(ushort?), KnownType.NullUShort },
            { typeof(int), KnownType.Int },
            { typeof(int?), KnownType.NullInt },
            { typeof(IntPtr), KnownType.IntPtr },
            { typeof(float), KnownType.Float },
            { typeof(double), KnownType.Double },
            { typeof(double?), KnownType.NullDouble },
            { typeof(DateTime), KnownType.DateTime },
            { typeof(DateTime?), KnownType.NullDateTime },
            { typeof(TimeSpan), KnownType.TimeSpan },
            { typeof(Date), KnownType.Date },
            { typeof(Date?), KnownType.NullDate },
            { typeof(Type), KnownType.Type },
            { typeof(ISmartHandler<string>), KnownType.ISmartHandlerString },
            { typeof(ISmartHandler<bool>), KnownType.ISmartHandlerBool },
            { typeof(ISmartHandler<ushort>), KnownType.ISmartHandlerUShort },
            { typeof(ISmartHandler<int>), KnownType.ISmartHandlerInt },
            { typeof(ISmartHandler<double>), KnownType.ISmartHandlerDouble },
            { typeof(ISmartHandler<TimeSpan>), KnownType.ISmartHandlerTimeSpan },
        };

        public static KnownType GetKnownType<T>()
        {
            return GetKnownType(typeof(T));
        }

        public static KnownType GetKnownType(this Type type)
        {
            KnownType known;
            if (plainTypes.TryGetValue(type, out known))
            {
                return known;
            }
            if (type.IsEnum)
            {
                return KnownType.Enum;
            }
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null && underlying.IsEnum)
            {
                return KnownType.NullEnum;
            }
            if (typeof(IRangeValueControl).IsAssignableFrom(type))
            {
                return KnownType.IRangeValueControl;
            }
            if (typeof(ISmartRangeInt).IsAssignableFrom(type))
            {
                return KnownType.ISmartRangeInt;
            }
            if (typeof(ISmartToggle).IsAssignableFrom(type))
            {
                return KnownType.ISmartToggle;
            }
            if (typeof(ISmartAction).IsAssignableFrom(type))
            {
                return KnownType.ISmartAction;
            }
            foreach (var pair in plainTypes)
            {
                if (pair.Key.IsInterface && pair.Key.IsAssignableFrom(type))
                {
                    return pair.Value;
                }
            }
            if (type.IsArray || typeof(IArray).IsAssignableFrom(type))
            {
                return KnownType.Array;
            }
            if (type.IsValueType)
            {
                return type.IsPrimitive ? KnownType.Unknown : KnownType.Struct;
            }
            if (type.IsClass || type.IsInterface)
            {
                return KnownType.SubClass;
            }
            return KnownType.Unknown;
        }

        /// <summary>
        /// True for the plain value types that are read and written as a single value.
        /// </summary>
        public static bool IsKnownStruct(Type type)
        {
            switch (GetKnownType(type))
            {
                case KnownType.Bool:
                case KnownType.NullBool:
                case KnownType.UShort:
                case KnownType.NullUShort:
                case KnownType.Int:
                case KnownType.NullInt:
                case KnownType.IntPtr:
                case KnownType.Float:
                case KnownType.Double:
                case KnownType.NullDouble:
                case KnownType.DateTime:
                case KnownType.NullDateTime:
                case KnownType.TimeSpan:
                case KnownType.Date:
                case KnownType.NullDate:
                case KnownType.Enum:
                case KnownType.NullEnum:
                    return true;
            }
            return false;
        }
    }
}
