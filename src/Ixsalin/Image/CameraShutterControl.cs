/*
 * Exposes a camera's shutter open/close toggle and its shutter-speed setting through the DLL.
 * Until SetHandle is called there is no shutter control, the toggle is an Off placeholder and
 * speed setting is disabled. SetHandle asks the DLL what the device supports and swaps in a
 * working toggle or a placeholder.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	/// <summary>
	/// Camera shutter control for <see cref="ICamera2"/> (and <see cref="Camera"/>).
	/// </summary>
	public class CameraShutterControl : ICameraShutterControl
	{
		public CameraShutterControl (
			IArtemisDLL dll
		)
		{
			this.dll = dll;
			this.hasShutterControl = new SmartHandler<Boolean> ();
			this.openCloseShutter = new SmartToggleHolder (new SmartToggle ("Off"));

			this.hasShutterSpeed = new SmartHandler<Boolean> ();
			this.shutterSpeed = new SmartHandler<Int32?> ();

			// Enabled by hasShutterSpeed. Performing it while ShutterSpeed is null does nothing.
			this.SetShutterSpeed = new SmartAction (OnSetShutterSpeed, this.hasShutterSpeed);
		}

		public void SetHandle (IntPtr handle)
		{
			this.handle = handle;

			#region shutter control

			hasShutterControl.Value = dll.CanControlShutter (handle);

			if (hasShutterControl.Value)
			{
				// The lambdas capture the handle argument, so the toggle keeps using this handle
				// until SetHandle runs again.
				openCloseShutter.Set (new SmartToggle (() => dll.OpenShutter (handle), "Open", () => dll.CloseShutter (handle), "Close"));
			}
			else {
				openCloseShutter.Set (new SmartToggleHolder(new SmartToggle ("Off")));
			}

			#endregion

			#region shutter speed

			// This value decides whether SetShutterSpeed can be performed.
			hasShutterSpeed.Value = dll.CanSetShutterSpeed (handle);

			#endregion
		}

		private void OnSetShutterSpeed()
		{
			if (!ShutterSpeed.Value.HasValue)
				return;
			// Uses the handle stored by the latest SetHandle at the moment the action runs.
			dll.SetShutterSpeed (handle, ShutterSpeed.Value.Value);
		}

		public ISmartHandler<Boolean> HasShutterControl { get { return hasShutterControl; } }
		public ISmartToggle OpenCloseShutter { get { return openCloseShutter; } }

		public ISmartHandler<Boolean> HasSetShutterSpeed { get { return hasShutterSpeed; } }
		public ISetableSmartHandler<Int32?> ShutterSpeed { get { return shutterSpeed; } }
		public ISmartAction SetShutterSpeed { get; private set; }

		private IArtemisDLL dll;
		private IntPtr handle;

		private SmartHandler<Boolean> hasShutterControl;
		private SmartToggleHolder openCloseShutter;

		private SmartHandler<Boolean> hasShutterSpeed;
		private SmartHandler<Int32?> shutterSpeed;
	}
}
