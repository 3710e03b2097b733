/*
 * Empty generic base that only ties a details type to PropertySettableBase.
 */
using System.Reflection;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SettingsDetailsBase<IDetails> : PropertySettableBase<IDetails>
	{
	}
}
