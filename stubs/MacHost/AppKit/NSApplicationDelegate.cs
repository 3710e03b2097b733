// Stand-in for AppKit.NSApplicationDelegate (Xamarin.Mac, macOS only): what the headless
// NSApplication calls when the program has started and when it quits.
using Foundation;

namespace AppKit
{
    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification)
        {
        }

        public virtual void WillTerminate(NSNotification notification)
        {
        }
    }
}
