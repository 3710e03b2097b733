/*
 * Pointer event kinds, with separate press, move and release values per mouse button.
 */
namespace Ixsalin.IxsalinXamarin.Mac {
    public enum TouchActionType {
        Entered,
        LeftPressed,
        LeftMoved,
        LeftReleased,
        Exited,
        Cancelled,
        RightPressed,
        RightMoved,
        RightReleased
    }
}
