/*
 * Calls a bytes handler when one is set and discards any exception the handler throws.
 */
using System;

namespace Ixsalin.Core
{
	public static class BytesHandlerHelper
	{
		public static void FireHandler(BytesHandler handler, IArray<byte> bytes)
		{
			var handlerCopy = handler;
			if (handlerCopy == null)
				return;

			try
			{
				handlerCopy(bytes);
			}
			catch (Exception)
			{
			}
		}
	}
}
