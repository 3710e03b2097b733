using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
  /// <summary>
  /// UShort implementation of ICameraSpecificOption.
  /// </summary>
  public class CameraSpecificOptionUShort : Ixsalin.Core.BaseListener, ICameraSpecificOptionUShort
  {
    private IntPtr handle;
    private ushort id;
    private Ixsalin.Core.IArtemisDLL artemisDLL;
    private Ixsalin.Core.SmartHandler<bool> hasOption;
    private Ixsalin.Core.SmartHandlerHolder<ushort> value;
    private bool isUpdating;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="id">CameraSpecificOption id.</param>
    /// <param name="artemisDLL">IArtemisDLL.</param>
    public CameraSpecificOptionUShort(ushort id, Ixsalin.Core.IArtemisDLL artemisDLL)
    {
      this.id = id;
      this.artemisDLL = artemisDLL;
      this.handle = IntPtr.Zero;
      this.hasOption = new Ixsalin.Core.SmartHandler<bool>(false);
      this.value = new Ixsalin.Core.SmartHandlerHolder<ushort>();
      // Any change to Value, including one made from outside, is written through to the camera by
      // SendValue.
      this.AddListen(Value, SendValue);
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
      // Availability is asked of the camera on every handle change, so a new camera may add or
      // drop this option.
      this.hasOption.Value = artemisDLL.HasCameraSpecificOption(handle, this.id);

      // Stays set while values are loaded from the camera, so SendValue does not write the loaded
      // value straight back.
      isUpdating = true;
      if (!hasOption.Value)
      {
        // Clearing leaves Value unbound when the camera lacks the option.
        this.value.Clear();
      }
      else
      {
        ushort valueShort;
        var result = artemisDLL.CameraSpecificOptionGet(handle, this.id, out valueShort);
        // On a failed read the earlier value stays bound.
        if (result == Ixsalin.Core.ArtemisError.OK)
        {
          this.value.SetHandler(new Ixsalin.Core.SmartHandler<ushort>(valueShort));
        }
      }
      isUpdating = false;
    }

    /// <summary>
    /// Writes go nowhere until SetHandle has given a non-zero handle.
    /// </summary>
    private void SendValue()
    {
      if (handle == IntPtr.Zero)
      {
        return;
      }
      if (isUpdating)
      {
        return;
      }

      artemisDLL.CameraSpecificOptionSet(handle, id, Value.Value);
    }

    /// <summary>
    /// Refreshes the value. 
    /// Note: Will not work if camera is currently exposing / reading out.
    /// Property must be set before using.
    /// </summary>
    public void RefreshValue()
    {
      // hasOption starts false, so before SetHandle this returns without calling the camera.
      if (!hasOption.Value)
      {
        return;
      }

      ushort valueShort;
      var result = artemisDLL.CameraSpecificOptionGet(handle, this.id, out valueShort);
      if (result == Ixsalin.Core.ArtemisError.OK)
      {
        // A fresh handler is bound rather than the old one updated, so listeners of the holder see
        // the new value.
        this.value.SetHandler(new Ixsalin.Core.SmartHandler<ushort>(valueShort));
      }
    }
    
    /// <summary>
    /// Does this option exist on the camera?
    /// </summary>
    public Ixsalin.Core.ISmartHandler<bool> HasOption { get { return this.hasOption; } }
    /// <summary>
    /// The ushort value.
    /// </summary>
    public Ixsalin.Core.ISmartHandler<ushort> Value { get { return this.value; } }

  }
  /// <summary>
  /// Empty ICameraSpecificOptionUShort.
  /// </summary>
  public class CameraSpecificOptionUShortEmpty : ICameraSpecificOptionUShort
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public CameraSpecificOptionUShortEmpty()
    {
      this.Value = new Ixsalin.Core.SmartHandler<ushort>(0);
    }
    
    /// <summary>
    /// Does this option exist on the camera?
    /// </summary>
    public Ixsalin.Core.ISmartHandler<bool> HasOption { get { return Ixsalin.Core.SmartHandler.AlwaysFalse; } }
    /// <summary>
    /// The value.
    /// </summary>
    public Ixsalin.Core.ISmartHandler<ushort> Value { get; set; }
  }
  /// <summary>
  /// Holds a camera specific option.
  /// </summary>
  public class CameraSpecificOptionUShortHolder : ICameraSpecificOptionUShort
  {
    private Ixsalin.Core.SmartHandlerHolder<bool> hasOption;
    private Ixsalin.Core.SmartHandlerHolder<ushort> value;
    /// <summary>
    /// Constructor.
    /// </summary>
    public CameraSpecificOptionUShortHolder()
    {
      this.hasOption = new Ixsalin.Core.SmartHandlerHolder<bool>();
      this.value = new Ixsalin.Core.SmartHandlerHolder<ushort>();
    }

    /// <summary>
    /// Clears this instance.
    /// </summary>
    public void Clear()
    {
      // Null unbinds both HasOption and Value.
      Set(null);
    }
    /// <summary>
    /// Sets the passed in instance.
    /// </summary>
    /// <param name="option">A CameraSpecificOption.</param>
    public void Set(ICameraSpecificOptionUShort option)
    {
      if (option == null)
      {
        hasOption.Clear();
        value.Clear();
      }
      else
      {
        // Binds to the given option's own handlers, so later changes to them show through this
        // holder.
        hasOption.SetHandler(option.HasOption);
        value.SetHandler(option.Value);
      }
    }
    /// <summary>
    /// Does this option exist on the camera?
    /// </summary>
    public Ixsalin.Core.ISmartHandler<bool> HasOption { get { return hasOption; } }
    /// <summary>
    /// The ushort value.
    /// </summary>
    public Ixsalin.Core.ISmartHandler<ushort> Value { get { return value; } }
  }
}
