/*
 * Exposes a raw byte pointer into a memory-mapped view. The pointer stays usable only between
 * construction and Shutdown, which releases the pointer, closes the view handle and disposes the
 * accessor, in that order.
 */
using System.IO.MemoryMappedFiles;
using Microsoft.Win32.SafeHandles;
using System.Diagnostics;

namespace Ixsalin.Core
{
	public class MemoryMappedBytePointer : IBytePointer
	{
		unsafe public byte* Pointer{ get; private set;}

		MemoryMappedViewAccessor accessor;

		SafeMemoryMappedViewHandle handle;

		/// <summary>
		/// Maps a view of the whole file and holds its pointer until Shutdown.
		/// </summary>
		unsafe public MemoryMappedBytePointer(MemoryMappedFile file)
		{
			accessor = file.CreateViewAccessor();
			handle = accessor.SafeMemoryMappedViewHandle;
			byte* start = null;
			handle.AcquirePointer(ref start);
			// PointerOffset is added to the address returned by AcquirePointer to reach the
			// accessor's first byte.
			Pointer = (byte*)(start + accessor.PointerOffset);
		}

		public void Shutdown ()
		{
			var sw = Stopwatch.StartNew();
			handle.ReleasePointer ();
			handle.Close ();
			accessor.Dispose ();

			handle = null;
			accessor = null;
			var t = sw.ElapsedMilliseconds;
		}

		public void Dispose ()
		{
			Shutdown (); 
		}

		/// <summary>
		/// i counts bytes and is not range-checked, so it must stay inside the mapped view.
		/// </summary>
		unsafe public byte* PointerAt(int i)
		{
			return &Pointer [i];
		}
	}
}
