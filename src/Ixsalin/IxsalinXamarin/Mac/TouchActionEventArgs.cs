using System;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac {
    /// <summary>
    /// What happened to the pointer and where, in the coordinates of the element the effect is on.
    /// </summary>
    public class TouchActionEventArgs : EventArgs {
        public TouchActionEventArgs(TouchActionType type, Point location) {
            Type = type;
            Location = location;
        }

        public TouchActionType Type { get; private set; }

        public Point Location { get; private set; }
    }
}
