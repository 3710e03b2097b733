/*
 * Exposes manual shutter control for a DORVILIA camera. SetHandle asks the DLL whether the camera
 * has a shutter. If it does, SetHandle puts in a toggle whose two actions open and close the
 * shutter through that handle; if not, an "Off" toggle is used. Shutter speed is reported as
 * unavailable.
 */
namespace Ixsalin.Image
{
  /// <summary>
  /// DORVILIACameraShutterControl implementation.
  /// </summary>
  public class DORVILIACameraShutterControl : ICameraShutterControl
  {
    private Ixsalin.Core.DORVILIA.IQSIDLL dll;
    private uint handle;

    private Ixsalin.Core.SmartHandler<bool> hasShutterControl;
    /// <summary>
    /// A holder, so OpenCloseShutter keeps returning the same object while SetHandle replaces the
    /// toggle inside it.
    /// </summary>
    private Ixsalin.Core.SmartToggleHolder openCloseShutter;

    private Ixsalin.Core.SmartHandler<bool> hasShutterSpeed;
    private Ixsalin.Core.SmartHandler<int?> shutterSpeed;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dll">IQSIDLL.</param>
    public DORVILIACameraShutterControl(Ixsalin.Core.DORVILIA.IQSIDLL dll)
    {
      this.dll = dll;

      this.hasShutterControl = new Ixsalin.Core.SmartHandler<bool>(false);
      this.openCloseShutter = new Ixsalin.Core.SmartToggleHolder(new Ixsalin.Core.SmartToggle("Off"));

      this.hasShutterSpeed = new Ixsalin.Core.SmartHandler<bool>(false);
      this.shutterSpeed = new Ixsalin.Core.SmartHandler<int?>(null);

      // The action is built with hasShutterControl as its second argument, tying it to whether a
      // shutter was found.
      this.SetShutterSpeed = new Ixsalin.Core.SmartAction(OnSetShutterSpeed, this.hasShutterControl);
    }

    /// <summary>
    /// Sets the camera handle.
    /// Must be set before properties are used.
    /// Should get set by ICamera2.HandleSet event.
    /// </summary>
    /// <param name="handle">The camera handle.</param>
    public void SetHandle(uint handle)
    {
      this.handle = handle;

      bool has;
      dll.GetHasShutter(handle, out has);
      this.hasShutterControl.Value = has;

      if (this.hasShutterControl.Value)
      {
        // The lambdas capture the handle passed to this call, so the toggle keeps driving that
        // camera until SetHandle installs a new one.
        this.openCloseShutter.Set(new Ixsalin.Core.SmartToggle(
          () => { dll.ManualShutterOpen(handle, true); }, "Open",
          () => { dll.ManualShutterOpen(handle, false); }, "Close"));
      }
      else
      {
        this.openCloseShutter.Set(new Ixsalin.Core.SmartToggleHolder(new Ixsalin.Core.SmartToggle("Off")));
      }

      // Reset on every handle, whatever the camera reports, so HasSetShutterSpeed stays false.
      this.hasShutterSpeed.Value = false;
    }

    private void OnSetShutterSpeed()
    {
    }

    /// <summary>
    /// HasShutterControl 
    /// </summary>
    public Ixsalin.Core.ISmartHandler<bool> HasShutterControl { get { return this.hasShutterControl; } }
    /// <summary>
    /// OpenCloseShutter 
    /// </summary>
    public Ixsalin.Core.ISmartToggle OpenCloseShutter { get { return this.openCloseShutter; } }
    /// <summary>
    /// HasShutterSpeed 
    /// </summary>
    public Ixsalin.Core.ISmartHandler<bool> HasSetShutterSpeed { get { return this.hasShutterSpeed; } }
    /// <summary>
    /// ShutterSpeed 
    /// </summary>
    public Ixsalin.Core.ISetableSmartHandler<int?> ShutterSpeed { get { return this.shutterSpeed; } }
    /// <summary>
    /// SetShutterSpeed 
    /// </summary>
    public Ixsalin.Core.ISmartAction SetShutterSpeed { get; private set; }
  }
}
