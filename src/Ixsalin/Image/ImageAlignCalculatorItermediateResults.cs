namespace Ixsalin.Image
{
    public class ImageAlignCalculatorItermediateResults : IImageAlignCalculatorItermediateResults
    {
    }
}
