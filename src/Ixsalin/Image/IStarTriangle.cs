namespace Ixsalin.Image
{
    public interface IStarTriangle
    {
        double Length { get; }
    }
}
