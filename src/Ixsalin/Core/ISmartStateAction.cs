using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a smart action that carries a state.
    /// </summary>
    /// <typeparam name="T">Type of state data carried.</typeparam>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartStateAction<T> : ISmartAction
    {
        /// <summary>
        /// State being carried.
        /// </summary>
        ISmartHandler<T> State { get; }
    }
}
