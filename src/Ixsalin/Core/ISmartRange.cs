using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a number smart handler that has minimum and maximum values.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartRange : ISetableSmartHandler<int>
    {
        /// <summary>
        /// Minimum value.
        /// </summary>
        ISmartHandler<int> Min { get; }

        /// <summary>
        /// Maximum value.
        /// </summary>
        ISmartHandler<int> Max { get; }
    }
}
