using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// A SmartHandlerHolder whose Updated is raised on the timing helper's thread.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class ThreadSafeSmartHandlerHolder<T> : SmartHandlerHolder<T>
	{
		private readonly ITimingHelper timing;

		public ThreadSafeSmartHandlerHolder(ITimingHelper timing, T nullValue = default(T)) : base(nullValue)
		{
			this.timing = timing;
		}

		protected override void OnHandlerUpdated()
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
