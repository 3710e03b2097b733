/*
 * A no-op setter, used when a range has no target to update.
 */
namespace Ixsalin.Core
{
	public class RangeValueSetterEmpty : IRangeValueSetter
	{
		public void SetValue(double value)
		{

		}
	}
}
