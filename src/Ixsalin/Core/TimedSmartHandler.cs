using System;
using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// A smart handler that records the time of its last change.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class TimedSmartHandler<T> : SmartHandler<T>, ITimedSmartHandler<T>
	{
		private readonly SmartHandler<DateTime> changeTime = new SmartHandler<DateTime>(DateTime.Now);

		public TimedSmartHandler(T value) : base(value)
		{
		}

		protected override void OnValueChanged()
		{
			changeTime.Value = DateTime.Now;
			base.OnValueChanged();
		}

		public ISmartHandler<DateTime> ChangeTime { get { return changeTime; } }
	}
}
