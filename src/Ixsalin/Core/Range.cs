/*
 * Holds min, max, increment and value as separate properties, each raising its own change event,
 * and passes value changes to an IRangeValueSetter. The func overloads wrap a callback, and the
 * int form rounds the value before passing it.
 */
using System;

namespace Ixsalin.Core
{
	public class Range : PropertySettableBase<IRange>, IRange
	{
		double min;
		double max;
		double increment;
		double value;

		IRangeValueSetter valueSetter;

		RangeValueControlHolder rangeControlHolder;

		public Range(double min = 0, double max = 100, double increment = 10, double value = 0, IRangeValueSetter valueSetter = null)
		{
			this.min = min;
			this.max = max;
			this.increment = increment;
			this.value = value;
			this.valueSetter = valueSetter ?? RangeValueSetter.Empty;
			// The control's constructor pushes value, clamped into [min, max], to the setter once,
			// so building a Range calls the setter immediately.
			rangeControlHolder = new RangeValueControlHolder(new RangeValueControlLinearMinMax(min, max, increment, value, this.valueSetter, null));
		}

		public Range(double min, double max, double increment, double value, Func<double, bool> valueSetter)
			: this(min, max, increment, value, new RangeValueSetterDouble(valueSetter))
		{
		}

		/// <summary>
		/// Example: a value of 2.5 reaches this callback as 2, because the int setter rounds halves
		/// to even.
		/// </summary>
		public Range(double min, double max, double increment, double value, Func<int, bool> valueSetter)
			: this(min, max, increment, value, new RangeValueSetterInt(valueSetter))
		{
		}

		public static Range CreateRange(double min, double max, double increment, double value, Func<double, bool> valueSetter)
		{
			return new Range(min, max, increment, value, new RangeValueSetterDouble(valueSetter));
		}

		public static Range CreateRangeInt(double min, double max, double increment, double value, Func<int, bool> valueSetter)
		{
			return new Range(min, max, increment, value, new RangeValueSetterInt(valueSetter));
		}

		void SetValue(double newValue)
		{
			// Value itself is not clamped here, and the setter runs only when Tools.UpdateStruct
			// returns true.
			if (!Tools.UpdateStruct(ref value, newValue, ValueChanged, this))
				return;

			valueSetter.SetValue(value);
		}

		public event EventHandler MinChanged;

		public double Min
		{
			get { return min; }
			// Changing a bound or the increment leaves the current value as it is.
			set { Tools.UpdateStruct(ref min, value, MinChanged, this); }
		}

		public event EventHandler MaxChanged;

		public double Max
		{
			get { return max; }
			set { Tools.UpdateStruct(ref max, value, MaxChanged, this); }
		}

		public event EventHandler IncrementChanged;

		public double Increment
		{
			get { return increment; }
			set { Tools.UpdateStruct(ref increment, value, IncrementChanged, this); }
		}

		public event EventHandler ValueChanged;

		public double Value
		{
			get { return value; }
			set { SetValue(value); }
		}
	}
}
