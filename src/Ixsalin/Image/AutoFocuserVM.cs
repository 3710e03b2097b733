/*
 * Exposes an autofocuser through a settings editor built over the autofocuser object itself, with
 * the visibility of its HFR, central position and manual focus FWHM entries set to false.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;

namespace Ixsalin.Image
{
    public class AutoFocuserVM : VMBaseCore
    {
        IAutoFocuser autoFocuser;

        public AutoFocuserVM(IAutoFocuser autoFocuser) : base(null)
        {
            this.autoFocuser = autoFocuser;

            Settings = new SettingsEditor(autoFocuser, true);

            Settings.SetVisibilityFunction(() => autoFocuser.HFR, false);
            Settings.SetVisibilityFunction(() => autoFocuser.CentralPosition, false);
            Settings.SetVisibilityFunction(() => autoFocuser.ManualFocusFWHM, false);
        }

        public SettingsEditor Settings { get; private set; }
    }
}
