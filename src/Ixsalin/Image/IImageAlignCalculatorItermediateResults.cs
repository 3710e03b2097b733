namespace Ixsalin.Image
{
    /// <summary>
    /// What an alignment found on its way to the parameters; nothing is read from it.
    /// </summary>
    public interface IImageAlignCalculatorItermediateResults
    {
    }
}
