// Stand-in for Xamarin.Forms.Platform.MacOS.PageExtensions (needs Xamarin.Mac): the view controller
// that shows a page as a window's content.
using System;
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
    public static class PageExtensions
    {
        public static NSViewController CreateViewController(this Page page)
        {
            if (!Forms.IsInitialized)
            {
                throw new InvalidOperationException("call Forms.Init() before this");
            }

            return Platform.CreateRenderer(page).ViewController;
        }
    }
}
