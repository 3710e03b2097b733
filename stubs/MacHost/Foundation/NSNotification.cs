// Stand-in for Foundation.NSNotification (Xamarin.Mac, macOS only): what the headless host hands
// to the application delegate's DidFinishLaunching and WillTerminate.
namespace Foundation
{
    public class NSNotification : NSObject
    {
        internal NSNotification(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
