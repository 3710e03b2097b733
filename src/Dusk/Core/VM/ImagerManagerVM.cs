/*
 * Presents one imager's device choices for setup: cameras, filter wheels, focusers and guide
 * telescopes, plus settings editors for the filter wheel, focuser and guider managers. Each list
 * is an observable copy of a manager's collection, rebuilt by an Update method whenever that
 * collection changes. Every selected item is stored in the manager itself and is only passed
 * through here. The Show flags come from each manager's type, and CanEdit mirrors a handler passed
 * in by the owner.
 */
using Ixsalin.Core;
using Ixsalin.Image;
using System.Collections.ObjectModel;

namespace Dusk.Core.VM
{
    public class ImagerManagerVM : VMBaseCore
    {
        IImagerManager deviceManager;
        ObservableCollection<IDevice> cameraDevices;
        ObservableCollection<IDevice> filterWheelDevices;
        /// <summary>
        /// Shared with the caller, which decides when editing is allowed. This view model only
        /// reads it.
        /// </summary>
        ISmartHandler<bool> canEdit;

        public ImagerManagerVM(IImagerManager deviceManager, bool showGuider, ISmartHandler<bool> canEdit) : base(null)
        {
            this.deviceManager = deviceManager;
            this.canEdit = canEdit;

            cameraDevices = new ObservableCollection<IDevice>();
            filterWheelDevices = new ObservableCollection<IDevice>();
            Focusers = new ObservableCollection<IFocuser>();
            Telescopes = new ObservableCollection<ITelescope>();
            // The same class serves both imagers. showGuider picks the title and is also exposed
            // as ShowGuider.
            Title = showGuider ? "Guide Camera" : "Main Camera";

            // UpdateDevices is registered on both the camera manager and the filter wheel device
            // manager, so a change in either one rebuilds both lists.
            AddListen(deviceManager.CameraManager, UpdateDevices, true);
            AddFireChange(deviceManager.CameraManager.SelectedDevice, () => SelectedCamera);

            var fw = deviceManager.FilterWheelManager;
            FilterWheelSettings = new Ixsalin.Core.Control.SettingsEditor(fw, true);
            AddListen(fw.DeviceManager, UpdateDevices, true);
            AddFireChange(fw.DeviceManager.SelectedDevice, () => SelectedFilterWheel);
            AddFireChange(fw.Type, () => ShowFilterWheelDevices);

            AddListen(deviceManager.FocuserManager.Focusers, UpdateFocusers, true);
            FocuserSettings = new Ixsalin.Core.Control.SettingsEditor(deviceManager.FocuserManager, true);
            AddFireChange(deviceManager.FocuserManager.Type, () => ShowChooseFocuser);

            AddListen(deviceManager.GuiderManager.Telescopes, UpdateTelescopes, true);

            ShowGuider = showGuider;
            GuiderSettings = new Ixsalin.Core.Control.SettingsEditor(deviceManager.GuiderManager, true);
            AddFireChange(deviceManager.GuiderManager.Type, () => ShowChooseGuider);

            AddFireChange(canEdit, () => CanEdit);
        }

        /// <summary>
        /// Each selection lives in a manager, not in these lists. It is read before the clear and
        /// written back after the refill. Anything the setter received while a list was empty or
        /// partly filled is then replaced by the earlier choice.
        /// </summary>
        void UpdateDevices()
        {
            var lastSelected = SelectedCamera;
            cameraDevices.Clear();
            foreach (var d in deviceManager.CameraManager) { cameraDevices.Add(d); }
            SelectedCamera = lastSelected;
            var lastSelectedFW = SelectedFilterWheel;
            filterWheelDevices.Clear();
            foreach (var d in deviceManager.FilterWheelManager.DeviceManager) { filterWheelDevices.Add(d); }
            SelectedFilterWheel = lastSelectedFW;
        }

        /// <summary>
        /// UpdateFocusers and UpdateTelescopes follow the same save, rebuild and restore order as
        /// UpdateDevices, each for its single list.
        /// </summary>
        void UpdateFocusers()
        {
            var lastSelected = SelectedFocuser;
            Focusers.Clear();
            foreach (var f in deviceManager.FocuserManager.Focusers) { Focusers.Add(f); }
            SelectedFocuser = lastSelected;
        }

        void UpdateTelescopes()
        {
            var lastSelected = SelectedTelescope;
            Telescopes.Clear();
            foreach (var t in deviceManager.GuiderManager.Telescopes) { Telescopes.Add(t); }
            SelectedTelescope = lastSelected;
        }

        public string Title { get; }

        #region Camera
        public ObservableCollection<IDevice> CameraDevices
        {
            get
            {
                return cameraDevices;
            }
        }

        /// <summary>
        /// Reads and writes go straight to the camera manager's selected-device handler, which the
        /// constructor pairs with this property.
        /// </summary>
        public IDevice SelectedCamera
        {
            get
            {
                return deviceManager.CameraManager.SelectedDevice.Value;
            }

            set
            {
                deviceManager.CameraManager.SelectedDevice.Value = value;
            }
        }
        #endregion

        #region Filter Wheel
        public Ixsalin.Core.Control.SettingsEditor FilterWheelSettings { get; }

        public bool ShowFilterWheelDevices
        {
            get
            {
                // True only when the filter wheel source is External. The constructor pairs the
                // source type handler with this property.
                return deviceManager.FilterWheelManager.Type.Value == FilterWheelSource.External;
            }
        }

        public ObservableCollection<IDevice> FilterWheelDevices
        {
            get
            {
                return filterWheelDevices;
            }
        }

        public IDevice SelectedFilterWheel {
            get
            {
                return deviceManager.FilterWheelManager.DeviceManager.SelectedDevice.Value;
            }

            set
            {
                deviceManager.FilterWheelManager.DeviceManager.SelectedDevice.Value = value;
            }
        }
        #endregion

        #region Focuser
        public ObservableCollection<IFocuser> Focusers { get; }

        public IFocuser SelectedFocuser
        {
            get
            {
                return deviceManager.FocuserManager.SelectedFocuser.Value;
            }

            set
            {
                deviceManager.FocuserManager.SelectedFocuser.Value = value;
            }
        }

        public Ixsalin.Core.Control.SettingsEditor FocuserSettings { get; }

        /// <summary>
        /// A chooser only shows for the external focuser type.
        /// </summary>
        public bool ShowChooseFocuser
        {
            get
            {
                // True only for the Other focuser type.
                return deviceManager.FocuserManager.Type.Value == FocuserType.Other;
            }
        }

        /// <summary>
        /// Re-read on each access, so it follows whatever focuser the manager holds at that time.
        /// </summary>
        public ISmartAction ChooseFocuser { get { return deviceManager.FocuserManager.Focuser.ChooseFocuser; } }
        #endregion

        #region Guider
        public ObservableCollection<ITelescope> Telescopes { get; }

        public ITelescope SelectedTelescope
        {
            get
            {
                return deviceManager.GuiderManager.SelectedTelescope.Value;
            }

            set
            {
                deviceManager.GuiderManager.SelectedTelescope.Value = value;
            }
        }

        public bool ShowGuider { get; }

        public Ixsalin.Core.Control.SettingsEditor GuiderSettings { get; }

        public bool ShowChooseGuider
        {
            get
            {
                // True only when the guider control source is Telescope.
                return deviceManager.GuiderManager.Type.Value == GuiderControlSource.Telescope;
            }
        }

        public ISmartAction ChooseGuider { get { return deviceManager.GuiderManager.ChooseTelescope; } }
        #endregion

        /// <summary>
        /// Reads the shared handler passed to the constructor.
        /// </summary>
        public bool CanEdit { get { return canEdit.Value; } }
    }
}
