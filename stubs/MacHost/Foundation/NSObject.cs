// Stand-in for Foundation.NSObject (Xamarin.Mac, macOS only): the base of the AppKit objects of
// the headless host, with its calls onto the main thread.
using System;

namespace Foundation
{
    public class NSObject
    {
        /// <summary>
        /// Queues the action on the main run loop and returns at once.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action)
        {
            NSRunLoop.Main.Post(action);
        }

        /// <summary>
        /// Runs the action on the main run loop and waits for it.
        /// </summary>
        public void InvokeOnMainThread(Action action)
        {
            NSRunLoop.Main.Send(action);
        }
    }
}
