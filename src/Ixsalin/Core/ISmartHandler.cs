using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a smart object that holds a value and raises an event when the value has changed.
    /// </summary>
    /// <typeparam name="T">Type of data.</typeparam>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartHandler<T> : ISmartHandler, ISimpleUpdatable
    {
        /// <summary>
        /// Value of the handler.
        /// </summary>
        T Value { get; }
    }
}
