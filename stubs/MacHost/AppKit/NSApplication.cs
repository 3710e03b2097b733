// Stand-in for AppKit.NSApplication (Xamarin.Mac, macOS only): the headless application. Main
// makes the registered app delegate, runs its DidFinishLaunching on the main run loop and keeps
// the process running until Terminate or SIGINT/SIGTERM; then the delegate's WillTerminate runs
// and the process exits, as a quit on macOS does.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Foundation;
using Mono.Unix;
using Mono.Unix.Native;
using ObjCRuntime;

namespace AppKit
{
    public class NSApplication : NSObject
    {
        static readonly NSApplication sharedApplication = new NSApplication();

        NSApplication()
        {
        }

        public static NSApplication SharedApplication
        {
            get { return sharedApplication; }
        }

        public NSApplicationDelegate Delegate { get; set; }

        /// <summary>
        /// Makes the calling thread the main thread, the one whose run loop Main runs.
        /// </summary>
        public static void Init()
        {
            NSRunLoop.Main.Thread = Thread.CurrentThread;
        }

        /// <summary>
        /// Runs the application: the delegate set on SharedApplication, else a new instance of the
        /// class registered as "AppDelegate", else of the application delegate class of the entry
        /// assembly. Does not return: the process exits when the application terminates.
        /// </summary>
        public static void Main(string[] args)
        {
            NSApplication app = SharedApplication;
            if (app.Delegate == null)
            {
                Type delegateType = FindDelegateType();
                if (delegateType == null)
                {
                    throw new InvalidOperationException("No application delegate: register one with [Register(\"AppDelegate\")].");
                }

                app.Delegate = (NSApplicationDelegate)Activator.CreateInstance(delegateType, true);
            }

            SynchronizationContext.SetSynchronizationContext(new NSRunLoopSynchronizationContext());
            WatchSignals();

            NSRunLoop.Main.Post(() => app.Delegate.DidFinishLaunching(new NSNotification("NSApplicationDidFinishLaunchingNotification")));
            NSRunLoop.Main.RunUntil(() => false);
        }

        /// <summary>
        /// Quits: on the main thread the delegate's WillTerminate runs and the process exits at
        /// once; from another thread this is queued to the main thread.
        /// </summary>
        public void Terminate(NSObject sender)
        {
            if (!NSRunLoop.Main.IsCurrentThread)
            {
                NSRunLoop.Main.Post(() => Terminate(sender));
                return;
            }

            if (Delegate != null)
            {
                Delegate.WillTerminate(new NSNotification("NSApplicationWillTerminateNotification"));
            }

            Environment.Exit(0);
        }

        /// <summary>
        /// Ends a modal run; nothing runs modally in the headless host, so it does nothing.
        /// </summary>
        public void StopModalWithCode(int returnCode)
        {
        }

        static Type FindDelegateType()
        {
            Type type = Class.Lookup("AppDelegate");
            if (type != null)
            {
                return type;
            }

            Assembly entry = Assembly.GetEntryAssembly();
            if (entry == null)
            {
                return null;
            }

            return Class.GetTypes(entry).FirstOrDefault(t => typeof(NSApplicationDelegate).IsAssignableFrom(t) && !t.IsAbstract);
        }

        /// <summary>
        /// SIGINT and SIGTERM quit the application as Terminate does; a second one ends the
        /// process at once.
        /// </summary>
        static bool watchingSignals;

        /// <summary>
        /// Starts the signal watcher once per process: Mono has room for only a few signal
        /// handlers, and a later Main (in the same process) quits the application of that time.
        /// </summary>
        static void WatchSignals()
        {
            if (watchingSignals)
            {
                return;
            }
            watchingSignals = true;
            var signals = new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };
            var watcher = new Thread(() =>
            {
                UnixSignal.WaitAny(signals);
                SharedApplication.Terminate(SharedApplication);
                UnixSignal.WaitAny(signals);
                Environment.Exit(1);
            });
            watcher.IsBackground = true;
            watcher.Name = "NSApplication signals";
            watcher.Start();
        }
    }
}
