/*
 * Actions gated by a CanPerform flag. BaseSmartAction's Perform does nothing while the flag is
 * false; otherwise it runs the stored callback and then raises Invoked. SmartAction adds
 * constructors, two shared instances, and static helpers that move an Invoked subscription from
 * one action to another.
 */
using System;
using System.Reflection;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class BaseSmartAction : BaseListener, ISmartAction
	{
		private System.Action onInvoked;

		protected BaseSmartAction(System.Action onInvoked = null, ISmartHandler<bool> canPerform = null)
		{
			this.onInvoked = onInvoked;
			// Without a supplied flag the action can always be performed.
			CanPerform = canPerform != null ? canPerform : new SmartHandler<bool>(true);
		}

		public event SimpleHandler Invoked;

		public void Perform()
		{
			if (CanPerform.Value == false)
			{
				return;
			}
			Tools.PerformAction(onInvoked);
			Tools.FireHandler(Invoked);
		}

		public ISmartHandler<bool> CanPerform { get; private set; }
	}

	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartAction : BaseSmartAction, ISmartAction
	{
		/// <summary>
		/// Shared action whose flag is false, so Perform runs nothing and raises no Invoked.
		/// </summary>
		private static ISmartAction empty = new SmartAction(false);

		private static void Nothing()
		{
			// does nothing

		}

		/// <summary>
		/// Shared action that can be performed: Perform runs the empty Nothing and raises Invoked.
		/// </summary>
		private static ISmartAction doNothing = new SmartAction(Nothing);

		public static ISmartAction Empty { get { return empty; } }

		public static ISmartAction DoNothing { get { return doNothing; } }

		public SmartAction(System.Action onInvoked = null, ISmartHandler<bool> canPerform = null)
			: base(onInvoked, canPerform)
		{
		}

		public SmartAction(bool canPerform, System.Action onInvoked = null)
			: base(onInvoked, new SmartHandler<bool>(canPerform))
		{
		}

		public static void Attach(ISmartAction host, SimpleHandler handler)
		{
			host.Invoked += handler;
		}

		public static void Detach(ISmartAction host, SimpleHandler handler)
		{
			host.Invoked -= handler;
		}

		public static void Replace(ISmartAction oldHost, ISmartAction newHost, SimpleHandler handler)
		{
			// Null hosts are skipped, so the same call works for a first attach or a final detach.
			if (oldHost != null)
			{
				Detach(oldHost, handler);
			}
			if (newHost != null)
			{
				Attach(newHost, handler);
			}
		}

		public static void Replace<T>(T oldHost, T newHost, SimpleHandler handler, System.Func<T, ISmartAction> func)
		{
			// func maps each non-null host to the action to subscribe to; it is not called for
			// null hosts.
			if (oldHost != null)
			{
				Detach(func.Invoke(oldHost), handler);
			}
			if (newHost != null)
			{
				Attach(func.Invoke(newHost), handler);
			}
		}
	}
}
