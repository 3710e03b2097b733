using System;
using System.Threading;

namespace Ixsalin.Core
{
	/// <summary>
	/// A named background worker that sleeps on an auto-reset event: ARESet wakes it, and Shutdown
	/// clears IsRunning, wakes it and waits for it to end.
	/// </summary>
	public class IxsalinThreadBase : IShutdown
	{
		private readonly string name;
		private readonly AutoResetEvent autoResetEvent = new AutoResetEvent(false);
		private Thread thread;

		public IxsalinThreadBase(string name, ITimingHelper timing = null)
		{
			this.name = name;
		}

		public bool IsRunning { get; private set; }

		protected void Start(Action threadMain)
		{
			IsRunning = true;
			thread = new Thread(() => threadMain()) { Name = name, IsBackground = true };
			thread.Start();
		}

		public void ARESet()
		{
			autoResetEvent.Set();
		}

		protected void AREWaitOne()
		{
			autoResetEvent.WaitOne();
		}

		public void Shutdown()
		{
			IsRunning = false;
			ARESet();
			if (thread != null && thread != Thread.CurrentThread)
			{
				thread.Join();
			}
			DoShutdown();
		}

		protected virtual void DoShutdown()
		{
		}
	}
}
