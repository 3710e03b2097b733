using System;

namespace Ixsalin.Image
{
  /// <summary>
  /// IPrechargeMonitor implementation.
  /// </summary>
  public class PrechargeMonitor : Ixsalin.Core.BaseTimeListener, IPrechargeMonitor
  {
    private IntPtr handle;
    private Ixsalin.Core.IArtemisDLL dll;
    private Ixsalin.Core.SmartHandler<bool> hasPrechargeMonitor;
    private Ixsalin.Core.SmartHandler<int> precharge;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="timing">ITimingHelper.</param>
    /// <param name="dll">IArtemisDLL.</param>
    public PrechargeMonitor(Ixsalin.Core.ITimingHelper timing, Ixsalin.Core.IArtemisDLL dll)
      : base(timing)
    {
      this.dll = dll;
      this.handle = IntPtr.Zero;
      this.hasPrechargeMonitor = new Ixsalin.Core.SmartHandler<bool>();
      this.precharge = new Ixsalin.Core.SmartHandler<int>();
      // Polling is off until a caller sets AllowUpdates to true.
      this.AllowUpdates = new Ixsalin.Core.SmartHandler<bool>(false);

      // Polls once per 1000 ms, doing nothing unless a monitor is present and updates are allowed.
      this.AddRepeat(Cycle, "PrechargeMonitor-Cycle", 1000);
    }

    /// <summary>
    /// Sets the camera handle.
    /// Must be set before properties are used.
    /// Should get set by ICamera2.HandleSet event.
    /// </summary>
    /// <param name="handle">The camera handle.</param>
    public void SetHandle(IntPtr handle)
    {
      this.handle = handle;
      // Checked again on each handle change, since a new camera may lack the monitor.
      this.hasPrechargeMonitor.Value = dll.HasPrechargeMonitor(handle);
      if (hasPrechargeMonitor.Value)
      {
        int pC;
        // On a failed read the earlier precharge stays as it was.
        if (dll.GetPrecharge(handle, out pC))
        {
          precharge.Value = (int)pC;
        }
      }
      else
      {
        // Without a monitor the reading is forced to 0 so an old camera's value does not linger.
        precharge.Value = 0;
      }

    }

    private void Cycle()
    {
      // Cycle keeps firing on the timer; this gate is what stops calls to the camera.
      if (!hasPrechargeMonitor.Value || !AllowUpdates.Value)
      {
        return;
      }

      int pC;
      if (dll.GetPrecharge(handle, out pC))
      {
        precharge.Value = (int)pC;
      }
    }

    /// <summary>
    /// Does it have a precharge monitor?
    /// </summary>
    public Ixsalin.Core.ISmartHandler<bool> HasPrechargeMonitor { get { return this.hasPrechargeMonitor; } }
    /// <summary>
    /// Precharge
    /// </summary>
    public Ixsalin.Core.ISmartHandler<int> Precharge { get { return precharge; } }
    /// <summary>
    /// Should we continue updating this?
    /// </summary>
    public Ixsalin.Core.ISetableSmartHandler<bool> AllowUpdates { get; set; }
  }
  /// <summary>
  /// Empty IPrechargeMonitor.
  /// </summary>
  public class PrechargeMonitorEmpty : IPrechargeMonitor
  {
    /// <summary>
    /// One shared instance; its handlers are still settable, so a write through Empty is seen by
    /// every user.
    /// </summary>
    private static IPrechargeMonitor empty = new PrechargeMonitorEmpty();
    /// <summary>
    /// Gets the empty.
    /// </summary>
    /// <value>The empty.</value>
    public static IPrechargeMonitor Empty { get { return empty; } }

    /// <summary>
    /// Constructor.
    /// </summary>
    public PrechargeMonitorEmpty()
    {
      Precharge = new Ixsalin.Core.SmartHandler<int>();
      AllowUpdates = new Ixsalin.Core.SmartHandler<bool>();
    }
    
    /// <summary>
    /// Does it have a precharge monitor?
    /// </summary>
    public Ixsalin.Core.ISmartHandler<bool> HasPrechargeMonitor { get { return Ixsalin.Core.SmartHandler.AlwaysFalse; } }
    /// <summary>
    /// Precharge
    /// </summary>
    public Ixsalin.Core.ISmartHandler<int> Precharge { get; private set; }
    /// <summary>
    /// Should we continue updating this?
    /// </summary>
    public Ixsalin.Core.ISetableSmartHandler<bool> AllowUpdates { get; private set; }
  }
  /// <summary>
  /// Holds a PrechargeMonitor.
  /// </summary>
  public class PrechargeMonitorHolder : IPrechargeMonitor
  {
    private Ixsalin.Core.SmartHandlerHolder<bool> hasPrechargeMonitor;
    private Ixsalin.Core.SmartHandlerHolder<int> precharge;
    private Ixsalin.Core.SmartSettableHandlerHolder<bool> allowUpdates;

    /// <summary>
    /// Constructor.
    /// </summary>
    public PrechargeMonitorHolder()
    {
      this.hasPrechargeMonitor = new Ixsalin.Core.SmartHandlerHolder<bool>();
      this.precharge = new Ixsalin.Core.SmartHandlerHolder<int>();
      // Starts false so a holder with nothing set reports updates as off.
      this.allowUpdates = new Ixsalin.Core.SmartSettableHandlerHolder<bool>(false);
    }

    /// <summary>
    /// Clears this instance.
    /// </summary>
    public void Clear()
    {
      Set(null);
    }
    /// <summary>
    /// Sets the specified instance.
    /// </summary>
    /// <param name="prechargeMonitor">The instance to set.</param>
    public void Set(IPrechargeMonitor prechargeMonitor)
    {
      // Null unbinds all three handlers, which puts the holder back in its empty state.
      if(prechargeMonitor == null)
      {
        hasPrechargeMonitor.Clear();
        precharge.Clear();
        allowUpdates.Clear();
        return;
      }

      hasPrechargeMonitor.SetHandler(prechargeMonitor.HasPrechargeMonitor);
      precharge.SetHandler(prechargeMonitor.Precharge);
      // AllowUpdates is bound to the held monitor's own handler, so setting it here turns polling
      // on or off in that monitor.
      allowUpdates.SetHandler(prechargeMonitor.AllowUpdates);
    }
    
    /// <summary>
    /// Does it have Precharge capabilities?
    /// </summary>
    public Ixsalin.Core.ISmartHandler<bool> HasPrechargeMonitor { get { return hasPrechargeMonitor; } }
    /// <summary>
    /// The currently set precharge.
    /// </summary>
    public Ixsalin.Core.ISmartHandler<int> Precharge { get { return precharge; } }
    /// <summary>
    /// Should we continue updating this?
    /// </summary>
    public Ixsalin.Core.ISetableSmartHandler<bool> AllowUpdates { get { return allowUpdates; } }
  }
}
