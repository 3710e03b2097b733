/*
 * Wraps an existing address without pinning or owning it. Shutdown and Dispose release nothing, so
 * the memory must stay valid for as long as the pointer is used.
 */
using System;

namespace Ixsalin.Core
{
	public class SafeBytePointerIntPtr : IBytePointer
	{
		unsafe byte* pointer;

		public unsafe SafeBytePointerIntPtr(IntPtr intPtr, int i = 0)
		{
			pointer = (byte*)intPtr.ToPointer();
		}

		public void Shutdown ()
		{
		}

		public void Dispose ()
		{
			Shutdown (); 
		}

		public unsafe byte* Pointer { get { return pointer; } }
		public unsafe byte* PointerAt(int i) { return &Pointer [i]; }
	}
}
