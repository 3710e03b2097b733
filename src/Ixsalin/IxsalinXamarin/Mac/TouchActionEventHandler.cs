/*
 * Event handler signature receiving the sender and touch action details.
 */
namespace Ixsalin.IxsalinXamarin.Mac {
    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);
}
