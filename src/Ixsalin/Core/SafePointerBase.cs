/*
 * Pins an array so the garbage collector cannot move it while raw pointers into it are in use.
 */
using System.Runtime.InteropServices;

namespace Ixsalin.Core
{
	public class SafePointerBase
	{
		protected GCHandle handle;

		protected SafePointerBase(object array)
		{
			handle = GCHandle.Alloc(array, GCHandleType.Pinned);
		}

		~SafePointerBase()
		{
			Shutdown();
		}

		public void Shutdown()
		{
			// This check lets Shutdown, Dispose and the finalizer all run without freeing the
			// handle twice.
			if (handle.IsAllocated)
				handle.Free();
		}

		public void Dispose()
		{
			Shutdown();
		}
	}
}
