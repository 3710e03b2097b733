// Stand-in for AppKit.NSOpenPanel (Xamarin.Mac, macOS only). The headless host has nobody to pick
// a file or folder, so the panel answers as if cancelled.
using Foundation;

namespace AppKit
{
    public class NSOpenPanel : NSObject
    {
        /// <summary>
        /// The answer of a cancelled panel (NSModalResponseCancel).
        /// </summary>
        const int Cancel = 0;

        NSOpenPanel()
        {
            Urls = new NSUrl[0];
        }

        public static NSOpenPanel OpenPanel
        {
            get { return new NSOpenPanel(); }
        }

        public bool CanChooseFiles { get; set; }

        public bool CanChooseDirectories { get; set; }

        public NSUrl[] Urls { get; private set; }

        public int RunModal()
        {
            return Cancel;
        }
    }
}
