/*
 * Builds framed binary messages made of a 13-byte header, a payload and a CR LF footer. The header
 * is '#' followed by the class id, method id and payload length, each as a little-endian int.
 * Every Add method on IxsalinMessageBase appends to the payload and then rewrites the length
 * field, so the length always matches the payload count. The generic IxsalinMessage classes and
 * the Create overloads append their arguments in order, and the match helpers compare only the
 * class and method ids.
 */
namespace Ixsalin.Core
{
	public static class IIxsalinMessageHeaderExtender
	{
		/// <summary>
		/// Payload length and content are ignored; only the class and method ids are compared.
		/// </summary>
		public static bool IsTheSameAs(this IIxsalinMessageHeader header, IIxsalinMessageHeader toCompare)
		{
			if (header.ClassID != toCompare.ClassID)
			{
				return false;
			}

			if (header.MethodID != toCompare.MethodID)
			{
				return false;
			}

			return true;
		}
	}

	public class IxsalinMessageHeader : IIxsalinMessageHeader
	{
		private byte[] rawBytes;
		private RawArray<byte> bytes;

		public IxsalinMessageHeader() : this(0, 0)
		{
		}

		public IxsalinMessageHeader(int classID, int methodID)
		{
			// Byte 0 is '#', bytes 1 to 4 hold the class id, 5 to 8 the method id and 9 to 12 the
			// payload length.
			this.rawBytes = new byte[13];
			this.rawBytes[0] = (byte)'#';
			this.bytes = new RawArray<byte>(this.rawBytes);

			this.Set(classID, methodID, 0);
		}

		public IxsalinMessageHeader(IIxsalinMessageHeader header) : this(header.ClassID, header.MethodID)
		{
			// Overwrites all 13 bytes with the source's, so the length field also comes from the
			// source; header.Bytes needs at least 13 entries.
			for (int i = this.rawBytes.Length, j = 0; j < i; j++)
			{
				this.rawBytes[j] = header.Bytes[j];
			}
		}

		public void Set(int classID, int methodID, int nBytes = 0)
		{
			this.ClassID = classID;
			this.MethodID = methodID;
			this.SetInt(1, classID);
			this.SetInt(5, methodID);
			this.SetNmrBytes(nBytes);
		}

		public void SetNmrBytes(int value)
		{
			this.SetInt(9, value);
		}

		/// <summary>
		/// Writes the least significant byte first, so 0x01020304 written at index 1 gives 04 03 02
		/// 01 in bytes 1 to 4.
		/// </summary>
		private void SetInt(int index, int value)
		{
			this.rawBytes[index] = (byte)(value & 0xFF);
			this.rawBytes[index + 1] = (byte)((value >> 8) & 0xFF);
			this.rawBytes[index + 2] = (byte)((value >> 16) & 0xFF);
			this.rawBytes[index + 3] = (byte)((value >> 24) & 0xFF);
		}

		public int ClassID
		{
			get; private set;
		}

		public int MethodID
		{
			get; private set;
		}

		public IArray<byte> Bytes
		{
			get { return this.bytes; }
		}
	}

	public static class IIxsalinMessageExtender
	{
		public static bool IsMatch(this IIxsalinMessage message, int classID, int methodID)
		{
			if (message.Header.ClassID != classID)
			{
				return false;
			}

			if (message.Header.MethodID != methodID)
			{
				return false;
			}

			return true;
		}
	}

	public class IxsalinMessageBase : IIxsalinMessage
	{
		private IxsalinMessageHeader header;
		private SimpleArray<byte> bytes;
		private IxsalinMessageFooter footer;

		public IxsalinMessageBase(int classID, int methodID)
		{
			this.header = new IxsalinMessageHeader(classID, methodID);
			this.bytes = new SimpleArray<byte>();
			this.footer = new IxsalinMessageFooter();
		}

		public IxsalinMessageBase(IIxsalinMessage message)
		{
			this.header = new IxsalinMessageHeader(message.Header);
			this.bytes = new SimpleArray<byte>(message.Bytes);
			this.footer = new IxsalinMessageFooter(message.Footer);
		}

		/// <summary>
		/// Rewriting the header length after each append means a message built in steps never
		/// carries a stale count.
		/// </summary>
		protected void Add<T>(T value)
		{
			BytesHelper.Add(value, this.bytes);
			this.header.SetNmrBytes(this.bytes.Count);
		}

		protected void AddBool(bool value)
		{
			BytesHelper.AddBool(value, this.bytes);
			this.header.SetNmrBytes(this.bytes.Count);
		}

		protected void AddUShort(ushort value)
		{
			BytesHelper.AddUShort(value, this.bytes);
			this.header.SetNmrBytes(this.bytes.Count);
		}

		protected void AddInt(int value)
		{
			BytesHelper.AddInt(value, this.bytes);
			this.header.SetNmrBytes(this.bytes.Count);
		}

		protected void AddFloat(float value)
		{
			BytesHelper.AddFloat(value, this.bytes);
			this.header.SetNmrBytes(this.bytes.Count);
		}

		protected void AddDouble(double value)
		{
			BytesHelper.AddDouble(value, this.bytes);
			this.header.SetNmrBytes(this.bytes.Count);
		}

		protected void AddString(string text)
		{
			BytesHelper.AddString(text, this.bytes);
			this.header.SetNmrBytes(this.bytes.Count);
		}

		/// <summary>
		/// Public, unlike the typed adders, so outside code can append nByte raw bytes taken from
		/// toAdd.
		/// </summary>
		public void AddBytes(IArray<byte> toAdd, int nByte)
		{
			BytesHelper.AddBytes(toAdd, nByte, this.bytes);
			this.header.SetNmrBytes(this.bytes.Count);
		}

		/// <summary>
		/// Writes the element count as an int before the elements, so a reader learns how many
		/// follow; an empty array writes only the count.
		/// </summary>
		protected void AddList<T>(IArray<T> array)
		{
			this.AddInt(array.Count);

			foreach (var t in array)
			{
				this.Add(t);
			}
		}

		public IIxsalinMessageHeader Header
		{
			get { return this.header; }
		}

		public IArray<byte> Bytes
		{
			get { return this.bytes; }
		}

		public IIxsalinMessageFooter Footer
		{
			get { return this.footer; }
		}
	}

	public class IxsalinMessage : IxsalinMessageBase
	{
		public IxsalinMessage(int classID, int methodID) : base(classID, methodID)
		{
		}

		public IxsalinMessage(IIxsalinMessage message) : base(message)
		{
		}

		/// <summary>
		/// Each overload picks the generic class of matching arity, with types inferred from the
		/// arguments, which are appended in the order given.
		/// </summary>
		public static IIxsalinMessage Create(int classID, int methodID)
		{
			return new IxsalinMessage(classID, methodID);
		}

		public static IIxsalinMessage Create<T>(int classID, int methodID, T t)
		{
			return new IxsalinMessage<T>(classID, methodID, t);
		}

		public static IIxsalinMessage Create<T, T2>(int classID, int methodID, T t, T2 t2)
		{
			return new IxsalinMessage<T, T2>(classID, methodID, t, t2);
		}

		public static IIxsalinMessage Create<T, T2, T3>(int classID, int methodID, T t, T2 t2, T3 t3)
		{
			return new IxsalinMessage<T, T2, T3>(classID, methodID, t, t2, t3);
		}

		public static IIxsalinMessage Create<T, T2, T3, T4>(int classID, int methodID, T t, T2 t2, T3 t3, T4 t4)
		{
			return new IxsalinMessage<T, T2, T3, T4>(classID, methodID, t, t2, t3, t4);
		}

		public static IIxsalinMessage Create<T, T2, T3, T4, T5>(int classID, int methodID, T t, T2 t2, T3 t3, T4 t4, T5 t5)
		{
			return new IxsalinMessage<T, T2, T3, T4, T5>(classID, methodID, t, t2, t3, t4, t5);
		}
	}

	public class IxsalinMessage<T> : IxsalinMessageBase
	{
		public IxsalinMessage(int classID, int methodID, T t1)
			: base(classID, methodID)
		{
			Add(t1);
		}
	}

	public class IxsalinMessage<T1, T2> : IxsalinMessageBase
	{
		public IxsalinMessage(int classID, int methodID, T1 t1, T2 t2)
			: base(classID, methodID)
		{
			Add(t1);
			Add(t2);
		}
	}

	public class IxsalinMessage<T1, T2, T3> : IxsalinMessageBase
	{
		public IxsalinMessage(int classID, int methodID, T1 t1, T2 t2, T3 t3)
			: base(classID, methodID)
		{
			Add(t1);
			Add(t2);
			Add(t3);
		}
	}

	public class IxsalinMessage<T1, T2, T3, T4> : IxsalinMessageBase
	{
		public IxsalinMessage(int classID, int methodID, T1 t1, T2 t2, T3 t3, T4 t4)
			: base(classID, methodID)
		{
			Add(t1);
			Add(t2);
			Add(t3);
			Add(t4);
		}
	}

	public class IxsalinMessage<T1, T2, T3, T4, T5> : IxsalinMessageBase
	{
		public IxsalinMessage(int classID, int methodID, T1 t1, T2 t2, T3 t3, T4 t4, T5 t5)
			: base(classID, methodID)
		{
			Add(t1);
			Add(t2);
			Add(t3);
			Add(t4);
			Add(t5);
		}
	}

	public class IxsalinMessageCustom : IxsalinMessageBase
	{
		public IxsalinMessageCustom(int classID, int methodID)
			: base(classID, methodID)
		{
		}

		/// <summary>
		/// Exposes Add publicly, so fields can be appended after construction while the length
		/// field stays current.
		/// </summary>
		public void AddData<T>(T t)
		{
			Add(t);
		}
	}

	/// <summary>
	/// Message to encode the array into bytes to be sent.
	/// </summary>
	public class IxsalinMessageArray<T> : IxsalinMessageBase
	{
		/// <summary>
		/// The payload is the element count followed by each element, in order.
		/// </summary>
		public IxsalinMessageArray(int classID, int methodID, IArray<T> array)
			: base(classID, methodID)
		{
			AddList<T>(array);
		}
	}

	public class IxsalinMessageFooter : IIxsalinMessageFooter
	{
		private SimpleArray<byte> bytes;

		public IxsalinMessageFooter()
		{
			this.bytes = new SimpleArray<byte>();
			// Every footer built by this constructor is the two bytes CR and LF.
			this.bytes.Add((byte)'\r', true);
			this.bytes.Add((byte)'\n', true);
		}

		public IxsalinMessageFooter(IIxsalinMessageFooter footer)
		{
			this.bytes = new SimpleArray<byte>(footer.Bytes);
		}

		public IArray<byte> Bytes
		{
			get { return this.bytes; }
		}
	}
}
