using Ixsalin.Core;

namespace Dusk.Core
{
    /// <summary>
    /// Resolves the program's files against its configuration folder.
    /// </summary>
    public class FileManager
    {
        public FileManager()
        {
            StandardAppPath = new SmartHandler<string>(string.Empty);
        }

        /// <summary>
        /// Gets the configuration folder
        /// </summary>
        public ISetableSmartHandler<string> StandardAppPath { get; }
    }
}
