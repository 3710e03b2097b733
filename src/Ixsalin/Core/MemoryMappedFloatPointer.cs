/*
 * Gives float-typed raw access to a memory-mapped view. The view stays open until Shutdown
 * releases the pointer, closes the handle and disposes the accessor.
 */
using System.IO.MemoryMappedFiles;
using Microsoft.Win32.SafeHandles;

namespace Ixsalin.Core
{
	public class MemoryMappedFloatPointer : IFloatPointer
	{
		unsafe public float* Pointer{ get; private set;}
		MemoryMappedViewAccessor accessor;
		SafeMemoryMappedViewHandle handle;

		/// <summary>
		/// Maps a view of the whole file and holds its pointer until Shutdown.
		/// </summary>
		unsafe public MemoryMappedFloatPointer(MemoryMappedFile file)
		{
			accessor = file.CreateViewAccessor();
			handle = accessor.SafeMemoryMappedViewHandle;
			byte* start = null;
			handle.AcquirePointer(ref start);
			// The byte address plus PointerOffset is read as floats, so element i lies 4·i bytes
			// in.
			Pointer = (float*)(start + accessor.PointerOffset);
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

		unsafe public float* PointerAt(int i)
		{
			// Not range-checked: PointerAt(3) is 12 bytes past Pointer.
			return &Pointer [i];
		}
	}
}
