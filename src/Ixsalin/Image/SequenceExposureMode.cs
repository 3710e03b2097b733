namespace Ixsalin.Image
{
    public enum SequenceExposureMode
    {
        Light = 0,
        Dark = 1
    }
}
