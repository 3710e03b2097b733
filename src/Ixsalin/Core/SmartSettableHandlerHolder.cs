using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// A slot for a swappable settable handler: reads and writes go to whatever handler is set;
	/// with none set the holder keeps its own value.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartSettableHandlerHolder<T> : SmartHandler, ISetableSmartHandler<T>
	{
		private ISetableSmartHandler<T> handler;
		private readonly SmartHandler<T> own;

		public SmartSettableHandlerHolder(T nullValue = default(T))
		{
			own = new SmartHandler<T>(nullValue);
			own.Updated += OnHandlerUpdated;
		}

		public T Value
		{
			get
			{
				var current = handler;
				return current == null ? own.Value : current.Value;
			}
			set
			{
				var current = handler;
				if (current == null)
				{
					own.Value = value;
				}
				else
				{
					current.Value = value;
				}
			}
		}

		public void SetHandler(ISetableSmartHandler<T> value)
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

		public void ClearValue()
		{
			var current = handler;
			if (current == null)
			{
				own.ClearValue();
			}
			else
			{
				current.ClearValue();
			}
		}

		private void OnHandlerUpdated()
		{
			FireUpdated();
		}

		public static implicit operator T(SmartSettableHandlerHolder<T> holder)
		{
			return holder.Value;
		}

		public override string ToString()
		{
			var value = Value;
			return value == null ? string.Empty : value.ToString();
		}
	}
}
