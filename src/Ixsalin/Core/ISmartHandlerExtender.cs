using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public static class ISmartHandlerExtender
	{
		/// <summary>
		/// Returns an empty string when the value is null rather than throwing; the handler itself
		/// must not be null.
		/// </summary>
		public static string GetDescription<T>(this ISmartHandler<T> handler)
		{
			if (handler.Value == null)
			{
				return string.Empty;
			}
			return handler.Value.ToString();
		}
	
		/// <summary>
		/// Copies the source's current value into the handler.
		/// </summary>
		public static void SetValue<T>(this ISetableSmartHandler<T> handler, ISmartHandler<T> source)
		{
			handler.Value = source.Value;
		}

		public static void SetTrue(this ISetableSmartHandler<bool> handler)
		{
			handler.Value = true;
		}

		public static void SetFalse(this ISetableSmartHandler<bool> handler)
		{
			handler.Value = false;
		}
	}

}
