/*
 * Serialises values to byte lists and reads them back. Writers append to a SimpleArray<byte>.
 * Readers take an IArray<byte> and a ref index that they advance past the bytes consumed, so
 * values must be read in the same order and types they were written. Integers are little-endian,
 * bools take one byte, and strings and arrays are an int count followed by their items. The
 * generic Add and Read pick a format from KnownTypes, falling back to IBytesSetable or
 * IIxsalinSerialiser. Arrays use per-element-type helpers that are created on demand and cached in
 * a static dictionary. A separate group reads and writes fixed-width integers in plain byte[]
 * buffers, low byte first or high byte first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Ixsalin.Core
{
    public static class BytesHelper
    {
        private class ListInfo
        {
            Type itemType;

            public ListInfo(Type itemType)
            {
                this.itemType = itemType;
            }

            public void Add(System.Collections.IEnumerable enumerable, SimpleArray<byte> bytes)
            {
            }
        }

        /// <summary>
        /// Add writes one array format: an int count, then each element. Read reads that format
        /// back and advances index past everything it consumed.
        /// </summary>
        private interface IItemHelper
        {
            void Add(IArray list, SimpleArray<byte> bytes);

            IArray Read(IArray<byte> data, ref int index);
        }

        /// <summary>
        /// A list that is not IArray&lt;bool&gt; writes nothing, not even a count. The other
        /// primitive helpers do the same for their own types.
        /// </summary>
        private class ItemHelperBool : IItemHelper
        {
            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                IArray<bool> array = list as IArray<bool>;
                if (array == null)
                {
                    return;
                }

                BytesHelper.AddInt(array.Count, bytes);
                foreach (bool item in array)
                {
                    BytesHelper.AddBool(item, bytes);
                }
            }

            /// <summary>
            /// Reads the count first, then that many one-byte bools; a count of 0 gives an empty
            /// list.
            /// </summary>
            public IArray Read(IArray<byte> data, ref int index)
            {
                SimpleArray<bool> toReturn = new SimpleArray<bool>();
                int count = BytesHelper.ReadInt(data, ref index);
                for (int i = 0; i < count; i++)
                {
                    toReturn.Add(BytesHelper.ReadBool(data, ref index));
                }

                return toReturn;
            }
        }

        private class ItemHelperUShort : IItemHelper
        {
            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                IArray<ushort> array = list as IArray<ushort>;
                if (array == null)
                {
                    return;
                }

                BytesHelper.AddInt(array.Count, bytes);
                foreach (ushort item in array)
                {
                    BytesHelper.AddUShort(item, bytes);
                }
            }

            public IArray Read(IArray<byte> data, ref int index)
            {
                SimpleArray<ushort> toReturn = new SimpleArray<ushort>();
                int count = BytesHelper.ReadInt(data, ref index);
                for (int i = 0; i < count; i++)
                {
                    toReturn.Add(BytesHelper.ReadUShort(data, ref index));
                }

                return toReturn;
            }
        }

        /// <summary>
        /// Same layout, with each element as a 4-byte little-endian int.
        /// </summary>
        private class ItemHelperInt : IItemHelper
        {
            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                IArray<int> array = list as IArray<int>;
                if (array == null)
                {
                    return;
                }

                BytesHelper.AddInt(array.Count, bytes);
                foreach (int item in array)
                {
                    BytesHelper.AddInt(item, bytes);
                }
            }

            public IArray Read(IArray<byte> data, ref int index)
            {
                SimpleArray<int> toReturn = new SimpleArray<int>();
                int count = BytesHelper.ReadInt(data, ref index);
                for (int i = 0; i < count; i++)
                {
                    toReturn.Add(BytesHelper.ReadInt(data, ref index));
                }

                return toReturn;
            }
        }

        /// <summary>
        /// Elements use the BitConverter layout, 4 bytes each.
        /// </summary>
        private class ItemHelperFloat : IItemHelper
        {
            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                IArray<float> array = list as IArray<float>;
                if (array == null)
                {
                    return;
                }

                BytesHelper.AddInt(array.Count, bytes);
                foreach (float item in array)
                {
                    BytesHelper.AddFloat(item, bytes);
                }
            }

            public IArray Read(IArray<byte> data, ref int index)
            {
                SimpleArray<float> toReturn = new SimpleArray<float>();
                int count = BytesHelper.ReadInt(data, ref index);
                for (int i = 0; i < count; i++)
                {
                    toReturn.Add(BytesHelper.ReadFloat(data, ref index));
                }

                return toReturn;
            }
        }

        /// <summary>
        /// Elements use the BitConverter layout, 8 bytes each.
        /// </summary>
        private class ItemHelperDouble : IItemHelper
        {
            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                IArray<double> array = list as IArray<double>;
                if (array == null)
                {
                    return;
                }

                BytesHelper.AddInt(array.Count, bytes);
                foreach (double item in array)
                {
                    BytesHelper.AddDouble(item, bytes);
                }
            }

            public IArray Read(IArray<byte> data, ref int index)
            {
                SimpleArray<double> toReturn = new SimpleArray<double>();
                int count = BytesHelper.ReadInt(data, ref index);
                for (int i = 0; i < count; i++)
                {
                    toReturn.Add(BytesHelper.ReadDouble(data, ref index));
                }

                return toReturn;
            }
        }

        /// <summary>
        /// Each element uses the AddString layout, so a null element reads back as an empty string.
        /// </summary>
        private class ItemHelperString : IItemHelper
        {
            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                IArray<string> array = list as IArray<string>;
                if (array == null)
                {
                    return;
                }

                BytesHelper.AddInt(array.Count, bytes);
                foreach (string item in array)
                {
                    BytesHelper.AddString(item, bytes);
                }
            }

            public IArray Read(IArray<byte> data, ref int index)
            {
                int count = BytesHelper.ReadInt(data, ref index);
                SimpleArray<string> toReturn = new SimpleArray<string>();
                for (int i = 0; i < count; i++)
                {
                    toReturn.Add(BytesHelper.ReadString(data, ref index));
                }

                return toReturn;
            }
        }

        /// <summary>
        /// Serialises lists of objects through reflection. The list type, its Add method, the
        /// parameterless constructor and the public properties are resolved once in the constructor
        /// and reused on every call.
        /// </summary>
        private class ItemHelperSubClass : IItemHelper
        {
            Type type;
            Type listType;
            MethodInfo addMethod;
            ConstructorInfo constructorInfo;
            SimpleArray<PropertyInfo> properties;

            public ItemHelperSubClass(Type type)
            {
                this.type = type;
                // For example, a type Foo gives SimpleArray<Foo>, so Read can build a list of the
                // exact element type.
                listType = typeof(SimpleArray<>).MakeGenericType(type);
                addMethod = listType.GetMethod("Add", new[] { type });
                constructorInfo = type.GetConstructor(Type.EmptyTypes);

                properties = new SimpleArray<PropertyInfo>();
                foreach (PropertyInfo info in type.GetProperties())
                {
                    properties.Add(info);
                }
            }

            /// <summary>
            /// For each item, properties are written in the order of the cached list, with no name
            /// or marker. Only Bool, UShort, Int, Enum, Double and String properties are written,
            /// and Read skips the same kinds. Reader and writer must therefore see the same
            /// property list.
            /// </summary>
            public void Add(IArray list, SimpleArray<byte> bytes)
            {
                BytesHelper.AddInt(list.Count, bytes);
                foreach (object item in list)
                {
                    foreach (PropertyInfo info in properties)
                    {
                        Type propType = info.PropertyType;
                        KnownType knownType = KnownTypes.GetKnownType(propType);

                        switch (knownType)
                        {
                            case KnownType.Bool:
                                {
                                    BytesHelper.AddBool((bool)(info.GetValue(item, null)), bytes);
                                }
                                break;
                            case KnownType.UShort:
                                {
                                    BytesHelper.AddUShort((ushort)info.GetValue(item, null), bytes);
                                }
                                break;
                            case KnownType.Int:
                            case KnownType.Enum:
                                {
                                    // Enum values are unboxed as int, which works only for enums
                                    // whose underlying type is int.
                                    BytesHelper.AddInt((int)info.GetValue(item, null), bytes);
                                }
                                break;
                            case KnownType.Double:
                                {
                                    BytesHelper.AddDouble((double)(info.GetValue(item, null)), bytes);
                                }
                                break;
                            case KnownType.String:
                                {
                                    BytesHelper.AddString((string)info.GetValue(item, null), bytes);
                                }
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// Reads the count, then reads back for each item the same property kinds Add wrote, in
            /// the same order.
            /// </summary>
            public IArray Read(IArray<byte> data, ref int index)
            {
                object toReturn = Activator.CreateInstance(listType);
                int count = BytesHelper.ReadInt(data, ref index);
                for (int i = 0; i < count; i++)
                {
                    // Each item comes from the parameterless constructor and is then filled
                    // property by property.
                    var item = constructorInfo.Invoke(null);
                    foreach (PropertyInfo info in properties)
                    {
                        Type propType = info.PropertyType;
                        KnownType knownType = KnownTypes.GetKnownType(propType);

                        switch (knownType)
                        {
                            case KnownType.Bool:
                                {
                                    info.SetValue(item, BytesHelper.ReadBool(data, ref index), null);
                                }
                                break;
                            case KnownType.UShort:
                                {
                                    info.SetValue(item, BytesHelper.ReadUShort(data, ref index), null);
                                }
                                break;
                            case KnownType.Int:
                            case KnownType.Enum:
                                {
                                    info.SetValue(item, BytesHelper.ReadInt(data, ref index), null);
                                }
                                break;
                            case KnownType.Double:
                                {
                                    info.SetValue(item, BytesHelper.ReadDouble(data, ref index), null);
                                }
                                break;
                            case KnownType.String:
                                {
                                    info.SetValue(item, BytesHelper.ReadString(data, ref index), null);
                                }
                                break;
                        }
                    }

                    // Add is invoked through reflection because the element type is known only at
                    // run time.
                    addMethod.Invoke(toReturn, new[] { item });
                }

                return toReturn as IArray;
            }
        }

        /// <summary>
        /// Cache of array helpers keyed by element type; ObtainItemHelper creates it on first use.
        /// </summary>
        static Dictionary<Type, IItemHelper> itemHelpers;


        /// <summary>
        /// Picks the encoding from KnownTypes for T, not for the runtime type of value. A type with
        /// no known kind and no IIxsalinSerialiser writes nothing.
        /// </summary>
        public static void Add<T>(T value, SimpleArray<byte> bytes)
        {
            KnownType knownType = KnownTypes.GetKnownType<T>();

            switch (knownType)
            {
                case KnownType.Bool:
                    {
                        AddBool((bool)(object)value, bytes);
                    }
                    break;
                case KnownType.UShort:
                    {
                        AddUShort((ushort)(object)value, bytes);
                    }
                    break;
                case KnownType.Int:
                    {
                        AddInt((int)(object)value, bytes);
                    }
                    break;
                case KnownType.IntPtr:
                    {
                        // The pointer is narrowed to its low 32 bits to fit the 4-byte int format;
                        // Read rebuilds it from that int.
                        AddInt(unchecked((int)((IntPtr)(object)value).ToInt64()), bytes);
                    }
                    break;
                case KnownType.Float:
                    {
                        AddFloat((float)(object)value, bytes);
                    }
                    break;
                case KnownType.Double:
                    {
                        AddDouble((double)(object)value, bytes);
                    }
                    break;
                case KnownType.TimeSpan:
                    {
                        AddTimeSpan((TimeSpan)(object)value, bytes);
                    }
                    break;
                case KnownType.String:
                    {
                        AddString((string)(object)value, bytes);
                    }
                    break;
                case KnownType.Enum:
                    {
                        // The boxed enum is unboxed as int, so only int-backed enums pass this
                        // cast; Read mirrors it.
                        AddInt((int)(object)value, bytes);
                    }
                    break;
                case KnownType.Array:
                    {
                        AddArray((IArray)(object)value, bytes);
                    }
                    break;
                default:
                    {
                        if (Tools.TypeImplementsInterface<IIxsalinSerialiser>(typeof(T)))
                        {
                            IIxsalinSerialiser serialiser = (IIxsalinSerialiser)(object)value;
                            // A null instance writes no bytes at all.
                            if (serialiser != null)
                            {
                                serialiser.AddTo(bytes);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// true is written as 1 and false as 0; ReadBool treats any non-zero byte as true.
        /// </summary>
        public static void AddBool(bool value, SimpleArray<byte> bytes)
        {
            bytes.Add(value ? (byte)1 : (byte)0);
        }

        /// <summary>
        /// Low byte first: 0x1234 is written as 34 12.
        /// </summary>
        public static void AddUShort(ushort value, SimpleArray<byte> bytes)
        {
            bytes.Add((byte)(value & 0x000000ff));
            bytes.Add((byte)((value >> 8) & 0x000000ff));
        }

        /// <summary>
        /// Little-endian, four bytes. For example, 258 gives 02 01 00 00 and -1 gives FF FF FF FF,
        /// because the arithmetic shift keeps the sign bits and each byte is masked.
        /// </summary>
        public static void AddInt(int value, SimpleArray<byte> bytes)
        {
            bytes.Add((byte)(value & 0x000000ff));
            bytes.Add((byte)((value >> 8) & 0x000000ff));
            bytes.Add((byte)((value >> 16) & 0x000000ff));
            bytes.Add((byte)((value >> 24) & 0x000000ff));
        }

        /// <summary>
        /// Uses BitConverter, so the byte order follows the machine's endianness rather than
        /// AddInt's fixed order. ReadFloat reads it back the same way.
        /// </summary>
        public static void AddFloat(float value, SimpleArray<byte> bytes)
        {
            bytes.AddArray(BitConverter.GetBytes(value));
        }

        public static void AddDouble(double value, SimpleArray<byte> bytes)
        {
            bytes.AddArray(BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Stored as whole milliseconds in one int, so parts below a millisecond are dropped and
        /// only spans within about ±24.8 days fit. For example, 2.5 s is written as 2500.
        /// </summary>
        public static void AddTimeSpan(TimeSpan value, SimpleArray<byte> bytes)
        {
            AddInt(Equation.ClosestInt(value.TotalMilliseconds), bytes);
        }

        /// <summary>
        /// A null string is written as an empty one, so it reads back as "" rather than null.
        /// </summary>
        public static void AddString(string text, SimpleArray<byte> bytes)
        {
            if (text == null)
            {
                text = string.Empty;
            }

            AddInt(text.Length, bytes);
            foreach (char c in text)
            {
                // One byte per char, keeping only the low 8 bits: "Hi" becomes 02 00 00 00 48 69.
                bytes.Add((byte)(c));
            }
        }

        public static void AddArray(IArray array, SimpleArray<byte> bytes)
        {
            // The helper is found from the array's runtime type. If no helper exists for its
            // element type, nothing is written.
            IItemHelper helper = ObtainItemHelper(array.GetType());

            if (helper != null)
            {
                helper.Add(array, bytes);
            }
        }

        /// <summary>
        /// Writes nByte as an int count, followed by the first nByte entries of toAdd.
        /// </summary>
        public static void AddBytes(IArray<byte> toAdd, int nByte, SimpleArray<byte> bytes)
        {
            AddInt(nByte, bytes);
            for (int i = 0; i < nByte; i++)
            {
                bytes.Add(toAdd[i]);
            }
        }

        /// <summary>
        /// Must be called with the same T as the matching Add, since the switch mirrors
        /// Add&lt;T&gt; case by case.
        /// </summary>
        public static T Read<T>(IArray<byte> data, ref int index)
        {
            KnownType knownType = KnownTypes.GetKnownType<T>();
            switch (knownType)
            {
                case KnownType.Bool:
                    {
                        return (T)(object)ReadBool(data, ref index);
                    }
                case KnownType.UShort:
                    {
                        return (T)(object)ReadUShort(data, ref index);
                    }
                case KnownType.Int:
                    {
                        return (T)(object)ReadInt(data, ref index);
                    }
                case KnownType.IntPtr:
                    {
                        // Widens the stored 32-bit value back into a pointer.
                        return (T)(object)new IntPtr(ReadInt(data, ref index));
                    }
                case KnownType.Float:
                    {
                        return (T)(object)ReadFloat(data, ref index);
                    }
                case KnownType.Double:
                    {
                        return (T)(object)ReadDouble(data, ref index);
                    }
                case KnownType.TimeSpan:
                    {
                        return (T)(object)ReadTimeSpan(data, ref index);
                    }
                case KnownType.String:
                    {
                        return (T)(object)ReadString(data, ref index);
                    }
                case KnownType.Enum:
                    {
                        // The boxed int is unboxed as T, which the runtime allows for int-backed
                        // enums.
                        return (T)(object)ReadInt(data, ref index);
                    }
                case KnownType.Array:
                    {
                        // The helper is looked up from T's element type, and its list is returned
                        // as T directly.
                        IItemHelper helper = ObtainItemHelper(typeof(T));
                        return helper == null ? default(T) : (T)(object)helper.Read(data, ref index);
                    }
                default:
                    {
                        Type type = typeof(T);
                        // IBytesSetable is tried before IIxsalinSerialiser; both need a
                        // parameterless constructor.
                        if (Tools.TypeImplementsInterface<IBytesSetable>(type))
                        {
                            IBytesSetable toReturn = (IBytesSetable)Activator.CreateInstance(type);
                            toReturn.SetFromBytes(data, ref index);
                            return (T)((object)toReturn);
                        }
                        else if (Tools.TypeImplementsInterface<IIxsalinSerialiser>(type))
                        {
                            IIxsalinSerialiser toReturn = (IIxsalinSerialiser)Activator.CreateInstance(type);
                            toReturn.ReadFrom(data, ref index);
                            return (T)((object)toReturn);
                        }
                        else
                        {
                            // Types it cannot handle consume no bytes and yield default(T).
                            return default(T);
                        }
                    }
            }
        }

        public static bool ReadBool(IArray<byte> data, ref int index)
        {
            // Reads one byte and advances index by one.
            byte value = data[index++];
            bool toReturn = value == 0 ? false : true;
            return toReturn;
        }

        public static ushort ReadUShort(IArray<byte> data, ref int index)
        {
            // Low byte first: 34 12 gives 0x1234. index advances by two.
            ushort value = (ushort)((((ushort)(0)) | data[index++]) + (((ushort)data[index++]) << 8));
            return value;
        }

        public static int ReadInt(IArray<byte> data, ref int index)
        {
            // Each byte is promoted to int before shifting, so FF FF FF FF sums to 255 + 65280 +
            // 16711680 - 16777216 = -1. index advances by four.
            int value = (0 | data[index++]) + (data[index++] << 8) + (data[index++] << 16) + (data[index++] << 24);
            return value;
        }

        public static float ReadFloat(IArray<byte> data, ref int index)
        {
            // BitConverter converts the four bytes at index but knows nothing of the cursor, so
            // index is advanced here.
            float toReturn = BitConverter.ToSingle(data.ToArray(), index);
            index += 4;
            return toReturn;
        }

        public static double ReadDouble(IArray<byte> data, ref int index)
        {
            // Same approach for the eight bytes of a double.
            double toReturn = BitConverter.ToDouble(data.ToArray(), index);
            index += 8;
            return toReturn;
        }

        public static TimeSpan ReadTimeSpan(IArray<byte> data, ref int index)
        {
            return TimeSpan.FromMilliseconds(ReadInt(data, ref index));
        }

        public static string ReadString(IArray<byte> data, ref int index)
        {
            // A count of 0 gives an empty string. Each byte becomes one char, reversing AddString.
            int count = ReadInt(data, ref index);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                sb.Append((char)data[index++]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reads bytes up to a zero byte or the end of data. index is left on the zero byte, not
        /// after it, so a caller reading further must step over it.
        /// </summary>
        public static string ReadStringRaw(IArray<byte> data, ref int index)
        {
            StringBuilder sb = new StringBuilder();
            int count = data.Count;

            while (index < count)
            {
                if (data[index] == 0x00)
                {
                    return sb.ToString();
                }
                else
                {
                    sb.Append((char)data[index]);
                    index++;
                }
            }

            return sb.ToString();
        }

        public static IArray<T> ReadArray<T>(IArray<byte> data, ref int index)
        {
            // T is the element type here. With no helper, it returns null and consumes no bytes.
            IItemHelper helper = ObtainItemHelper(typeof(T));

            if (helper == null)
            {
                return null;
            }

            var toReturn = new SimpleArray<T>();

            // The helper returns an untyped list, so its items are copied into a new
            // SimpleArray<T> to give an IArray<T>.
            foreach (T item in helper.Read(data, ref index))
            {
                toReturn.Add(item);
            }

            return toReturn;
        }

        /// <summary>
        /// Writes the low 16 bits at position, low byte first; position is not advanced.
        /// </summary>
        public static void SetInt16(int position, int value, byte[] bytes)
        {
            bytes[position] = (byte)(value & 0xff);
            bytes[position + 1] = (byte)((value >> 8) & 0xff);
        }

        /// <summary>
        /// High byte first: 0x01020304 is stored as 01 02 03 04.
        /// </summary>
        public static void SetUInt32MSB(int position, uint value, byte[] bytes)
        {
            bytes[position] = (byte)((value >> 0x18) & 0xff);
            bytes[position + 1] = (byte)((value >> 0x10) & 0xff);
            bytes[position + 2] = (byte)((value >> 0x08) & 0xff);
            bytes[position + 3] = (byte)(value & 0xff);
        }

        public static uint GetUInt32MSB(int position, byte[] bytes)
        {
            // Reverses SetUInt32MSB. A first byte of 0x80 or more makes the int expression
            // negative, and the uint cast restores the bits; for example, FF 00 00 01 gives
            // 0xFF000001.
            return (uint)((((bytes[position] << 0x18) | (bytes[position + 1] << 0x10)) | (bytes[position + 2] << 0x08)) + bytes[position + 3]);
        }

        /// <summary>
        /// Same value as the overload above, then advances position by four.
        /// </summary>
        public static uint GetUInt32MSB(ref int position, byte[] bytes)
        {
            int toReturn = ((((bytes[position] << 0x18) | (bytes[position + 1] << 0x10)) | (bytes[position + 2] << 0x08)) + bytes[position + 3]);
            position += 4;
            return (uint)toReturn;
        }

        public static int GetInt16LSB(int position, byte[] bytes)
        {
            // No sign extension: FF FF gives 65535, not -1.
            return (bytes[position] | (bytes[position + 1] << 8));
        }

        public static int GetInt16LSB(ref int position, byte[] bytes)
        {
            int toReturn = (bytes[position] | (bytes[position + 1] << 8));
            position += 2;
            return toReturn;
        }

        public static int GetInt32LSB(int position, byte[] bytes)
        {
            // + binds tighter than |, but the four shifted bytes never overlap, so the result
            // equals ORing them. For example, 01 00 00 80 gives int.MinValue + 1.
            return (bytes[position] | (bytes[position + 1] << 8) | (bytes[position + 2] << 0x10) + (bytes[position + 3] << 0x18));
        }

        /// <summary>
        /// Same result as the overload above, then advances position by four.
        /// </summary>
        public static int GetInt32LSB(ref int position, byte[] bytes)
        {
            int toReturn = (bytes[position] | (bytes[position + 1] << 8) | (bytes[position + 2] << 0x10) + (bytes[position + 3] << 0x18));
            position += 4;
            return toReturn;
        }

        public static uint GetUInt16LSB(int position, byte[] bytes)
        {
            return (uint)(bytes[position] | ((uint)bytes[position + 1] << 8));
        }

        public static uint GetUInt16LSB(ref int position, byte[] bytes)
        {
            // Result is 0 to 65535; position advances by two.
            int toReturn = (bytes[position] | (bytes[position + 1] << 8));
            position += 2;
            return (uint)toReturn;
        }

        public static uint GetUInt32LSB(int position, byte[] bytes)
        {
            // Bytes are widened to uint before shifting, so FF FF FF FF gives 4294967295.
            return (uint)(bytes[position] | ((uint)bytes[position + 1] << 8) | ((uint)bytes[position + 2] << 0x10) + ((uint)bytes[position + 3] << 0x18));
        }

        public static uint GetUInt32LSB(ref int position, byte[] bytes)
        {
            // Computed as int and cast to uint, which keeps the same bits.
            int toReturn = (bytes[position] | (bytes[position + 1] << 8) | (bytes[position + 2] << 0x10) + (bytes[position + 3] << 0x18));
            position += 4;
            return (uint)toReturn;
        }

        public static void SetInt16LSB(int position, int value, byte[] bytes)
        {
            // position is a copy here, so the increments affect only this call; the ref overload
            // below advances the caller's position by two.
            bytes[position++] = (byte)(value & 0xff);
            bytes[position++] = (byte)((value >> 8) & 0xff);
        }

        public static void SetInt16LSB(ref int position, int value, byte[] bytes)
        {
            bytes[position++] = (byte)(value & 0xff);
            bytes[position++] = (byte)((value >> 8) & 0xff);
        }

        /// <summary>
        /// Writes four bytes low-first at position; the caller's position is unchanged.
        /// </summary>
        public static void SetInt32LSB(int position, int value, byte[] bytes)
        {
            bytes[position++] = (byte)(value & 0xff);
            bytes[position++] = (byte)((value >> 8) & 0xff);
            bytes[position++] = (byte)((value >> 0x10) & 0xff);
            bytes[position++] = (byte)((value >> 0x18) & 0xff);
        }

        /// <summary>
        /// Advances the caller's position by four, so consecutive calls write adjacent values.
        /// </summary>
        public static void SetInt32LSB(ref int position, int value, byte[] bytes)
        {
            bytes[position++] = (byte)(value & 0xff);
            bytes[position++] = (byte)((value >> 8) & 0xff);
            bytes[position++] = (byte)((value >> 0x10) & 0xff);
            bytes[position++] = (byte)((value >> 0x18) & 0xff);
        }

        /// <summary>
        /// The element type is the first generic argument, or arrayType itself when it has none, so
        /// SimpleArray&lt;int&gt; and int both map to ItemHelperInt.
        /// </summary>
        private static IItemHelper ObtainItemHelper(Type arrayType)
        {
            Type[] gts = arrayType.GetGenericArguments();

            Type type = gts.Length == 0 ? arrayType : gts[0];

            if (itemHelpers == null)
            {
                // Created on the first lookup.
                itemHelpers = new Dictionary<Type, IItemHelper>();
            }

            IItemHelper helper;
            if (itemHelpers.TryGetValue(type, out helper))
            {
                return helper;
            }
            else
            {
                // Kinds without a helper here, such as Enum, TimeSpan or IntPtr, leave helper
                // null.
                KnownType knownType = KnownTypes.GetKnownType(type);

                switch (knownType)
                {
                    case KnownType.Bool:
                        {
                            helper = new ItemHelperBool();
                        }
                        break;
                    case KnownType.UShort:
                        {
                            helper = new ItemHelperUShort();
                        }
                        break;
                    case KnownType.Int:
                        {
                            helper = new ItemHelperInt();
                        }
                        break;
                    case KnownType.Float:
                        {
                            helper = new ItemHelperFloat();
                        }
                        break;
                    case KnownType.Double:
                        {
                            helper = new ItemHelperDouble();
                        }
                        break;
                    case KnownType.String:
                        {
                            helper = new ItemHelperString();
                        }
                        break;
                    case KnownType.SubClass:
                        {
                            helper = new ItemHelperSubClass(type);
                        }
                        break;
                }

                // Only helpers that were found are cached; a null result is looked up again on
                // each call.
                if (helper != null)
                {
                    itemHelpers.Add(type, helper);
                }
                return helper;
            }
        }
    }
}
