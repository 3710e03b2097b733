namespace Ixsalin.Image
{
    public interface IExposureSettings : IExposureSettingsDetails
    {
    }
}
