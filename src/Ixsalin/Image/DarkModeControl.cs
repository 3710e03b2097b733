/*
 * Exposes a camera's dark-mode switch as observable values in three forms: a live control that
 * pushes changes through the DLL for one device handle, a shared inert instance whose CanControl
 * is always false, and a holder that re-points its values at whichever control it is given. The
 * live control starts unable to act, so SetHandle must run before writes to DarkMode reach the
 * device; earlier writes stay only in the handler.
 */
using System;

namespace Ixsalin.Image
{
	using Ixsalin.Core;

    public class DarkModeControl : BaseListener, IDarkModeControl
    {
	    public DarkModeControl (IArtemisDLL dll)
	    {
		    this.dll = dll;
		    this.handle = IntPtr.Zero;
		    this.canControl = new SmartHandler<bool> (false);
		    this.DarkMode = new SmartHandler<bool> (false);

		    // Every change to DarkMode runs SetDarkMode, the only place in this class that writes
		    // to the DLL.
		    AddListen (DarkMode, SetDarkMode, false);
	    }

	    private IArtemisDLL dll;
	    private IntPtr handle;
		private SmartHandler<bool> canControl;

	    public void SetHandle (IntPtr handle, bool hasShutter)
	    {
			this.handle = handle;
			if (!hasShutter)
			{
				this.canControl.Value = false;
				this.DarkMode.Value = false;
				return;
			}
			// DarkMode takes the device's current state before canControl becomes true, so
			// SetDarkMode, if it runs for this change, returns early and does not echo the value
			// back to the device.
			this.DarkMode.Value = dll.GetDarkMode (handle);
		    this.canControl.Value = true;
	    }

	    public ISmartHandler<bool> CanControl => canControl;

	    public ISetableSmartHandler<bool> DarkMode { get; private set; }

	    private void SetDarkMode (bool value)
	    {
		    if (!canControl.Value)
			    return;

		    dll.SetDarkMode (handle, value);
	    }


    }

	public class DarkModeControlEmpty : IDarkModeControl
	{
		private static IDarkModeControl empty = new DarkModeControlEmpty ();

		public static IDarkModeControl Empty => empty;

		public DarkModeControlEmpty ()
		{
			this.DarkMode = new SmartHandler<bool> (false);
		}

		public ISmartHandler<bool> CanControl => SmartHandler.AlwaysFalse;

		public ISetableSmartHandler<bool> DarkMode { get; private set; }
	}

	public class DarkModeControlHolder : IDarkModeControl
	{
		public DarkModeControlHolder ()
		{
			this.canControl = new SmartHandlerHolder<bool> ();
			this.darkMode = new SmartSettableHandlerHolder<bool> (false);
		}

		private SmartHandlerHolder<bool> canControl;
		private SmartSettableHandlerHolder<bool> darkMode;

		public void Clear ()
		{
			this.Set (null);
		}

		public void Set (IDarkModeControl control)
		{
			if (control == null)
			{
				this.canControl.Clear ();
				this.darkMode.Clear ();
				return;
			}

			this.canControl.SetHandler (control.CanControl);
			this.darkMode.SetHandler (control.DarkMode);
		}

		public ISmartHandler<bool> CanControl => this.canControl;

		public ISetableSmartHandler<bool> DarkMode => this.darkMode;
	}
}
