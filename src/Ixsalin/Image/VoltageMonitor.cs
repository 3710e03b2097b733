using System;

namespace Ixsalin.Image
{
  /// <summary>
  /// IVoltageMonitor implementation.
  /// </summary>
  public class VoltageMonitor : Ixsalin.Core.BaseTimeListener, IVoltageMonitor
  {
    private IntPtr handle;
    private Ixsalin.Core.IArtemisDLL dll;
    private Ixsalin.Core.SmartHandler<bool> hasVoltageMonitor;
    private Ixsalin.Core.SmartHandler<double> voltage;
    

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="timing">ITimingHelper.</param>
    /// <param name="dll">IArtemisDLL.</param>
    public VoltageMonitor(Ixsalin.Core.ITimingHelper timing, Ixsalin.Core.IArtemisDLL dll)
      : base(timing)
    {
      this.dll = dll;
      this.handle = IntPtr.Zero;
      this.hasVoltageMonitor = new Ixsalin.Core.SmartHandler<bool>();
      this.voltage = new Ixsalin.Core.SmartHandler<double>();
      // Starts false, so the camera is neither probed nor polled until a caller enables updates.
      this.AllowUpdates = new Ixsalin.Core.SmartHandler<bool>(false);

      // Turning AllowUpdates on or off re-runs OnSetup, so presence and voltage are read again as
      // soon as updates are allowed.
      this.AddListen(this.AllowUpdates, OnSetup);
      // Polls every 250 ms, four times as often as the precharge monitor.
      this.AddRepeat(Cycle, "VoltageMonitor-Cycle", 250);
    }

    private void Cycle()
    {
      // Until OnSetup has run, hasVoltageMonitor is false and no poll reaches the camera.
      if (!this.hasVoltageMonitor.Value || !this.AllowUpdates.Value)
      {
        return;
      }

      float v;
      if (dll.GetVoltage(this.handle, out v))
      {
        // The float from the camera is widened to double.
        this.voltage.Value = v;
      }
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
      // With updates off only the handle is stored; probing waits until AllowUpdates turns on.
      if (AllowUpdates.Value)
      {
        OnSetup();
      }
    }
    
    private void OnSetup()
    {
      // Runs with whatever handle is stored, which is zero if SetHandle has not been called.
      this.hasVoltageMonitor.Value = dll.HasVoltageMonitor(handle);
      if (hasVoltageMonitor.Value)
      {
        float v;
        if (dll.GetVoltage(this.handle, out v))
        {
          voltage.Value = v;
        }
      }
      else
      {
        // Without a monitor the reading is forced to 0 so an old camera's value does not linger.
        voltage.Value = 0;
      }
    }

    /// <summary>
    /// Does it have a voltage monitor?
    /// </summary>
    public Ixsalin.Core.ISmartHandler<bool> HasVoltageMonitor { get { return this.hasVoltageMonitor; } }
    /// <summary>
    /// Voltage
    /// </summary>
    public Ixsalin.Core.ISmartHandler<double> Voltage { get { return voltage; } }

    /// <summary>
    /// Should we continue updating this?
    /// </summary>
    public Ixsalin.Core.ISetableSmartHandler<bool> AllowUpdates { get; set; }
  }
  /// <summary>
  /// Empty IVoltageMonitor.
  /// </summary>
  public class VoltageMonitorEmpty : IVoltageMonitor
  {
    private static IVoltageMonitor empty = new VoltageMonitorEmpty();
    /// <summary>
    /// Gets the empty.
    /// </summary>
    /// <value>The empty.</value>
    public static IVoltageMonitor Empty { get { return empty; } }

    /// <summary>
    /// Constructor.
    /// </summary>
    public VoltageMonitorEmpty()
    {
      Voltage = new Ixsalin.Core.SmartHandler<double>();
      AllowUpdates = new Ixsalin.Core.SmartHandler<bool>();
    }
    
    /// <summary>
    /// Does it have a voltage monitor?
    /// </summary>
    public Ixsalin.Core.ISmartHandler<bool> HasVoltageMonitor { get { return Ixsalin.Core.SmartHandler.AlwaysFalse; } }
    /// <summary>
    /// Voltage
    /// </summary>
    public Ixsalin.Core.ISmartHandler<double> Voltage { get; private set; }
    /// <summary>
    /// Should we continue updating this?
    /// </summary>
    public Ixsalin.Core.ISetableSmartHandler<bool> AllowUpdates { get; private set; }
  }
  /// <summary>
  /// Holds a VoltageMonitor.
  /// </summary>
  public class VoltageMonitorHolder : IVoltageMonitor
  {
    private Ixsalin.Core.SmartHandlerHolder<bool> hasVoltageMonitor;
    private Ixsalin.Core.SmartHandlerHolder<double> voltage;
    private Ixsalin.Core.SmartSettableHandlerHolder<bool> allowUpdates;

    /// <summary>
    /// Constructor.
    /// </summary>
    public VoltageMonitorHolder()
    {
      this.hasVoltageMonitor = new Ixsalin.Core.SmartHandlerHolder<bool>();
      this.voltage = new Ixsalin.Core.SmartHandlerHolder<double>();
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
    /// <param name="voltageMonitor">The instance to set.</param>
    public void Set(IVoltageMonitor voltageMonitor)
    {
      if(voltageMonitor == null)
      {
        hasVoltageMonitor.Clear();
        voltage.Clear();
        allowUpdates.Clear();
        return;
      }

      hasVoltageMonitor.SetHandler(voltageMonitor.HasVoltageMonitor);
      voltage.SetHandler(voltageMonitor.Voltage);
      // AllowUpdates is bound to the held monitor's own handler, so setting it here turns the
      // monitor's polling on or off.
      allowUpdates.SetHandler(voltageMonitor.AllowUpdates);
    }
    
    /// <summary>
    /// Has a voltage monitor?
    /// </summary>
    public Ixsalin.Core.ISmartHandler<bool> HasVoltageMonitor { get { return this.hasVoltageMonitor; } }
    /// <summary>
    /// The currently set voltage.
    /// </summary>
    public Ixsalin.Core.ISmartHandler<double> Voltage { get { return voltage; } }
    /// <summary>
    /// Should we continue updating this?
    /// </summary>
    public Ixsalin.Core.ISetableSmartHandler<bool> AllowUpdates { get { return allowUpdates; } }
  }
}
