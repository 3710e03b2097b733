/*
 * Inert focuser used where no focuser is present. It uses the empty action and range placeholders,
 * an always-false moving flag, the shared empty connection and an empty FocuserID. One shared
 * instance is exposed as App.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class FocuserEmpty : IFocuser
    {
        /// <summary>
        /// Created once and shared by every caller of App.
        /// </summary>
        private static IFocuser app = new FocuserEmpty();

        public static IFocuser App
        {
            get
            {
                return app;
            }
        }

        public FocuserEmpty()
        {
            // Both actions use the shared SmartAction.Empty.
            ChooseFocuser = SmartAction.Empty;
            Position = new SmartHandler<int>();
            TargetPosition = SmartRangeInt.Empty;
            SetPosition = SmartAction.Empty;
            // Uses the shared always-false handler, the same one DeviceConnectionEmpty uses for
            // IsConnected.
            IsMoving = SmartHandler.AlwaysFalse;
            FocuserID = new SmartHandler<string>(string.Empty);
        }

        public ISmartAction ChooseFocuser
        {
            get;
            private set;
        }

        public IDeviceConnection Connection
        {
            get { return DeviceConnection.Empty; }
        }

        public ISmartHandler<int> Position
        {
            get;
            private set;
        }

        public ISmartRangeInt TargetPosition
        {
            get;
            private set;
        }

        public ISmartAction SetPosition
        {
            get;
            private set;
        }

        public ISmartHandler<bool> IsMoving
        {
            get;
            private set;
        }

        /// <summary>
        /// The one settable member; it starts as an empty string.
        /// </summary>
        public ISetableSmartHandler<string> FocuserID
        {
            get;
            private set;
        }

        /// <summary>
        /// Display text for the no-focuser case.
        /// </summary>
        public override string ToString()
        {
            return "None";
        }
    }
}
