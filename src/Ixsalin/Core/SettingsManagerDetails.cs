/*
 * Plain details holder whose Mode starts as Finder, the same default SettingsManager uses.
 */
using System.Reflection;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SettingsManagerDetails : ISettingsManagerDetails
	{
		public SettingsManagerDetails()
		{
			Mode = SettingsMode.Finder;
		}

		public SettingsMode Mode { get; set; }
	}
}
