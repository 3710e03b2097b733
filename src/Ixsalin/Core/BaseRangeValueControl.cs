/*
 * Keeps a double clamped to [min, max] and tracks whether stepping back or forward is still
 * possible. Each accepted change goes to the value setter, then the InternalUpdateValue hook, then
 * Updated listeners. When a smart handler is given, its updates are fed back through SetValue.
 */
namespace Ixsalin.Core
{
	public class BaseRangeValueControl : PropertySettableBase<IRangeDetails>, IRangeDetails
	{
		double min;
		double max;
		double value;

		bool canGoBack;
		bool canGoForward;

		IRangeValueSetter valueSetter;
		ISmartHandler<double> valueChanged;

		public BaseRangeValueControl(double min, double max, double value, IRangeValueSetter valueSetter = null, ISmartHandler<double> valueChanged = null)
		{
			this.min = min;
			this.max = max;
			this.value = value + 1.0;

			this.valueSetter = valueSetter ?? RangeValueSetter.Empty;
			this.valueChanged = valueChanged;

			if (valueChanged != null)
				valueChanged.Updated += OnValueChanged;

			// With ignoreCurrent true the equality test is skipped, so the setter always receives
			// the clamped start value once.
			DoSetValue(value, true);
		}

		void OnValueChanged()
		{
			SetValue(valueChanged.Value);
		}

		protected virtual void InternalUpdateValue(double value)
		{
            
		}

		/// <summary>
		/// A val of -1 keeps the current value. A setValue of true re-pushes that value to the
		/// setter and hook even when it is unchanged.
		/// </summary>
		public void SetMinMax(double min, double max, int val = -1, bool setValue = true)
		{
			this.min = min;
			this.max = max;

            if (val != -1)
                DoSetValue(val, setValue);
            else
				DoSetValue(value, setValue);

			FireUpdated();
		}

		public void SetValue(double value)
		{
			DoSetValue(value, false);
		}

		void DoSetValue(double value, bool ignoreCurrent)
		{
			if (value < min)
				value = min;

			if (value > max)
				value = max;

			// These are set before the early return, so the flags follow new bounds even when the
			// value stays put.
			canGoBack = value > min;
			canGoForward = value < max;

			if (!ignoreCurrent && this.value == value)
				return;

			this.value = value;

			valueSetter.SetValue(value);
			InternalUpdateValue(value);

			FireUpdated();
		}

		public double Value { get { return value; } set { SetValue(value); } }

		public bool CanGoForward { get { return canGoForward; } }

		public bool CanGoBack { get { return canGoBack; } }
	}
}
