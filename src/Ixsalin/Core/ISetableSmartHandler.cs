using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a smart handler that can be set.
    /// </summary>
    /// <typeparam name="T">Type of data.</typeparam>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISetableSmartHandler<T> : ISmartHandler<T>, IClearableSmartHandler, ISetableSmartHandler
    {
        /// <summary>
        /// Get/set the value of the handler.
        /// </summary>
        new T Value { get; set; }
    }
}
