// Part of the stand-in for Xamarin.Forms.Platform.MacOS (needs Xamarin.Mac): the animation ticker,
// which signals about 60 times a second on the main run loop while animations run.
using System.Threading;
using Foundation;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.MacOS
{
    class MacTicker : Ticker
    {
        const int FrameMilliseconds = 16;

        Timer timer;
        int signalQueued;

        protected override void EnableTimer()
        {
            timer = new Timer(OnTimer, null, 0, FrameMilliseconds);
        }

        protected override void DisableTimer()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        void OnTimer(object state)
        {
            // One signal at a time waits on the loop, so a busy main thread does not pile them up.
            if (Interlocked.Exchange(ref signalQueued, 1) == 0)
            {
                NSRunLoop.Main.Post(() =>
                {
                    signalQueued = 0;
                    SendSignals();
                });
            }
        }
    }
}
