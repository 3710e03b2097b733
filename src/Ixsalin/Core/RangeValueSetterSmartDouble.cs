/*
 * Writes each value straight into a settable smart handler's Value, without rounding.
 */
namespace Ixsalin.Core
{
	public class RangeValueSetterSmartDouble : IRangeValueSetter
	{
		ISetableSmartHandler<double> valueSetter;

		public RangeValueSetterSmartDouble(ISetableSmartHandler<double> valueSetter)
		{
			this.valueSetter = valueSetter;
		}

		public void SetValue(double value)
		{
			valueSetter.Value = value;
		}
	}
}
