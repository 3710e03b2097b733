/*
 * Pins a byte or ushort array and exposes a byte pointer offset by i bytes. IntPtr keeps the
 * array's base address, without that offset.
 */
using System;

namespace Ixsalin.Core
{
	public class SafeBytePointer : SafePointerBase, IBytePointer
	{
		unsafe byte* pointer;
		IntPtr p;

		public unsafe SafeBytePointer(byte[] array, int i = 0)
			: base(array)
		{
			p = handle.AddrOfPinnedObject();
			pointer = (byte*)p;
			pointer = &pointer[i];
		}

		public unsafe SafeBytePointer(ushort[] array, int i = 0)
			: base(array)
		{
			p = handle.AddrOfPinnedObject();
			pointer = (byte*)p;
			// For a ushort array i still counts bytes, so i = 3 lands inside the second element.
			pointer = &pointer[i];
		}

		public unsafe byte* Pointer { get { return pointer; } }

		public unsafe byte* PointerAt(int i)
		{
			return &Pointer[i];
		}

		public IntPtr IntPtr { get { return p; } }
	}
}
