/*
 * Connection helpers that read only the current status and message. They provide a Connected test,
 * a check that also builds a tab-separated report line, and a short printable status.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public static class IDeviceConnectionExtender
    {
        public static bool IsConnected(this IDeviceConnection connection)
        {
            // Reads Status directly rather than the IsConnected handler.
            return connection.Status.Value == DeviceConnectionStatus.Connected;
        }

        public static bool CheckConnected(this IDeviceConnection connection, string name, out string error)
        {
            var status = connection.Status.Value;

            if(status == DeviceConnectionStatus.Connected)
            {
                // Success still fills error, with the name, a tab and the status.
                error = string.Format("{0}\t{1}", name, status);

                return true;
            }

            // Failure adds the stored message, e.g. the name, FailedToConnect and the error text,
            // separated by tabs.
            error = string.Format("{0}\t{1}\t{2}", name, status, connection.ErrorMessage.Value);

            return false;
        }

        public static string Print(this IDeviceConnection connection)
        {
            var status = connection.Status.Value;

            // Only FailedToConnect appends the message; NotConnected and Connecting print the
            // status alone.
            if(status == DeviceConnectionStatus.FailedToConnect)
            {
                return string.Format("{0}\t{1}", status, connection.ErrorMessage.Value);
            }
            else
            {
                return string.Format("{0}", status);
            }
        }
    }
}
