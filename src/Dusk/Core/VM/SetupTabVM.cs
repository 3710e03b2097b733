/*
 * Builds the setup tab from the app's equipment manager: its connect toggle plus one device
 * chooser for the main camera and one for the guide camera.
 */
using Dusk.Core.Model;
using Ixsalin.Core;
using Ixsalin.Image;
using Ixsalin.Core.Control;

namespace Dusk.Core.VM
{
    public class SetupTabVM : VMBaseCore
    {
        public SetupTabVM(IDuskApp app) : base(null)
        {
            ConnectDisconnectToggle = app.EquipmentManager.Connection.ConnectToggle;

            {
                var canEdit = new SmartHandler<bool>(false);

                // Both choosers share canEdit, which holds the inverse of the connection state.
                // Devices can be changed only while the equipment is disconnected.
                AddListen(app.EquipmentManager.Connection.IsConnected, (b) =>
                {
                    canEdit.Value = !b;
                }, true);

                MainCameraImagerManagerVM = new ImagerManagerVM(app.EquipmentManager.MainCameraManager, false, canEdit);
                GuideCameraImagerManagerVM = new ImagerManagerVM(app.EquipmentManager.GuideCameraManager, true, canEdit);
            }
        }

        public ISmartToggle ConnectDisconnectToggle { get; }

        public ImagerManagerVM MainCameraImagerManagerVM { get; }

        public ImagerManagerVM GuideCameraImagerManagerVM { get; }
    }
}
