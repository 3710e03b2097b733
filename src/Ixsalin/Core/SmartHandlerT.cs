using System.Collections.Generic;
using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// Holds a value and raises Updated only when a new value differs from the old one. ClearValue
	/// returns it to the value it was created with.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartHandler<T> : SmartHandler, ISetableSmartHandler<T>
	{
		private readonly T initialValue;
		private T value;

		public SmartHandler() : this(default(T))
		{
		}

		public SmartHandler(T value)
		{
			initialValue = value;
			this.value = value;
		}

		public T Value
		{
			get { return value; }
			set
			{
				if (EqualityComparer<T>.Default.Equals(this.value, value))
				{
					return;
				}
				this.value = value;
				OnValueChanged();
			}
		}

		protected virtual void OnValueChanged()
		{
			FireUpdated();
		}

		public void ClearValue()
		{
			Value = initialValue;
		}

		public static implicit operator T(SmartHandler<T> handler)
		{
			return handler.Value;
		}

		public override string ToString()
		{
			return value == null ? string.Empty : value.ToString();
		}
	}
}
