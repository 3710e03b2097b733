/*
 * Gives ushort-typed raw access to a memory-mapped view. The view stays open until Shutdown
 * releases the pointer, closes the handle and disposes the accessor, in that order.
 */
using System.IO.MemoryMappedFiles;
using Microsoft.Win32.SafeHandles;

namespace Ixsalin.Core
{
	public class MemoryMappedUShortPointer : IUShortPointer
	{
		unsafe public ushort* Pointer{ get; private set;}

		MemoryMappedViewAccessor accessor;

		SafeMemoryMappedViewHandle handle;

		/// <summary>
		/// Maps a view of the whole file and holds its pointer until Shutdown.
		/// </summary>
		unsafe public MemoryMappedUShortPointer(MemoryMappedFile file)
		{
			accessor = file.CreateViewAccessor();
			handle = accessor.SafeMemoryMappedViewHandle;
			byte* start = null;
			handle.AcquirePointer(ref start);
			// The byte address plus PointerOffset is read as ushorts, so element i lies 2·i bytes
			// in.
			Pointer = (ushort*)(start + accessor.PointerOffset);
		}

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
			// Not range-checked: PointerAt(5) is 10 bytes past Pointer.
			return &Pointer [i];
		}
	}
}
