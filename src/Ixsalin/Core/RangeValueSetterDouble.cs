/*
 * Passes each value unchanged to the callback and discards the bool it returns.
 */
using System;

namespace Ixsalin.Core
{
	public class RangeValueSetterDouble : IRangeValueSetter
	{
		Func<double, bool> valueSetter;

		public RangeValueSetterDouble(Func<double, bool> valueSetter)
		{
			this.valueSetter = valueSetter;
		}

		public void SetValue(double value)
		{
			valueSetter(value);
		}
	}
}
