using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Raises Updated with a value each time it is fired.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartFunction<T> : ISimpleUpdatable<T>
    {
    }

    /// <summary>
    /// Raises Updated with two values each time it is fired.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartFunction<T1, T2> : ISimpleUpdatable<T1, T2>
    {
    }
}
