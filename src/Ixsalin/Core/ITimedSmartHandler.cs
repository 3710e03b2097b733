using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a smart handler that records when its value changed.
    /// </summary>
    /// <typeparam name="T">Type of data.</typeparam>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ITimedSmartHandler<T> : ISmartHandler<T>
    {
        /// <summary>
        /// Time of the last change.
        /// </summary>
        ISmartHandler<System.DateTime> ChangeTime { get; }
    }
}
