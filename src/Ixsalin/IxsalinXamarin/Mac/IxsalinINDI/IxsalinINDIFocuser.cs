/*
 * Represents one INDI focuser device by name. Incoming switch and number vectors update its
 * connection toggle, its current position and its target range. Outgoing commands are built as
 * INDI XML strings and sent through the client. A move runs through SetPosition: it reads the
 * target range value, takes the difference from the last reported position, then sends a
 * FOCUS_MOTION direction switch followed by an unsigned REL_FOCUS_POSITION step count. Connect and
 * disconnect go through the device connection object, whose callbacks send the switch message
 * first and then mark the state.
 */
using System;
using System.Xml.Linq;
using Ixsalin.IxsalinXamarin.Mac.INDI;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.IxsalinXamarin.Mac.IxsalinINDI
{
    public class IxsalinINDIFocuser : IFocuser
    {
        public String Device { get; private set; }

        private IxsalinINDIClient client;
        /// <summary>
        /// Last absolute position reported by the device, rounded to int; SendPosition measures
        /// every move from this value.
        /// </summary>
        private ThreadSafeSmartHandler<int> position;
        /// <summary>
        /// Starts as a linear range built with arguments 0, 1, 0, 1 until a FOCUS_ABSOLUTE_POSITION
        /// definition calls SetLinear with the device's min, max, value and step.
        /// </summary>
        private ThreadSafeSmartRangeInt targetPosition;
        private ThreadSafeDeviceConnection deviceConnection;

        public IxsalinINDIFocuser(ITimingHelper timing, IxsalinINDIClient client, String deviceName)
        {
            this.client = client;
            this.Device = deviceName;
            this.position = new ThreadSafeSmartHandler<int>(timing, 0);
            this.deviceConnection = new ThreadSafeDeviceConnection(timing, OnConnect, OnDisconnect);
            this.targetPosition = ThreadSafeSmartRangeInt.CreateLinear(timing, 0, 1, 0, 1);
            // The lambda reads the target range value when the action runs, not when the focuser
            // is constructed.
            this.SetPosition = new SmartAction(() => SendPosition(TargetPosition.Value.Value));
        }

        /// <summary>
        /// Turns an absolute target into a relative move. For example, current 1000 and target 1200
        /// give a diff of 200, so FOCUS_OUTWARD is sent, then 200. A target of 900 gives -100, so
        /// FOCUS_INWARD is sent, then 100. A diff of 0 takes the inward branch and sends 0.
        /// </summary>
        public void SendPosition(double targetPosition)
        {
            int currentPosition = this.position.Value;
            double diff = targetPosition - currentPosition;

            if (diff > 0)
            {
                client.SendMessage(CreateDirectionMessage(FocuserDirection.Outward));
            }

            else
            {
                client.SendMessage(CreateDirectionMessage(FocuserDirection.Inward));
            }
            // The step count is sent without sign, so the direction switch sent just before it is
            // the only place the direction appears.
            client.SendMessage(CreatePositionMessage(diff));
        }

        public void Update(INDITextVector vector)
        {

        }

        /// <summary>
        /// Only the CONNECT switch is read, and its state is copied into the connection toggle.
        /// </summary>
        public void Update(INDISwitchVector vector)
        {
            bool connect;
            if (vector.TryGetBool("CONNECT", out connect))
            {
                if (connect)
                {
                    Connection.ConnectToggle.DoOn();
                }
                else
                {
                    Connection.ConnectToggle.DoOff();
                }
            }
        }

        /// <summary>
        /// Same as the vector overload, but for a single oneSwitch value matched by vector and
        /// switch name.
        /// </summary>
        public void UpdateSwitch(string vector, string name, bool value)
        {
            if (vector == "CONNECTION" && name == "CONNECT")
            {
                if (value)
                {
                    Connection.ConnectToggle.DoOn();
                }
                else
                {
                    Connection.ConnectToggle.DoOff();
                }
            }
        }

        /// <summary>
        /// A FOCUS_ABSOLUTE_POSITION definition resets the target range bounds, value and step, and
        /// also the current position, each rounded through Equation.ClosestInt.
        /// </summary>
        public void Update(INDINumberVector vector)
        {
            INDINumber n;
            if (vector.TryGetNumber("FOCUS_ABSOLUTE_POSITION", out n))
            {
                this.targetPosition.SetLinear(Equation.ClosestInt(n.min), Equation.ClosestInt(n.max), Equation.ClosestInt(n.value), Equation.ClosestInt(n.step));
                this.position.Value = Equation.ClosestInt(n.value);
            }
        }

        /// <summary>
        /// Only the current position changes here; the target range keeps whatever value was last
        /// set.
        /// </summary>
        public void Update(String vector, String name, double value)
        {
            if (vector == "ABS_FOCUS_POSITION" && name == "FOCUS_ABSOLUTE_POSITION")
            {
                this.position.Value = Equation.ClosestInt(value);
            }       
        }

        /// <summary>
        /// The message is sent before the connection is marked connected.
        /// </summary>
        private void OnConnect()
        {
            client.SendMessage(CreateConnectMessage(true));
            this.deviceConnection.SetConnected();
        }

        /// <summary>
        /// Disconnecting turns the DISCONNECT switch On rather than turning CONNECT Off.
        /// </summary>
        private void OnDisconnect()
        {
            client.SendMessage(CreateDisconnectMessage(true));
            this.deviceConnection.SetDisconnected();
        }
        private string CreateConnectMessage(bool connect)
        {
            return new XElement("newSwitchVector",
                                new XAttribute("device", Device), new XAttribute("name", "CONNECTION"),
                                new XElement("oneSwitch", new XAttribute("name", "CONNECT"), connect ? "On" : "Off")).ToString();
        }

        private string CreateDisconnectMessage(bool connect)
        {
            return new XElement("newSwitchVector",
                                new XAttribute("device", Device), new XAttribute("name", "CONNECTION"),
                                new XElement("oneSwitch", new XAttribute("name", "DISCONNECT"), connect ? "On" : "Off")).ToString();
        }

        private string CreateDirectionMessage(FocuserDirection direction)
        {
            return new XElement("newSwitchVector",
                                new XAttribute("device", Device), new XAttribute("name", "FOCUS_MOTION"),
                                new XElement("oneSwitch", new XAttribute("name", direction == FocuserDirection.Inward ? "FOCUS_INWARD" : "FOCUS_OUTWARD"), "On")).ToString();
        }

        /// <summary>
        /// The magnitude alone is sent, so -250 becomes 250.
        /// </summary>
        private string CreatePositionMessage(double dx)
        {

            if (dx < 0)
            {
                dx = dx * -1;
            }
            return new XElement("newNumberVector",
                                new XAttribute("device", Device), new XAttribute("name", "REL_FOCUS_POSITION"),
                                new XElement("oneNumber", new XAttribute("name", "FOCUS_RELATIVE_POSITION"), dx)).ToString();
        }

        public override string ToString()
        {
            return Device;
        }

        #region IFocuser implementation

        public IDeviceConnection Connection { get { return deviceConnection; } }

        public ISmartAction ChooseFocuser {  get { return SmartAction.Empty; } }

        public ISmartHandler<int> Position { get { return position; } }


        public ISmartRangeInt TargetPosition { get { return targetPosition; } }


        public ISmartAction SetPosition { get; private set; }


        public ISmartHandler<bool> IsMoving { get { return SmartHandler.AlwaysFalse; } }



        #endregion
    }
}
