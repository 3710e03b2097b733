/*
 * A long-lived IFocuser whose members are holders that can be repointed at another focuser's
 * members, so consumers can bind once and keep that binding when the focuser changes. Set rewires
 * each member in turn. Null clears every holder and returns early.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FocuserHolder : IFocuser
    {
        private SmartActionHolder chooseFocuser;
        private DeviceConnectionHolder deviceConnection;
        private SmartHandlerHolder<int> position;
        private SmartRangeIntHolder targetPosition;
        private SmartActionHolder setPosition;
        private SmartHandlerHolder<bool> isMoving;

        /// <summary>
        /// Builds detached holders; nothing is forwarded until Set is called.
        /// </summary>
        public FocuserHolder()
        {
            chooseFocuser = new SmartActionHolder();
            deviceConnection = new DeviceConnectionHolder();
            position = new SmartHandlerHolder<int>();
            targetPosition = new SmartRangeIntHolder();
            setPosition = new SmartActionHolder();
            isMoving = new SmartHandlerHolder<bool>();
        }

        /// <summary>
        /// Builds the holders through this() first and then wires them; passing null gives a
        /// cleared holder.
        /// </summary>
        public FocuserHolder(IFocuser focuser)
            : this()
        {
            Set(focuser);
        }

        public void Clear()
        {
            Set(null);
        }

        public void Set(IFocuser focuser)
        {
            // Null detaches all six members, including the nested connection holder.
            if(focuser == null)
            {
                chooseFocuser.Clear();
                deviceConnection.Clear();
                position.Clear();
                targetPosition.Clear();
                setPosition.Clear();
                isMoving.Clear();

                // Returning here keeps the wiring below from reading members of a null focuser.
                return;
            }

            // Actions are wired through action holders, the same way the handlers below are wired.
            chooseFocuser.SetAction(focuser.ChooseFocuser);
            deviceConnection.Set(focuser.Connection);
            position.SetHandler(focuser.Position);
            // The target range uses SetFrom, the range holder's wiring method, instead of
            // SetHandler.
            targetPosition.SetFrom(focuser.TargetPosition);
            setPosition.SetAction(focuser.SetPosition);
            isMoving.SetHandler(focuser.IsMoving);
        }

        public ISmartAction ChooseFocuser
        {
            get { return this.chooseFocuser; }
        }

        public IDeviceConnection Connection
        {
            get { return this.deviceConnection; }
        }

        public ISmartHandler<int> Position
        {
            get { return this.position; }
        }

        public ISmartRangeInt TargetPosition
        {
            get { return this.targetPosition; }
        }

        public ISmartAction SetPosition
        {
            get { return this.setPosition; }
        }

        public ISmartHandler<bool> IsMoving
        {
            get { return this.isMoving; }
        }
    }
}
