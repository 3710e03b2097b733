/*
 * Pins an int or byte array and exposes an int pointer i ints in. Byte arrays are read as 4-byte
 * ints, so i = 3 starts 12 bytes in.
 */
namespace Ixsalin.Core
{
	public class SafeIntPointer : SafePointerBase, IIntPointer
	{
		unsafe int* pointer;

		public unsafe SafeIntPointer(int[] array, int i = 0)
			: base(array)
		{
			pointer = (int*)handle.AddrOfPinnedObject();
			pointer = &pointer[i];
		}

		public unsafe SafeIntPointer(byte[] bytes, int i = 0)
			: base(bytes)
		{
			pointer = (int*)handle.AddrOfPinnedObject();
			pointer = &pointer[i];
		}

		public unsafe int* PointerAt(int i)
		{
			return &pointer[i];
		}

		public unsafe int* Pointer { get { return pointer; } }
	}
}
