/*
 * The SmartFunction types reuse BaseSimpleUpdatable. SmartFunctionHolder forwards Updated from a
 * replaceable inner function and can also raise Updated itself.
 */
using System.Reflection;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartFunction<T> : BaseSimpleUpdatable<T>, ISmartFunction<T>
	{
	}

	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartFunctionHolder<T> : ISmartFunction<T>
	{
		private ISmartFunction<T> handler;

		public SmartFunctionHolder(ISmartFunction<T> handler = null)
		{
			if (handler == null)
			{
				return;
			}
			Set(handler);
		}

		public void Clear()
		{
			Set(null);
		}

		public void Set(ISmartFunction<T> value)
		{
			// Unhooking before replacing stops the old function's updates from reaching this
			// holder.
			if (handler != null)
			{
				handler.Updated -= OnUpdated;
			}

			handler = value;
			if (handler != null)
			{
				handler.Updated += OnUpdated;
			}
		}

		/// <summary>
		/// Raises the holder's own Updated without touching the inner function.
		/// </summary>
		public void FireUpdated(T t)
		{
			Tools.FireHandler(Updated, t);
		}

		private void OnUpdated(T t)
		{
			Tools.FireHandler(Updated, t);
		}

		public event SimpleHandler<T> Updated;
	}

	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartFunction<T1, T2> : BaseSimpleUpdatable<T1, T2>, ISmartFunction<T1, T2>
	{
	}
}
