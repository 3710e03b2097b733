/*
 * Camera activity states, with negative one reserved for error.
 */
namespace Ixsalin.Core {
    public enum ArtemisCameraState {
        Error = -1,
        Idle = 0,
        Waiting = 1,
        Exposing = 2,
        Reading = 3,
        Downloading = 4,
        Flushing = 5
    }
}
