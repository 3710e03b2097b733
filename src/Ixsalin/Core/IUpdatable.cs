using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Represents an updateable object.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface IUpdatable
    {
        /// <summary>
        /// Raised when it is updated.
        /// </summary>
        event System.EventHandler Updated;
    }

    /// <summary>
    /// Represents a value that can be set.
    /// </summary>
    /// <typeparam name="T">Type of data.</typeparam>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface IUpdateVal<T>
    {
        /// <summary>
        /// Set the value.
        /// </summary>
        /// <returns>Whether the value was set.</returns>
        bool Set(T t);

        /// <summary>
        /// Current value.
        /// </summary>
        T Value { get; }
    }
}
