namespace Ixsalin.Image
{
    /// <summary>
    /// Offset and stretch of each colour channel at one moment.
    /// </summary>
    public interface IColourBalanceDetails
    {
        double RedOffset { get; }

        double RedStretch { get; }

        double GreenOffset { get; }

        double GreenStretch { get; }

        double BlueOffset { get; }

        double BlueStretch { get; }
    }
}
