/*
 * Forwards each call to a replaceable inner control and re-raises its Updated event, so a view can
 * bind once while the control behind it changes. A null control is replaced by the shared empty
 * one.
 */
namespace Ixsalin.Core
{
	public class RangeValueControlHolder : BaseSimpleUpdatable, IRangeValueControl
	{
		IRangeValueControl control;

		public RangeValueControlHolder(IRangeValueControl control)
		{
			SetControl(control);
		}

		public void SetControl(IRangeValueControl value)
		{
			// Unsubscribing first stops the old control from still firing this holder's Updated.
			if (control != null)
				control.Updated -= FireUpdated;

			control = value;

			if (control == null)
				control = RangeValueControl.Empty;

			control.Updated += FireUpdated;
			FireUpdated();
		}

		public void SetFrom(object toSet)
        {
            control.SetFrom(toSet);
        }

		public void GoForward()
		{
			control.GoForward();
		}

		public void GoBack()
		{
			control.GoBack();
		}

		public double Value
		{
			get { return control.Value; }
			set
			{ 
				control.Value = value;
			}
		}

		public bool CanGoForward { get { return control.CanGoForward; } }

		public bool CanGoBack { get { return control.CanGoBack; } }
	}
}
