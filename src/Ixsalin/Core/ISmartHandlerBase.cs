using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Any smart handler, whatever the type of its value.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISmartHandler : ISimpleUpdatable
    {
    }

    /// <summary>
    /// Any smart handler that can be set, whatever the type of its value.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISetableSmartHandler : ISmartHandler
    {
    }
}
