using System.Threading.Tasks;

namespace Dusk.Core
{
    /// <summary>
    /// Holds the program's file manager, capture controller and hook controller. A platform
    /// subclass builds them in its constructor; InitAsync runs before the run loop starts.
    /// </summary>
    public abstract class AppController
    {
        protected FileManager fileManager;
        protected CaptureController captureController;
        protected HookController hookController;

        /// <summary>
        /// Completes once the controllers built by the subclass are ready for use.
        /// </summary>
        public virtual Task InitAsync()
        {
            return Task.CompletedTask;
        }
    }
}
