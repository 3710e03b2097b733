using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixsalin.Core
{
	/// <summary>
	/// CanPerform combines several flags: All needs all of them true, otherwise any one true is
	/// enough.
	/// </summary>
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartActionPlus : BaseListener, ISmartAction
	{
		private System.Action action;

		private SmartActionPlusMode mode;

		private SmartHandler<bool> canPerform;

		private ISmartHandler<bool>[] canPerforms;

		public SmartActionPlus(SmartActionPlusMode mode, System.Action onInvoked, params ISmartHandler<bool>[] canPerforms)
		{
			this.mode = mode;
			action = onInvoked;
			this.canPerforms = canPerforms;
			canPerform = new SmartHandler<bool>(false);
			foreach (var performSmartable in canPerforms)
			{
				AddListen(performSmartable, AssertCanPerform, false);
			}

			AssertCanPerform();
		}

		public void Perform()
		{
			// Relies on the handler comparing with a bool by its value.
			if (canPerform == false)
			{
				return;
			}

			Tools.PerformAction(action);
			Tools.FireHandler(Invoked);
		}

		private void AssertCanPerform()
		{
			// The scan stops at the first flag equal to target: under All one false decides false,
			// otherwise one true decides true.
			var target = mode == SmartActionPlusMode.All ? false : true;
			foreach (var s in canPerforms)
			{
				if (s.Value == target)
				{
					canPerform.Value = target;
					return;
				}
			}
			canPerform.Value = !target;
		}

		public event SimpleHandler Invoked;

		public ISmartHandler<bool> CanPerform
		{
			get
			{
				return canPerform;
			}
		}
	}
}
