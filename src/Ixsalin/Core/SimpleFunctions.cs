/*
 * Shared delegates that return a fixed true or false; each property hands out the same cached
 * instance on every call.
 */
using System.Reflection;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SimpleFunctions
	{
		private static System.Func<bool> alwaysTrue = () => { return true; };

		private static System.Func<bool> alwaysFalse = () => { return false; };

		public static System.Func<bool> AlwaysTrue { get { return alwaysTrue; } }

		public static System.Func<bool> AlwaysFalse { get { return alwaysFalse; } }
	}

}
