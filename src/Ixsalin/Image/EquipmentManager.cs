/*
 * Groups a main imager and a guide imager under one connection, with a settings file holding an
 * AutoConnect flag. The guide ImagerManager is built with the main one's camera. Connecting turns
 * each imager's connection on and succeeds only when both end up connected; otherwise it reports a
 * per-device error text. A repeating Cycle performs this connect once, after both imagers report
 * they are ready, but only if AutoConnect was set at construction.
 */
using System;
using Ixsalin.Core;
using System.IO;
using System.Text;

namespace Ixsalin.Image
{
    public class EquipmentManagerSettings : BaseListener, IEquipmentManagerSettings
    {
        /// <summary>
        /// AutoConnect starts as false before the settings file is registered on this object.
        /// </summary>
        public EquipmentManagerSettings(string settingsDir)
        {
            AutoConnect = new SmartHandler<bool>(false);

            AddSaveFile(this, Path.Combine(settingsDir, "Equipment.txt"), true);
        }

        public ISetableSmartHandler<bool> AutoConnect { get; private set; }
    }

    public class EquipmentManager : BaseTimeListener, IEquipmentManager
    {
        public EquipmentManager(ITimingHelper timing, string dataDir, string settingsDir, string appName, IArtemisDLL dll, IComponentFactory componentFactory, IOSHelperImage osHelper, IIxsalinMemoryMappedFileFactory mmfFactory)
        : base(timing)
        {
            string equipDir = Path.Combine(settingsDir, "Equipment");
            MainCameraManager = AddChild(new ImagerManager(timing, dll, dataDir, Path.Combine(equipDir, "MainImager"), appName, componentFactory, osHelper, mmfFactory));
            GuideCameraManager = AddChild(new ImagerManager(timing, dll, dataDir, Path.Combine(equipDir, "GuideImager"), appName, componentFactory, osHelper, mmfFactory, MainCameraManager.Camera));
            connection = new DeviceConnection(Connect, Disconnect);
            Settings = AddChild(new EquipmentManagerSettings(equipDir));

            // AutoConnect is read only here; when it is off, Cycle never connects, and changing it
            // later does not re-arm the automatic connect.
            autoConnectDone = !Settings.AutoConnect.Value;
            AddRepeat(Cycle, "EquipmentManager-Cycle");
        }

        private void Cycle()
        {
            if (autoConnectDone)
            {
                return;
            }

            // Both imagers must be ready in the same cycle; until then the check repeats.
            bool main = MainCameraManager.ReadyToConnect();
            bool guide = GuideCameraManager.ReadyToConnect();
            if (!main || !guide)
            {
                return;
            }

            // Switches the combined connection's toggle on; the flag is set afterwards whatever
            // the result, so a failed attempt is not retried.
            Connection.ConnectToggle.DoOn();
            autoConnectDone = true;
        }

        private void Connect()
        {
            IDeviceConnection main = MainCameraManager.Connection;
            IDeviceConnection guide = GuideCameraManager.Connection;
            // Both connections are switched on, even if the first one fails.
            main.ConnectToggle.DoOn();
            guide.ConnectToggle.DoOn();
            if (main.IsConnected() && guide.IsConnected())
            {
                connection.SetConnected();
            }
            else
            {
                // The error text holds one block per imager separated by a blank line, e.g. "Main
                // Camera" followed by a tab-indented Camera line with its connection printout,
                // then "Guide Camera" with "OK".
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(PrintError("Main Camera", MainCameraManager, false));
                sb.AppendLine(string.Empty);
                sb.AppendLine(PrintError("Guide Camera", GuideCameraManager, true));
                connection.SetFailedToConnect(sb.ToString());
            }
        }

        private void Disconnect()
        {
            // Both imagers are switched off before the shared connection is marked disconnected.
            MainCameraManager.Connection.ConnectToggle.DoOff();
            GuideCameraManager.Connection.ConnectToggle.DoOff();
            connection.SetDisconnected();
        }

        /// <summary>
        /// Reports only components that are configured and not connected. Configured means a camera
        /// not named No Camera, or a filter wheel, focuser or (for the guide imager only) guider
        /// whose type is not None. When none of them fails, the block reads OK.
        /// </summary>
        private string PrintError(string name, IImagerManager imager, bool includeGuider)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(name);

            bool isOk = true;
            if (imager.CameraManager.Camera.Name.Value != "No Camera")
            {
                if (imager.Camera.Connection.Status.Value != DeviceConnectionStatus.Connected)
                {
                    isOk = false;
                    sb.AppendLine(string.Format("\tCamera\t{0}", imager.Camera.Connection.Print()));
                }
            }
            if (imager.FilterWheelManager.Type.Value != FilterWheelSource.None)
            {
                if (imager.FilterWheel.Connection.Status.Value != DeviceConnectionStatus.Connected)
                {
                    isOk = false;
                    sb.AppendLine(string.Format("\tFilterwheel\t{0}", imager.FilterWheel.Connection.Print()));
                }
            }
            if (imager.FocuserManager.Type.Value != FocuserType.None)
            {
                if (imager.Focuser.Connection.Status.Value != DeviceConnectionStatus.Connected)
                {
                    isOk = false;
                    sb.AppendLine(string.Format("\tFocuser\t{0}", imager.Focuser.Connection.Print()));
                }
            }
            if (includeGuider)
            {
                if (imager.GuiderManager.Type.Value != GuiderControlSource.None)
                {
                    if (imager.Guider.Connection.Status.Value != DeviceConnectionStatus.Connected)
                    {
                        isOk = false;
                        sb.AppendLine(string.Format("\tGuider\t{0}", imager.Guider.Connection.Print()));
                    }
                }
            }
            if (isOk)
            {
                sb.AppendLine("\tOK");
            }
            return sb.ToString();
        }

        public IDeviceConnection Connection
        {
            get { return connection; }
        }

        public IImagerManager MainCameraManager { get; private set; }

        public IImagerManager GuideCameraManager { get; private set; }

        public IImager MainImager { get { return MainCameraManager; } }

        public IImager GuideImager { get { return GuideCameraManager; } }

        public IEquipmentManagerSettings Settings { get; private set; }

        private DeviceConnection connection;
        private bool autoConnectDone;
    }

}
