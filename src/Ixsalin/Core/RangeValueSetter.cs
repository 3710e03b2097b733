/*
 * Factory for value setters: a shared no-op instance, plus wrappers for a double callback, an int
 * callback or an int smart handler, where both int forms round the value.
 */
using System;

namespace Ixsalin.Core
{
	public class RangeValueSetter
	{
		static RangeValueSetterEmpty empty = new RangeValueSetterEmpty();

		public static IRangeValueSetter Empty { get { return empty; } }

		public static IRangeValueSetter CreateDouble(Func<double, bool> valueSetter)
		{
			return new RangeValueSetterDouble(valueSetter);
		}

		public static IRangeValueSetter CreateInt(Func<int, bool> valueSetter)
		{
			return new RangeValueSetterInt(valueSetter);
		}

		public static IRangeValueSetter CreateInt(ISetableSmartHandler<int> handler)
		{
			return new SmartRangeValueSetterInt(handler);
		}
	}
}
