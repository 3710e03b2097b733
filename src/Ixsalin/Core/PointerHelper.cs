/*
 * Factory overloads that pair each array type with its pinning pointer wrapper. The offset i
 * counts elements of the wrapper's pointer type, so a byte[] given to GetUShortPointer advances
 * 2·i bytes. The IntPtr overload wraps an existing address without pinning it.
 */
using System;
using System.IO.MemoryMappedFiles;

namespace Ixsalin.Core
{
	public static class PointerHelper
	{
		public static IDoublePointer GetDoublePointer(double[] pixels, int i = 0)
		{
			return new SafeDoublePointer(pixels, i);
		}

		public static IUShortPointer GetUShortPointer(ushort[] pixels, int i = 0)
		{
			return new SafeUShortPointer(pixels, i);
		}

		public static IUShortPointer GetUShortPointer(byte[] bytes, int i = 0)
		{
			return new SafeUShortPointer(bytes, i);
		}

		public static IUShortPointer GetUShortPointer(IntPtr handle, int i = 0)
		{
			return new SafeUShortPointerIntPtr(handle, i);
		}

		public static IBytePointer GetBytePointer(byte[] pixels, int i = 0)
		{
			return new SafeBytePointer(pixels, i);
		}

		public static IBytePointer GetBytePointer(ushort[] pixels, int i = 0)
		{
			return new SafeBytePointer(pixels, i);
		}
	}
}
