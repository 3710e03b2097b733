// Part of the headless stand-in for Xamarin.Mac (macOS only): the synchronization context of the
// main thread, which sends awaited continuations back to the main run loop as on macOS.
using System.Threading;

namespace Foundation
{
    class NSRunLoopSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            NSRunLoop.Main.Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            NSRunLoop.Main.Send(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return new NSRunLoopSynchronizationContext();
        }
    }
}
