/*
 * Gives a window view model a show/hide toggle built from two SmartActions that both run the empty
 * ToggleAction under the optional canExecute handler. The toggle is switched on during
 * construction when isVisible is true.
 */
namespace Ixsalin.Core.VM
{
	public class IxsalinWindowVMBase : VMBaseCore, IIxsalinWindow
	{
		SmartToggle showHideToggle;

		public IxsalinWindowVMBase(string name, ITimingHelper timing = null, bool isVisible = true, ISmartHandler<bool> canExecute = null) : base(timing)
		{
			showHideToggle = new SmartToggle(new SmartAction(ToggleAction, canExecute), name, new SmartAction(ToggleAction, canExecute), name);
			if (isVisible)
			{
				ShowHideToggle.DoOn();
			}
		}

		public void SetIsVisible(bool isVisible)
		{
			showHideToggle.SetIsOn(isVisible);
		}

		void ToggleAction()
		{
		}

		public ISmartToggle ShowHideToggle
		{
			get
			{
				return showHideToggle;
			}
		}
	}
}
