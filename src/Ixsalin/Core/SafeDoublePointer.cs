/*
 * Pins a double array and points at element i, 8·i bytes past its start, until the base Shutdown
 * unpins it.
 */
namespace Ixsalin.Core
{
	public class SafeDoublePointer : SafePointerBase, IDoublePointer
	{
		unsafe double* pointer;

		public unsafe SafeDoublePointer(double[] array, int i = 0)
			: base(array)
		{
			pointer = (double*)handle.AddrOfPinnedObject();
			pointer = &pointer[i];
		}

		public unsafe double* Pointer { get { return pointer; } }
	}
}
