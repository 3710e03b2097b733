/*
 * Base for settings classes with change-detecting setters. Each Update helper writes through ref
 * only when the new value differs, then runs the optional callback and FireUpdated, and returns
 * whether anything changed. It also builds range controls tied to a settable double handler.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SettingsBase<IDetails> : PropertySettableBase<IDetails>, ISettings
	{
		protected bool UpdateStruct<T>(ref T currentValue, T newValue, SimpleHandler handler)
			where T : struct, IConvertible
		{
			// Equal values return false without the callback or FireUpdated, so repeated sets
			// raise no updates.
			if (currentValue.Equals(newValue))
			{
				return false;
			}
			currentValue = newValue;
			// The callback runs before FireUpdated so its effects are in place when Updated
			// subscribers run.
			if (handler != null)
			{
				handler.Invoke();
			}
			FireUpdated();
			return true;
		}

		protected bool UpdateStruct<T>(ref T currentValue, T newValue, Action action)
			where T : struct, IConvertible
		{
			if (currentValue.Equals(newValue))
			{
				return false;
			}
			currentValue = newValue;
			if (action != null)
			{
				action.Invoke();
			}
			FireUpdated();
			return true;
		}

		protected bool UpdateString(ref string currentValue, string newValue, Action action = null)
		{
			// String == compares content, and two nulls count as unchanged.
			if (currentValue == newValue)
			{
				return false;
			}
			currentValue = newValue;
			if (action != null)
			{
				action.Invoke();
			}
			FireUpdated();
			return true;
		}

		protected IRangeValueControl CreateLinearRange(ISetableSmartHandler<double> value, double min, double max, double increment)
		{
			return new RangeValueControlLinearMinMax(min, max, increment, value.Value, new RangeValueSetterSmartDouble(value), value);
		}

		protected IRangeValueControl CreatePowerRange(ISetableSmartHandler<double> value, int startPower, int endPower, double powerValue, double startValue)
		{
			// Allowed values come from the power series; startPower 0, endPower 3 and powerValue 2
			// give 1, 2, 4, 8.
			return new RangeValueControlSetValues(Series.GeneratePowerSeries(startPower, endPower, powerValue), startValue, new RangeValueSetterSmartDouble(value), value);
		}
	}
}
