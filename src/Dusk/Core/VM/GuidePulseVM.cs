/*
 * Backs a pulse window that exposes the autoguider's full-image start/stop toggle, the four
 * direction pulse toggles from its pulser, and a settings editor over the autoguider.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using static Dusk.Core.Model.PremadeStrings;

namespace Dusk.Core.VM
{
    public class GuidePulseVM : IxsalinWindowVMBase
    {
        public GuidePulseVM(IAutoGuider autoGuider) : base("Pulse", null, false, null)
        {
            TakeImage = autoGuider.TakeFullImageStartStop;

            var pulser = autoGuider.Pulser;
            PulseNorth = pulser.North;
            PulseSouth = pulser.South;
            PulseWest = pulser.West;
            PulseEast = pulser.East;

            Settings = new SettingsEditor(autoGuider, true);

            // Passes false as the visibility for five autoguider settings about calibration,
            // correction and meridian flip, leaving them out of this window's editor.
            Settings.SetVisibilityFunction(() => autoGuider.CalibrationPulseMS, false);
            Settings.SetVisibilityFunction(() => autoGuider.MinPixelMove, false);
            Settings.SetVisibilityFunction(() => autoGuider.CorrectPercent, false);
            Settings.SetVisibilityFunction(() => autoGuider.MeridianFlip, false);
            Settings.SetVisibilityFunction(() => autoGuider.MeridianFlipType, false);
        }

        public ISmartToggle TakeImage { get; }
        public ISmartToggle PulseNorth { get; }
        public ISmartToggle PulseSouth { get; }
        public ISmartToggle PulseWest { get; }
        public ISmartToggle PulseEast { get; }
        public SettingsEditor Settings { get; }
    }
}
