/*
 * Wraps a camera amplifier switch in a toggle and offers two other forms of the same interface.
 * AmpControl's toggle calls the DLL's Amplifier with the handle last given to SetHandle.
 * AmpControlEmpty has a toggle labelled only "Off". AmpControlHolder keeps one toggle object that
 * forwards to whichever control was last passed to Set.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Image
{
    public class AmpControl : IAmpControl
    {
        /// <summary>
        /// Static, so one setting covers every AmpControl. When true, SetHandle switches the
        /// amplifier on as soon as a handle arrives.
        /// </summary>
        public static bool TurnAmpOnWhenConnected;
        private IntPtr handle;
        private IArtemisDLL dll;

        public AmpControl(IArtemisDLL dll)
        {
            this.dll = dll;
            this.handle = IntPtr.Zero;
            // AmpOn and AmpOff read the handle field when they run, so a toggle used before
            // SetHandle passes IntPtr.Zero to the DLL.
            this.OnOffAmp = new SmartToggle(AmpOn, "Switch Amp On", AmpOff, "Switch Amp Off");
        }

        private void AmpOn()
        {
            dll.Amplifier(handle, true);
        }
        private void AmpOff()
        {
            dll.Amplifier(handle, false);
        }

        public void SetHandle(IntPtr handle)
        {
            // The handle is stored before DoOn so the automatic switch-on goes to the new device.
            this.handle = handle;
            //turn amp on
            if (TurnAmpOnWhenConnected)
                OnOffAmp.DoOn();
        }

        public ISmartToggle OnOffAmp { get; private set; }
    }

    public class AmpControlEmpty : IAmpControl
    {
        private static IAmpControl empty = new AmpControlEmpty();
        public static IAmpControl Empty { get { return empty; } }

        public AmpControlEmpty()
        {
            OnOffAmp = new SmartToggle("Off");
        }

        public ISmartToggle OnOffAmp { get; private set; }
    }

    public class AmpControlHolder : IAmpControl
    {
        private SmartToggleHolder onOffAmp;

        public AmpControlHolder()
        {
            this.onOffAmp = new SmartToggleHolder();
        }

        public void Clear()
        {
            Set(null);
        }
        public void Set(IAmpControl ampControl)
        {
            // A null control clears the forwarding toggle instead of binding it.
            if (ampControl == null)
            {
                onOffAmp.Clear();
                return;
            }
            this.onOffAmp.Set(ampControl.OnOffAmp);
        }

        public ISmartToggle OnOffAmp { get { return onOffAmp; } }
    }
}
