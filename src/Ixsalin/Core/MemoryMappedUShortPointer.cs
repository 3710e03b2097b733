using System.IO.MemoryMappedFiles;
using Microsoft.Win32.SafeHandles;

namespace Ixsalin.Core
{
	/// <summary>
	/// Same release order as the float version: release the pointer, close the handle, then dispose
	/// the accessor.
	/// </summary>
	public class MemoryMappedUShortPointer : IUShortPointer
	{
		unsafe public ushort* Pointer{ get; private set;}

		MemoryMappedViewAccessor accessor;

		SafeMemoryMappedViewHandle handle;

		/// <summary>
		/// Not idempotent. The fields are nulled, so calling this twice dereferences null.
		/// </summary>
		public void Shutdown ()
		{
			handle.ReleasePointer ();
			handle.Close ();
			accessor.Dispose ();
			handle = null;
			accessor = null;
		}

		public void Dispose ()
		{
			Shutdown (); 
		}

		unsafe public ushort* PointerAt(int i)
		{
			return &Pointer [i];
		}
	}
}
