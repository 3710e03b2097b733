using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a simply updateable object.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISimpleUpdatable
    {
        /// <summary>
        /// Raised when it is updated.
        /// </summary>
        event SimpleHandler Updated;
    }

    /// <summary>
    /// Represents a simply updateable object.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISimpleUpdatable<T>
    {
        /// <summary>
        /// Raised when it is updated.
        /// </summary>
        event SimpleHandler<T> Updated;
    }

    /// <summary>
    /// Represents a simply updateable object.
    /// </summary>
    /// <typeparam name="T1"></typeparam>
    /// <typeparam name="T2"></typeparam>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISimpleUpdatable<T1, T2>
    {
        /// <summary>
        /// Raised when it is updated.
        /// </summary>
        event SimpleHandler<T1, T2> Updated;
    }
}
