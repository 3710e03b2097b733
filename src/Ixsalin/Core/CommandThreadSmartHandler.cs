using System.Reflection;

namespace Ixsalin.Core
{
	/// <summary>
	/// Passes the wrapped handler's changes on the timing cycle: the newest value seen since the
	/// last cycle becomes this handler's value.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class CommandThreadSmartHandler<T> : BaseTimeListener, ISmartHandler<T>
	{
		private readonly SmartHandler<T> value;
		private readonly object padlock = new object();
		private bool changed;
		private T newValue;

		public CommandThreadSmartHandler(ITimingHelper timing, ICommandThread commandThread, ISmartHandler<T> handler)
			: base(timing)
		{
			Handler = handler;
			CommandThread = commandThread;
			value = new SmartHandler<T>(handler.Value);
			value.Updated += FireUpdated;
			AddListen(handler, OnHandlerUpdated, false);
			AddRepeat(Cycle, "CommandThreadSmartHandler-Cycle");
		}

		protected ISmartHandler<T> Handler { get; private set; }

		protected ICommandThread CommandThread { get; private set; }

		private void OnHandlerUpdated()
		{
			lock (padlock)
			{
				newValue = Handler.Value;
				changed = true;
			}
		}

		private void Cycle()
		{
			if (!changed)
			{
				return;
			}
			T latest;
			lock (padlock)
			{
				latest = newValue;
				changed = false;
			}
			value.Value = latest;
		}

		public T Value { get { return value.Value; } }
	}

	/// <summary>
	/// As CommandThreadSmartHandler, and a value set here is written to the wrapped handler on the
	/// command thread.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class CommandThreadSetableSmartHandler<T> : CommandThreadSmartHandler<T>, ISetableSmartHandler<T>
	{
		private readonly ISetableSmartHandler<T> handler;

		public CommandThreadSetableSmartHandler(ITimingHelper timing, ICommandThread commandThread, ISetableSmartHandler<T> handler)
			: base(timing, commandThread, handler)
		{
			this.handler = handler;
		}

		public new T Value
		{
			get { return base.Value; }
			set { CommandThread.AddComamnd(new StandardCommandThreadCommand(() => handler.Value = value)); }
		}

		public void ClearValue()
		{
			CommandThread.AddComamnd(new StandardCommandThreadCommand(handler.ClearValue));
		}
	}
}
