using System.Collections.Generic;
using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// A slot for a swappable smart handler: Value and Updated follow whatever handler is set, and
	/// with none set the value is the null value.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartHandlerHolder<T> : SmartHandler, ISmartHandler<T>
	{
		private ISmartHandler<T> handler;
		private T nullValue;

		public SmartHandlerHolder(T nullValue = default(T))
		{
			this.nullValue = nullValue;
		}

		public T Value
		{
			get
			{
				var current = handler;
				return current == null ? nullValue : current.Value;
			}
		}

		public void SetHandler(ISmartHandler<T> value)
		{
			if (ReferenceEquals(handler, value))
			{
				return;
			}
			if (handler != null)
			{
				handler.Updated -= OnHandlerUpdated;
			}
			handler = value;
			if (handler != null)
			{
				handler.Updated += OnHandlerUpdated;
			}
			OnHandlerUpdated();
		}

		public void Clear()
		{
			SetHandler(null);
		}

		/// <summary>
		/// Sets the value shown while no handler is set, and removes the handler.
		/// </summary>
		public void SetNullValue(T value)
		{
			nullValue = value;
			if (handler == null)
			{
				OnHandlerUpdated();
			}
			else
			{
				Clear();
			}
		}

		protected virtual void OnHandlerUpdated()
		{
			FireUpdated();
		}

		public override string ToString()
		{
			var value = Value;
			return value == null ? string.Empty : value.ToString();
		}
	}
}
