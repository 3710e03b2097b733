/*
 * Focuser helpers: a connection test through the shared connection extender, and a move that
 * stores the target value before performing the set-position action.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class IFocuserExtender
    {
        public static bool IsConnected(this IFocuser focuser)
        {
            return IDeviceConnectionExtender.IsConnected(focuser.Connection);
        }

        public static void GoToPosition(this IFocuser focuser, int position)
        {
            focuser.TargetPosition.Value.Value = position;

            focuser.SetPosition.Perform();
        }
    }
}
