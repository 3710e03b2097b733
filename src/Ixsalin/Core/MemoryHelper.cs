using System;

namespace Ixsalin.Core
{
	/// <summary>
	/// Copies between pointers; the source comes first.
	/// </summary>
	public static class MemoryHelper
	{
		public unsafe static void Copy(IBytePointer source, IBytePointer destination, int nByte)
		{
			Buffer.MemoryCopy(source.Pointer, destination.Pointer, nByte, nByte);
		}

		public unsafe static void Copy(IUShortPointer source, IUShortPointer destination, int nUShort)
		{
			Buffer.MemoryCopy(source.Pointer, destination.Pointer, nUShort * sizeof(ushort), nUShort * sizeof(ushort));
		}
	}
}
