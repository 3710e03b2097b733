/*
 * Wraps an existing address as ushorts without pinning or owning it. Shutdown does nothing, so
 * whoever supplied the address must keep it valid.
 */
using System;

namespace Ixsalin.Core
{
	public class SafeUShortPointerIntPtr : IUShortPointer
	{
		unsafe ushort* pointer;

		public unsafe SafeUShortPointerIntPtr(IntPtr intPtr, int i = 0)
		{
			pointer = (ushort*)intPtr.ToPointer();
		}

		public void Shutdown ()
		{
		}

		public void Dispose ()
		{
			Shutdown (); 
		}

		public unsafe ushort* Pointer { get { return pointer; } }
		public unsafe ushort* PointerAt(int i) { return &Pointer [i]; }
	}
}
