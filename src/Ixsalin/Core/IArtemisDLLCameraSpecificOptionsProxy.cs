/*
 * Per-camera options keyed by a ushort id; reads also report actualLength beside the requested
 * dataLength.
 */
namespace Ixsalin.Core
{
    public interface IArtemisDLLCameraSpecificOptionsProxy
    {
        bool HasCameraSpecificOption(ushort id);
        ArtemisError CameraSpecificOptionGetData(ushort id, out IArray<byte> data, int dataLength, out int actualLength);
        ArtemisError CameraSpecificOptionSetData(ushort id, IArray<byte> data, int dataLength);
    }
}
