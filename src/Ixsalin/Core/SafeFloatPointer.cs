/*
 * Pins a float or byte array and exposes a float pointer at element i.
 */
namespace Ixsalin.Core
{
	public class SafeFloatPointer : SafePointerBase, IFloatPointer
	{
		unsafe float* pointer;

		public unsafe SafeFloatPointer(float[] array, int i = 0)
			: base(array)
		{
			pointer = (float*)handle.AddrOfPinnedObject();
			pointer = &pointer[i];
		}

		public unsafe SafeFloatPointer(byte[] array, int i = 0)
			: base(array)
		{
			pointer = (float*)handle.AddrOfPinnedObject();
			// With a byte array i still counts floats, so i = 2 starts 8 bytes in.
			pointer = &pointer[i];
		}

		public unsafe float* PointerAt(int i)
		{
			return &Pointer[i];
		}

		public unsafe float* Pointer { get { return pointer; } }
	}
}
