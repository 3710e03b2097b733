/*
 * Exposes a focuser through a settings editor built over the focuser object and passes on its
 * set-position action, raising a change of HasFocuser whenever the connection status changes.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;

namespace Ixsalin.Image
{
    public class FocuserVM : VMBaseCore
    {
        IFocuser focuser;

        public FocuserVM(IFocuser focuser) : base(null)
        {
            this.focuser = focuser;
            Settings = new SettingsEditor(focuser, true);

            SetPosition = focuser.SetPosition;

            AddFireChange(focuser.Connection.Status, () => HasFocuser);
        }

        public bool HasFocuser
        {
            get
            {
                return focuser.IsConnected();
            }
        }

        public SettingsEditor Settings { get; private set; }

        public ISmartAction SetPosition { get; private set; }
    }
}
