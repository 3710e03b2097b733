namespace Ixsalin.Image
{
    public interface IExternalFilterWheelConnection
    {
        IFilterWheel ExternalFilterWheel { get; }
    }
}
