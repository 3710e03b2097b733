namespace Ixsalin.Image
{
    public interface IFocusVCurveInfo
    {
        double FocusPosition { get; }

        double Value { get; }
    }
}
