/*
 * Mac app controller that registers itself as the current implementation, then creates the file,
 * capture and hook controllers and points the file manager at a fixed configuration folder.
 */
using Dusk.Core;

namespace Dusk.DuskXamarin.Mac
{
    public class MacAppController : AppController
    {
        public MacAppController()
        {
            AppControllerImplementation.Current = this;

            fileManager = new FileManager();
            fileManager.StandardAppPath.Value = "/Users/developer/Projects/Dusk/Code/Dusk/Dusk.DuskXamarin.Mac/Config";

            captureController = new CaptureController();
            hookController = new HookController();

        }
    }
}
