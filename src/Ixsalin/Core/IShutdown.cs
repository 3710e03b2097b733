using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Represents an object that can be shut down.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface IShutdown
    {
        /// <summary>
        /// Shuts down the object.
        /// </summary>
        void Shutdown();
    }
}
