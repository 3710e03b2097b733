namespace Ixsalin.Core
{
    /// <summary>
    /// Statistics of a set of values.
    /// </summary>
    public interface IStats
    {
        /// <summary>
        /// Number of values.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Minimum value.
        /// </summary>
        double Min { get; }

        /// <summary>
        /// Maximum value.
        /// </summary>
        double Max { get; }

        /// <summary>
        /// Mean of the values.
        /// </summary>
        double Mean { get; }

        /// <summary>
        /// Variance of the values.
        /// </summary>
        double Variance { get; }

        /// <summary>
        /// Standard deviation of the values.
        /// </summary>
        double SD { get; }
    }
}
