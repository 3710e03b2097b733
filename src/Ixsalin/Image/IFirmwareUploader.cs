using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface IFirmwareUploader
    {
        ISmartHandler<bool> CanUploadFirmare { get; }

        bool UploadFirmware(string file, out ArtemisError error);
    }
}
