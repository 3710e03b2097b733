using AppKit;
using CoreGraphics;

namespace Dusk.DuskXamarin.Mac
{
    /// <summary>
    /// The main window of the app.
    /// </summary>
    public partial class Window10 : NSWindow
    {
        public Window10(CGRect contentRect, NSWindowStyle style, NSBackingStore backing, bool defer)
            : base(contentRect, style, backing, defer)
        {
        }
    }
}
