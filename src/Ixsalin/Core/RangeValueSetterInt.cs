/*
 * Two setters that round a double to an int before handing it on, one to a callback and one to a
 * smart handler's Value.
 */
using System;

namespace Ixsalin.Core
{
	public class RangeValueSetterInt : IRangeValueSetter
	{
		Func<int, bool> valueSetter;

		public RangeValueSetterInt(Func<int, bool> valueSetter)
		{
			this.valueSetter = valueSetter;
		}

		public void SetValue(double value)
		{
			// Math.Round rounds halves to even: 2.5 becomes 2 and 3.5 becomes 4.
			valueSetter((int)Math.Round(value));
		}
	}
	
	public class SmartRangeValueSetterInt : IRangeValueSetter
	{
		ISetableSmartHandler<int> handler;

		public SmartRangeValueSetterInt(ISetableSmartHandler<int> handler)
		{
			this.handler = handler;
		}

		public void SetValue(double value)
		{
			handler.Value = (int)Math.Round(value);
		}
	}
}
