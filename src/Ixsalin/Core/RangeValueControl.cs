/*
 * Three range controls built on the base clamping: an empty 0-to-0 control whose steps do nothing,
 * one that steps by a fixed increment, and one that snaps to and steps through a list of values.
 * RangeValueControl.Empty exposes one shared empty instance.
 */
using System;
using System.Linq;

namespace Ixsalin.Core
{
	public class RangeValueControl
	{
		static RangeValueControlEmpty empty = new RangeValueControlEmpty();

		public static IRangeValueControl Empty { get { return empty; } }
	}
}

namespace Ixsalin.Core
{
	public class RangeValueControlEmpty : BaseRangeValueControl, IRangeValueControl
	{

		public RangeValueControlEmpty()
			: base(0, 0, 0)
		{
		}

		public void GoForward()
		{
		}

		public void GoBack()
		{
		}
	}

	public class RangeValueControlLinearMinMax : BaseRangeValueControl, IRangeValueControl
	{
		private double increment;

		public RangeValueControlLinearMinMax(double min, double max, double increment, double value, IRangeValueSetter valueSetter = null, ISmartHandler<double> valueChanged = null)
			: base(min, max, value, valueSetter, valueChanged)
		{
			this.increment = increment;
		}

		public void GoForward()
		{
			// The base clamps each step: with 0 to 100, increment 30 and value 90, GoForward gives
			// 100, then GoBack gives 70.
			SetValue(Value + increment);
		}

		public void GoBack()
		{
			SetValue(Value - increment);
		}
	}

	public class RangeValueControlSetValues : BaseRangeValueControl, IRangeValueControl
	{
		private int index;

		private IArray<double> values;

		/// <summary>
		/// values should be in ascending order, since the first entry becomes min and the last
		/// becomes max.
		/// </summary>
		public RangeValueControlSetValues(IArray<double> values, double value, IRangeValueSetter valueSetter = null, ISmartHandler<double> valueChanged = null)
			: base(GetFirst(values), GetLast(values), value, valueSetter, valueChanged)
		{
			this.values = values;
			index = 0;
			if (values == null)
			{
				return;
			}
			if (values.Count == 0)
			{
				return;
			}
			// The base constructor called InternalUpdateValue before values was assigned, so the
			// value is snapped here instead. Example: {1, 2, 5, 10} with 4 picks index 2 and sets
			// 5.
			SetIndex(value);
			SetValue(values[index]);
		}

		public void SetValues(IArray<double> values)
		{
			this.values = values;
			if (index >= values.Count)
			{
				index = values.Count - 1;
			}
			// Re-clamps and re-pushes the current value; InternalUpdateValue then re-snaps index
			// to it.
			SetMinMax(values[0], values.Last(), -1, true);
			FireUpdated();
		}

		protected override void InternalUpdateValue(double value)
		{
			if (values == null)
			{
				return;
			}
			SetIndex(value);
		}

		private void SetIndex(double value)
		{
			// Scans from the start and stops at the first distance that does not shrink, so ties
			// keep the lower entry: {0, 10} with 5 picks 0.
			var differance = double.MaxValue;
			var count = values.Count;

			for (var n = 0; n < count; n++)
			{
				var diff = Math.Abs(value - values[n]);

				if (diff >= differance)
				{
					break;
				}

				index = n;
				differance = diff;
			}
		}

		private static double GetFirst(IArray<double> values)
		{
			if (values == null)
			{
				return 0;
			}
			if (values.Count < 1)
			{
				return 0;
			}
			return values[0];
		}

		private static double GetLast(IArray<double> values)
		{
			if (values == null)
			{
				return 0;
			}
			if (values.Count < 1)
			{
				return 0;
			}
			return values.Last();
		}

		public void GoForward()
		{
			// With no listed values there is nothing to step to.
			if (values == null || values.Count == 0)
			{
				return;
			}
			if (++index >= values.Count)
			{
				index = values.Count - 1;
			}
			SetValue(values[index]);
		}

		public void GoBack()
		{
			if (values == null || values.Count == 0)
			{
				return;
			}
			if (--index < 0)
			{
				index = 0;
			}
			SetValue(values[index]);
		}
	}
}
