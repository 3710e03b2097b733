using AppKit;
using Ixsalin.Osx.Common.Interop;
using CoreGraphics;
using Dusk.Core;
using Dusk.Core.Controllers;
using Dusk.Core.VM;
using Dusk.Osx.Common;
using Dusk.Osx.Common.Interop;

namespace Dusk.DuskXamarin.Mac
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            // NSApplication.Init must run before any AppKit object is created, including those the
            // app controller may build during initialization.
            NSApplication.Init();
            var appController = new MacAppController();
            var initTask = appController.InitAsync();
            // Blocks until initialization finishes, so the run loop starts only with controllers
            // ready.
            initTask.Wait();
            NSApplication.Main(args);
        }
    }
}
