/*
 * Exposes a DORVILIA camera's gain mode as a 0/1 range through the ICameraGain properties.
 * SetHandle asks the DLL whether the mode can be set. If so, it seeds the range from the camera's
 * current mode and stores the handle. Otherwise it clears the handle and empties all four ranges.
 * A change to any of the four range values runs SetGain, which writes the mode back while a handle
 * is set.
 */
namespace Ixsalin.Image
{
  /// <summary>
  /// DORVILIACameraGain implementation.
  /// </summary>
  public class DORVILIACameraGain : Ixsalin.Core.BaseListener, ICameraGain
  {
    private Ixsalin.Core.DORVILIA.IQSIDLL dll;
    /// <summary>
    /// Zero means no usable camera, and SetGain does nothing while it is zero.
    /// </summary>
    private uint handle;

    private Ixsalin.Core.SmartHandler<bool> hasGainControl;
    /// <summary>
    /// Each range sits in a holder so SetHandle can swap its content while the listeners added in
    /// the constructor stay attached.
    /// </summary>
    private Ixsalin.Core.SmartRangeIntHolder gain;
    private Ixsalin.Core.SmartRangeIntHolder previewGain;
    private Ixsalin.Core.SmartRangeIntHolder offset;
    private Ixsalin.Core.SmartRangeIntHolder previewOffset;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dll">IQSIDLL.</param>
    public DORVILIACameraGain(Ixsalin.Core.DORVILIA.IQSIDLL dll)
    {
      this.dll = dll;

      this.hasGainControl = new Ixsalin.Core.SmartHandler<bool>(false);
      this.gain = new Ixsalin.Core.SmartRangeIntHolder(new Ixsalin.Core.SmartRangeIntEmpty());
      this.previewGain = new Ixsalin.Core.SmartRangeIntHolder(new Ixsalin.Core.SmartRangeIntEmpty());
      this.offset = new Ixsalin.Core.SmartRangeIntHolder(new Ixsalin.Core.SmartRangeIntEmpty());
      this.previewOffset = new Ixsalin.Core.SmartRangeIntHolder(new Ixsalin.Core.SmartRangeIntEmpty());

      this.AddListen(this.Gain.Value, SetGain);
      this.AddListen(this.Offset.Value, SetGain);
      this.AddListen(this.PreviewGain.Value, SetGain);
      this.AddListen(this.PreviewOffset.Value, SetGain);
    }

    private void SetGain()
    {
      if (handle == 0)
      {
        return;
      }

      // Only Gain is read. A value of 0 sends mode 0, and any other value, for example 1, sends
      // mode 1.
      dll.SetGainMode(handle, (Ixsalin.Core.DORVILIA.DORVILIA_GainMode)(this.Gain.Value.Value == 0 ? 0 : 1));
    }

    /// <summary>
    /// Sets the camera handle.
    /// Must be set before properties are used.
    /// </summary>
    /// <param name="handle">The camera handle.</param>
    public void SetHandle(uint handle)
    {
      bool hasGain;
      var r = dll.GetCanSetGainMode(handle, out hasGain);
      // If the capability query itself fails, nothing changes, including the stored handle.
      if (!r)
      {
        return;
      }
      this.hasGainControl.Value = new Ixsalin.Core.SmartHandler<bool>(hasGain);
      if (this.HasGainControl.Value)
      {
        Ixsalin.Core.DORVILIA.DORVILIA_GainMode gain;
        dll.GetGainMode(handle, out gain);
        this.handle = handle;
        {
          // The range is rebuilt from the mode read back from the camera, so it reflects the
          // device's current setting.
          this.gain.SetFrom(Ixsalin.Core.SmartRangeInt.CreateLinear(0, 1, (int)gain, 1));
        }
        this.handle = handle;
      }
      else
      {
        // Without gain control the handle is cleared, so later value changes are not sent.
        this.handle = 0;
        this.gain.SetFrom(new Ixsalin.Core.SmartRangeIntEmpty());
        this.offset.SetFrom(new Ixsalin.Core.SmartRangeIntEmpty());
        this.previewGain.SetFrom(new Ixsalin.Core.SmartRangeIntEmpty());
        this.previewOffset.SetFrom(new Ixsalin.Core.SmartRangeIntEmpty());
      }
    }
    /// <summary>
    /// HasGainControl 
    /// </summary>
    public Ixsalin.Core.ISmartHandler<bool> HasGainControl { get { return this.hasGainControl; } }
    /// <summary>
    /// Gain 
    /// </summary>
    public Ixsalin.Core.ISmartRangeInt Gain { get { return this.gain; } }
    /// <summary>
    /// PreviewGain 
    /// </summary>
    public Ixsalin.Core.ISmartRangeInt PreviewGain { get { return this.previewGain; } }
    /// <summary>
    /// Offset 
    /// </summary>
    public Ixsalin.Core.ISmartRangeInt Offset { get { return this.offset; } }
    /// <summary>
    /// PreviewOffset 
    /// </summary>
    public Ixsalin.Core.ISmartRangeInt PreviewOffset { get { return this.previewOffset; } }
  }
}
