/*
 * Connection lifecycle states, numbered from one, so default zero names no state.
 */
namespace Ixsalin.Core {
    public enum ArtemisCameraConnectionState {
        Connecting = 1,
        Connected = 2,
        ConnectFailed = 3,
        Suspended = 4,
        Unknown = 5
    }
}
