using Ixsalin.Core;
using Ixsalin.Image;
using System;
using System.Threading;
using Ixsalin.IxsalinXamarin.Mac.INDI;
using System.Xml.Linq;

namespace Ixsalin.IxsalinXamarin.Mac.IxsalinINDI
{
    public class IxsalinINDITelescope : BaseTimeListener, ITelescope, IGuiderControl
    {
        private ThreadSafeDeviceConnection deviceConnection;
        private SmartHandler<bool> hasGuiderControl;

        private SmartHandler<bool> canChoose;
        private SmartHandler<bool> canConnect;

        private IxsalinINDIClient client;

        private bool stopPulse;

        public IxsalinINDITelescope(ITimingHelper timing,IxsalinINDIClient client,string deviceName) : base(timing) {
            Device = deviceName;
            this.client = client;

            if (Device.Contains("(guider)")) {
                var split = deviceName.Split('(');
                MountDeviceName = split[0].Trim();
            }
            else {
                MountDeviceName = string.Empty;
            }

            hasGuiderControl = new SmartHandler<bool>(true);

            canChoose = new SmartHandler<bool>(true);
            canConnect = new SmartHandler<bool>();

            deviceConnection = new ThreadSafeDeviceConnection(timing, OnConnect, OnDisconnect);

            stopPulse = false;
        }

        public void Update(INDITextVector vector) {
        }

        public void Update(INDISwitchVector vector) {
            if (vector.Device == MountDeviceName) {
                bool value;
                if (vector.TryGetBool("CONNECT", out value)) {
                    if (value == true) {
                        client.SendMessage(CreateConnectMessage(Device, true));
                    }
                    else {
                        deviceConnection.SetDisconnected();
                    }
                }
            }
            else if (vector.Device == Device) {
                bool value;
                if (vector.TryGetBool("CONNECT", out value)) {
                    if (value == true) {
                        deviceConnection.SetConnected();
                    }
                    else {
                        deviceConnection.SetDisconnected();
                    }
                }
            }
        }

        public void Update(string device, string vector, string name, bool value) {
            if(device == MountDeviceName) {
                if (vector == "CONNECTION" && name == "CONNECT") {
                    if (value) {
                        client.SendMessage(CreateConnectMessage(Device,true));
                    }
                    else {
                        deviceConnection.SetDisconnected();
                    }
                }
            }
            else if(device == Device) {
                if (vector == "CONNECTION" && name == "CONNECT") {
                    if (value) {
                        deviceConnection.SetConnected();
                    }
                    else {
                        deviceConnection.SetDisconnected();
                    }
                }
            }
        }

        public void Update(INDINumberVector vector) {
        }
        public void UpdateNumber(string vector,string name,double value) {
        }
        private void OnConnect() {
            if (Device.Contains("(guider)")) {
                client.SendMessage(CreateConnectMessage(MountDeviceName, true));
            }
            else {
                client.SendMessage(CreateConnectMessage(Device, true));
            }

            deviceConnection.SetConnecting();
        }

        private void OnDisconnect() {
            client.SendMessage(CreateDisconnectMessage(Device, true));

            if(Device.Contains("(guider)")) {
                client.SendMessage(CreateDisconnectMessage(MountDeviceName, true));
            }

            deviceConnection.SetDisconnected();
        }

        #region ITelescope implementation
        public string Device { get; private set; }
        public string MountDeviceName { get; private set; }
        #endregion

        #region IGuiderControl
        public void Guide(GuideDirection direction)
        {
            client.SendMessage(CreateGuideMessage(direction,true));
        }
        public void GuidePort(int nibble) { }
        public void PulseGuide(GuideDirection direction, int ms)
        {
            client.SendMessage(CreateGuideTimeMessage(direction, ms));
            Thread.Sleep(ms);
        }
        public void StopGuiding() {
            client.SendMessage(CreateStopGuidingMessage());
        }
        #endregion
        #region INDI helpers
        private string CreateConnectMessage(string name, bool connect)
        {
            XElement msg = new XElement("newSwitchVector", new XAttribute("device", name), new XAttribute("name", "CONNECTION"),
				new XElement("oneSwitch",new XAttribute("name", "CONNECT"),connect ? "On" : "Off"));

            return msg.ToString();
        }

        private string CreateDisconnectMessage(string name, bool connect)
        {
            XElement msg = new XElement("newSwitchVector", new XAttribute("device", name), new XAttribute("name", "CONNECTION"),
                new XElement("oneSwitch", new XAttribute("name", "DISCONNECT"), connect ? "On" : "Off"));

            return msg.ToString();
        }

        /// <summary>
        /// Milliseconds
        /// </summary>
        /// <returns></returns>
        private string CreateGuideTimeMessage(GuideDirection direction, int ms)
        {
            string ns = string.Empty;
            if (direction == GuideDirection.North || direction == GuideDirection.South) {
                ns = "TELESCOPE_TIMED_GUIDE_NS";
            }
            else if (direction == GuideDirection.East || direction == GuideDirection.West) {
                ns = "TELESCOPE_TIMED_GUIDE_WE";
            }

            string nsms = string.Empty;

            switch (direction) {
                case GuideDirection.North:
                    nsms = "TIMED_GUIDE_N";
                    break;
                case GuideDirection.South:
                    nsms = "TIMED_GUIDE_S";
                    break;
                case GuideDirection.East:
                    nsms = "TIMED_GUIDE_E";
                    break;
                case GuideDirection.West:
                    nsms = "TIMED_GUIDE_W";
                    break;
            }

            XElement msg = new XElement("newNumberVector", new XAttribute("device", Device), new XAttribute("name", ns),
                new XElement("oneNumber", new XAttribute("name", nsms), ms)
            );

            return msg.ToString();
        }

        private string CreateGuideMessage(GuideDirection direction, bool on)
        {
            string ns="";
            if (direction == GuideDirection.North || direction == GuideDirection.South) {
                ns = "TELESCOPE_MOTION_NS";
            }
            else if (direction == GuideDirection.East || direction == GuideDirection.West) {
                ns = "TELESCOPE_MOTION_WE";
            }

            string nsms = string.Empty;

            switch(direction) {
                case GuideDirection.North:
                    nsms = "MOTION_NORTH";
                    break;
                case GuideDirection.South:
                    nsms = "MOTION_SOUTH";
                    break;
                case GuideDirection.East:
                    nsms = "MOTION_EAST";
                    break;
                case GuideDirection.West:
                    nsms = "MOTION_WEST";
                    break;
            }

            XElement msg = new XElement("newSwitchVector", new XAttribute("device", Device), new XAttribute("name", ns),
                new XElement("oneSwitch", new XAttribute("name", nsms), on? "On" : "Off")
                );

            return msg.ToString();
        }

        private string CreateStopGuidingMessage()
        {
            XElement msg = new XElement("newSwitchVector", new XAttribute("device", Device), new XAttribute("name", "TELESCOPE_ABORT_MOTION"),
                new XElement("oneSwitch", new XAttribute("name", "ABORT_MOTION"), "On")
            );

            return msg.ToString();
        }
        #endregion
        #region Overrides
        public override string ToString()
        {
            return Device;
        }
        #endregion
        #region ITelescope implementation
        public ISmartAction ChooseTelescope { get; }

        public IDeviceConnection Connection { get { return deviceConnection; } }

        public ISmartHandler<bool> HasGuiderControl { get { return hasGuiderControl; } }
        #endregion
    }
}
