/*
 * Result codes for camera calls; OK is first, so it is 0 and default(ArtemisError) equals OK.
 */
namespace Ixsalin.Core
{
    public enum ArtemisError
    {
        OK,
        InvalidParameters,
        NotConnected,
        NotImplemented,
        NoResponse,
        InvalidFunction,
        NotInitialized,
        OperationFailed,
        InvalidPassword
    }
}
