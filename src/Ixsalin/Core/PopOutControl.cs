/*
 * Runs a pop-out action on request while CanPopOut is true. Without an action the flag starts
 * false and setting it is ignored, so PopOut never invokes a null delegate.
 */
using System;

namespace Ixsalin.Core
{
	public class PopOutControl : IPopOutControl
	{
		readonly Action popOutAction;
		bool canPopOut;

		public PopOutControl(Action popOutAction)
		{
			this.popOutAction = popOutAction;
			canPopOut = popOutAction != null;
		}

		public void PopOut()
		{
			if (!canPopOut)
				return;

			popOutAction.Invoke();
		}

		public event EventHandler CanPopOutUpdated;

		void SetCanPopOut(bool value)
		{
			if (popOutAction == null)
				return;

			Tools.UpdateStruct(ref canPopOut, value, CanPopOutUpdated, this);
		}

		public bool CanPopOut
		{
			get { return canPopOut; }
			set { SetCanPopOut(value); }
		}
	}
}
