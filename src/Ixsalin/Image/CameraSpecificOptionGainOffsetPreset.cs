/*
 * Connects one gain/offset preset option of a camera to the Artemis driver and offers helpers that
 * read it as nullable numbers. SetHandle checks whether the camera has the option and, if so,
 * LoadValues pulls the preset flag, gain and offset from the driver. Any change to Gain or Offset
 * triggers OnSetValues, which sends both numbers together and then reloads them. The isUpdating
 * flag keeps that reload from sending again.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{

    public static class ICameraSpecificOptionGainOffsetPresetExtender
    {
        /// <summary>
        /// Returns null when the option is absent, so a Gain sitting at its default of 0 is not
        /// taken for a real setting; with HasOption true and Gain 12 it returns 12.
        /// </summary>
        public static ushort? GetNullableGain(this ICameraSpecificOptionGainOffsetPreset preset)
        {
            if (preset.HasOption.Value)
            {
                return preset.Gain.Value;
            }
            return null;
        }

        public static ushort? GetNullableOffset(this ICameraSpecificOptionGainOffsetPreset preset)
        {
            if (preset.HasOption.Value)
            {
                return preset.Offset.Value;
            }
            return null;
        }
    }

    public class CameraSpecificOptionGainOffsetPreset : BaseListener, ICameraSpecificOptionGainOffsetPreset
    {
        private IArtemisDLL artemisDLL;
        private ushort id;
        private IntPtr handle;
        private SmartHandler<bool> hasOption;
        private SmartHandler<bool> hasPreset;
        private bool isUpdating;

        public CameraSpecificOptionGainOffsetPreset(ushort id, IArtemisDLL artemisDLL)
        {
            this.id = id;
            this.isUpdating = false;
            this.artemisDLL = artemisDLL;
            this.Gain = new SmartHandler<ushort>(0);
            this.Offset = new SmartHandler<ushort>(0);
            this.hasPreset = new SmartHandler<bool>(false);
            this.hasOption = new SmartHandler<bool>(false);
            this.AddListen(this.Gain, this.OnSetValues);
            this.AddListen(this.Offset, this.OnSetValues);
        }

        public void SetHandle(IntPtr handle)
        {
            this.handle = handle;
            this.hasOption.Value = this.artemisDLL.HasCameraSpecificOption(handle, this.id);

            // Unlike the boolean option, a missing option leaves Gain, Offset and HasPreset at
            // their earlier values instead of clearing them.
            if (this.hasOption.Value)
            {
                this.LoadValues();
            }
        }

        private void OnSetValues()
        {
            if (this.handle == IntPtr.Zero)
            {
                return;
            }

            if (this.isUpdating)
            {
                return;
            }

            // Both values go out in one call, so changing Gain and then Offset makes two driver
            // calls, each carrying the pair as it stands. A successful set is followed by a reload
            // to pick up what the camera reports.
            if (this.artemisDLL.CameraSpecificOptionSet(this.handle, this.id, this.Gain.Value, this.Offset.Value) == 0)
            {
                this.LoadValues();
            }
        }

        private void LoadValues()
        {
            if (this.handle == IntPtr.Zero)
            {
                return;
            }
            bool temp_preset;
            ushort temp_gain, temp_offset;
            if (this.artemisDLL.CameraSpecificOptionGet(this.handle, this.id, out temp_preset, out temp_gain, out temp_offset) != 0)
            {
                return;
            }

            // The flag stays set across all three assignments, so the changes made here to Gain
            // and Offset return early in OnSetValues instead of calling the driver again.
            this.isUpdating = true;
            this.hasPreset.Value = temp_preset;
            this.Gain.Value = temp_gain;
            this.Offset.Value = temp_offset;
            this.isUpdating = false;
        }


        public ISmartHandler<bool> HasOption
        {
            get
            {
                return this.hasOption;
            }
        }

        public ISmartHandler<bool> HasPreset
        {
            get
            {
                return this.hasPreset;
            }
        }

        public ISetableSmartHandler<ushort> Gain
        {
            get;
            private set;
        }

        public ISetableSmartHandler<ushort> Offset
        {
            get;
            private set;
        }
    }
}
