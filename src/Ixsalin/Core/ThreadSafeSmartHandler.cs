using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// A smart handler that may be set from any thread: the value is stored at once under a lock,
	/// and Updated is raised on the timing helper's thread (at once when there is no timing helper).
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class ThreadSafeSmartHandler<T> : SmartHandler<T>, ISetableSmartHandler<T>
	{
		private readonly ITimingHelper timing;
		private readonly object valueLock = new object();

		public ThreadSafeSmartHandler(ITimingHelper timing, T value = default(T)) : base(value)
		{
			this.timing = timing;
		}

		public new T Value
		{
			get { lock (valueLock) { return base.Value; } }
			set { lock (valueLock) { base.Value = value; } }
		}

		T ISmartHandler<T>.Value { get { return Value; } }

		T ISetableSmartHandler<T>.Value { get { return Value; } set { Value = value; } }

		protected override void OnValueChanged()
		{
			if (timing == null)
			{
				FireUpdated();
			}
			else
			{
				timing.CallNextCycle(FireUpdated);
			}
		}
	}
}
