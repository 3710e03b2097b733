using Ixsalin.Image;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Auto saver
    /// </summary>
    public class DuskAutoSaver : AutoSaverBase
    {
        /// <summary>
        /// Constructr
        /// </summary>
        public DuskAutoSaver()
        {
        }
    }
}
