/*
 * Pins a ushort or byte array and exposes a ushort pointer at element i, so for a byte array i = 4
 * starts 8 bytes in.
 */
namespace Ixsalin.Core
{
	public class SafeUShortPointer : SafePointerBase, IUShortPointer
	{
		unsafe ushort* pointer;

		public unsafe SafeUShortPointer(ushort[] array, int i = 0)
			: base(array)
		{
			pointer = (ushort*)handle.AddrOfPinnedObject();
			pointer = &pointer[i];
		}

		public unsafe SafeUShortPointer(byte[] bytes, int i = 0)
			: base(bytes)
		{
			pointer = (ushort*)handle.AddrOfPinnedObject();
			pointer = &pointer[i];
		}

		public unsafe ushort* PointerAt(int i)
		{
			return &pointer[i];
		}

		public unsafe ushort* Pointer { get { return pointer; } }
	}
}
