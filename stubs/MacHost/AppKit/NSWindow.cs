// Stand-in for AppKit.NSWindow (Xamarin.Mac, macOS only): a headless window with a frame, a title,
// a visible state, a content view controller that is shown, hidden and sized with it, and child
// windows.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSWindow : NSObject
    {
        readonly List<NSWindow> childWindows = new List<NSWindow>();
        CGRect frame;
        bool isVisible;
        NSViewController contentViewController;

        /// <summary>
        /// A hidden window whose frame is <paramref name="contentRect"/> (a headless window has no
        /// title bar, so its frame and content are the same size).
        /// </summary>
        public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool defer)
        {
            frame = contentRect;
        }

        public event EventHandler WillClose;

        public CGRect Frame
        {
            get { return frame; }
        }

        public string Title { get; set; }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (value)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }

        /// <summary>
        /// The controller of the window's content; it is laid out to the window's size, and
        /// appears and disappears with the window.
        /// </summary>
        public NSViewController ContentViewController
        {
            get { return contentViewController; }
            set
            {
                if (contentViewController == value)
                {
                    return;
                }

                if (isVisible && contentViewController != null)
                {
                    contentViewController.ViewDidDisappear();
                }

                contentViewController = value;
                if (contentViewController != null)
                {
                    contentViewController.LayoutContent(frame.Width, frame.Height);
                    if (isVisible)
                    {
                        contentViewController.ViewWillAppear();
                    }
                }
            }
        }

        public NSWindow ParentWindow { get; private set; }

        public void SetFrame(CGRect frameRect, bool display)
        {
            frame = frameRect;
            if (contentViewController != null)
            {
                contentViewController.LayoutContent(frame.Width, frame.Height);
            }
        }

        /// <summary>
        /// Makes <paramref name="childWin"/> a child of this window. As on macOS, a child added
        /// to a visible window is ordered in with it, whatever its own state was.
        /// </summary>
        public void AddChildWindow(NSWindow childWin, NSWindowOrderingMode place)
        {
            if (childWin.ParentWindow != null)
            {
                childWin.ParentWindow.childWindows.Remove(childWin);
            }

            childWindows.Add(childWin);
            childWin.ParentWindow = this;
            if (isVisible)
            {
                childWin.Show();
            }
        }

        public void MakeKeyAndOrderFront(NSObject sender)
        {
            Show();
        }

        /// <summary>
        /// Raises WillClose, then takes the window off the screen.
        /// </summary>
        public void Close()
        {
            WillClose?.Invoke(this, EventArgs.Empty);
            Hide();
        }

        void Show()
        {
            if (isVisible)
            {
                return;
            }

            if (contentViewController != null)
            {
                contentViewController.ViewWillAppear();
            }

            isVisible = true;
        }

        void Hide()
        {
            if (!isVisible)
            {
                return;
            }

            isVisible = false;
            if (contentViewController != null)
            {
                contentViewController.ViewDidDisappear();
            }
        }
    }
}
