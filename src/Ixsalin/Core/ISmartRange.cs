using System.Reflection;
using System;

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

namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a number smart handler that has minimum and maximum values.
    /// </summary>
    /// <typeparam name="T">Type of data being held.</typeparam>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartRange<T> : ISetableSmartHandler<T> where T : IComparable
    {
        /// <summary>
        /// Minimum value.
        /// </summary>
        ISmartHandler<T> Min { get; }

        /// <summary>
        /// Maximum value.
        /// </summary>
        ISmartHandler<T> Max { get; }
    }
}
