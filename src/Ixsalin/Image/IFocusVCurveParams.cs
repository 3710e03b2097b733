namespace Ixsalin.Image
{
    public interface IFocusVCurveParams
    {
        double C { get; }
    }
}
