using System;
using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// A value with a minimum and maximum; a value set outside them is clamped, and Updated is
	/// raised when the value changes.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartHandlerRange<T> : BaseSimpleUpdatable, ISmartRange<T> where T : IComparable
	{
		private readonly SmartHandler<T> min;
		private readonly SmartHandler<T> max;
		private readonly T initValue;
		private T value;

		public SmartHandlerRange(T min, T max, T value)
		{
			this.min = new SmartHandler<T>(min);
			this.max = new SmartHandler<T>(max);
			initValue = value;
			this.value = value;
		}

		/// <summary>
		/// Sets the limits and the value together, raising Updated once when the value changes.
		/// </summary>
		public void Set(T min, T max, T value)
		{
			this.min.Value = min;
			this.max.Value = max;
			Value = value;
		}

		private T Clamp(T newValue)
		{
			if (newValue.CompareTo(min.Value) < 0)
			{
				return min.Value;
			}
			if (newValue.CompareTo(max.Value) > 0)
			{
				return max.Value;
			}
			return newValue;
		}

		public T Value
		{
			get { return value; }
			set
			{
				T clamped = Clamp(value);
				if (clamped.CompareTo(this.value) == 0)
				{
					return;
				}
				this.value = clamped;
				FireUpdated();
			}
		}

		public void ClearValue()
		{
			Value = initValue;
		}

		public ISmartHandler<T> Min { get { return min; } }

		public ISmartHandler<T> Max { get { return max; } }
	}
}
