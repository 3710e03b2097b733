/*
 * Entry point that starts AppKit, builds the Mac controller and waits for its async setup to
 * finish before the Cocoa main loop begins.
 */
using AppKit;
using CoreGraphics;
using Dusk.Core;
using Dusk.Core.VM;

namespace Dusk.DuskXamarin.Mac
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            NSApplication.Init();
            var appController = new MacAppController();
            var initTask = appController.InitAsync();
            initTask.Wait();
            NSApplication.Main(args);
        }
    }
}
