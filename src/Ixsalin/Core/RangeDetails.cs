/*
 * A settings record carrying a single Value, set at construction.
 */
namespace Ixsalin.Core
{
	public class RangeDetails : SettingsDetailsBase<IRangeDetails>, IRangeDetails
	{
		public RangeDetails(double value)
		{
			Value = value;
		}

		public double Value { get; set; }
	}
}
