using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixsalin.IxsalinXamarin.Mac.Tests
{
    /// <summary>
    /// Runs controls as the program does: Forms on the macOS host, the program's application
    /// resources, a view shown in a window of a given size, and the main loop run until a
    /// condition holds.
    /// </summary>
    static class FormsHost
    {
        static NSWindow window;

        public static void Start()
        {
            NSApplication.Init();
            if (NSApplication.SharedApplication.Delegate == null)
            {
                NSApplication.SharedApplication.Delegate = new NSApplicationDelegate();
            }

            Forms.Init();
            if (Application.Current == null)
            {
                new Dusk.DuskXamarin.Mac.App();
            }
        }

        /// <summary>
        /// Shows the view as the content of a window of the given size and lets it lay out.
        /// </summary>
        public static T Show<T>(T view, double width, double height) where T : View
        {
            Start();
            var page = new ContentPage { Content = view, Padding = 0 };
            window = new NSWindow(new CGRect(0, 0, width, height), NSWindowStyle.Titled, NSBackingStore.Buffered, false);
            window.ContentViewController = page.CreateViewController();
            window.MakeKeyAndOrderFront(null);
            RunUntil(() => true);
            return view;
        }

        /// <summary>
        /// Runs the main loop (NSApplication.Main on this thread) until the condition holds
        /// (checked every 10 ms) or 10 s pass.
        /// </summary>
        public static bool RunUntil(Func<bool> done, double seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            bool result = false;
            Device.StartTimer(TimeSpan.FromMilliseconds(10), () =>
            {
                result = done();
                if (result || DateTime.Now > end)
                {
                    Device.BeginInvokeOnMainThread(() => throw new StopLoop());
                    return false;
                }

                return true;
            });
            try
            {
                NSApplication.Main(new string[0]);
            }
            catch (StopLoop)
            {
            }

            return result;
        }

        public static IEnumerable<Element> Descendants(this Element element)
        {
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (Element d in child.Descendants())
                {
                    yield return d;
                }
            }
        }

        public static T Find<T>(this Element element) where T : Element
        {
            return element.Descendants().OfType<T>().First();
        }

        /// <summary>
        /// A click on the button's image, as the platform reports it.
        /// </summary>
        public static void Tap(this IxsalinButtonImage button)
        {
            var image = button.Find<ImageButton>();
            image.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(image);
        }

        /// <summary>
        /// Ends NSApplication.Main, where the real program would exit.
        /// </summary>
        sealed class StopLoop : Exception
        {
        }
    }
}
