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
	}

}
