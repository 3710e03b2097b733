/*
 * Turns a Xamarin.Forms page into a native macOS view controller by creating the page's platform
 * renderer, so the page can be hosted in an AppKit window. Forms must be initialised first.
 */
using System;
using AppKit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

namespace Dusk.DuskXamarin.Mac
{
    public static class DuskPageExtensions
    {
        public static NSViewController CreateViewController(this Page view)
        {
            if (!Forms.IsInitialized)
            {
                throw new InvalidOperationException("call Forms.Init() before this");
            }

            var renderer = Platform.CreateRenderer(view);

            return renderer.ViewController;
        }
    }
}
