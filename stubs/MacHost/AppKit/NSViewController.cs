// Stand-in for AppKit.NSViewController (Xamarin.Mac, macOS only): the controller of a window's
// content. The headless host has no views; a window tells its content controller when it shows,
// hides and changes size.
using Foundation;

namespace AppKit
{
    public class NSViewController : NSObject
    {
        /// <summary>
        /// Called when the window holding this controller's content is about to show.
        /// </summary>
        public virtual void ViewWillAppear()
        {
        }

        /// <summary>
        /// Called when the window holding this controller's content has been hidden.
        /// </summary>
        public virtual void ViewDidDisappear()
        {
        }

        /// <summary>
        /// Gives the content the window's content size.
        /// </summary>
        internal virtual void LayoutContent(double width, double height)
        {
        }
    }
}
