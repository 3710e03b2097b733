using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using AppKit;
using Dusk.Core.VM;
using Dusk.DuskXamarin.Mac;
using Ixsalin.Core;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;

namespace Dusk.Tests
{
    /// <summary>
    /// The Dusk program running in the test process, under the stand-ins: started as `mono
    /// Dusk.exe` starts it (MainClass.Main on a thread of its own, which becomes the main thread;
    /// NSApplication.Main runs the registered app delegate, whose DidFinishLaunching builds
    /// MainPage), with its data folder in a folder of its own instead of the user's. Stop quits it
    /// as a real quit does: the pages disappear, so settings and window positions are written.
    /// Use one program at a time (xunit.runner.json runs the tests one after another).
    /// </summary>
    public sealed class DuskProgram
    {
        static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(60);

        readonly Thread mainThread;
        readonly FormsApplicationDelegate appDelegate;
        Exception failure;

        DuskProgram(string dataFolder)
        {
            DataFolder = dataFolder;

            // The program's data folder (Tools.GetDataDir) and pictures folder follow these. Mono
            // reads HOME (the documents folder) once per process: Dusk.Tests.runsettings sets it.
            Environment.SetEnvironmentVariable("HOME", dataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(dataFolder, ".local", "share"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(dataFolder, ".config"));
            Environment.SetEnvironmentVariable("XDG_PICTURES_DIR", Path.Combine(dataFolder, "Pictures"));

            // A new launch: NSApplication.Main makes a new app delegate when none is set.
            NSApplication.SharedApplication.Delegate = null;

            MethodInfo main = typeof(MainPage).Assembly.EntryPoint;
            mainThread = new Thread(() =>
            {
                try
                {
                    main.Invoke(null, new object[] { new string[0] });
                }
                catch (TargetInvocationException e) when (e.InnerException is Quit)
                {
                }
                catch (TargetInvocationException e)
                {
                    failure = e.InnerException;
                }
            });
            mainThread.IsBackground = true;
            mainThread.Name = "Dusk main";
            mainThread.Start();

            WaitFor(() => failure != null || !mainThread.IsAlive || NSApplication.SharedApplication.Delegate is FormsApplicationDelegate d && d.MainWindow.IsVisible, StartTimeout);
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }

            appDelegate = (FormsApplicationDelegate)NSApplication.SharedApplication.Delegate;
            // Lets DidFinishLaunching run to its end.
            RunOnMainLoop(() => { });
            MainPage = (MainPage)Application.Current.MainPage;
        }

        /// <summary>
        /// The folder that stands for the user's home: the program's data is under
        /// .local/share/Ixsalin/Dusk there.
        /// </summary>
        public string DataFolder { get; }

        /// <summary>
        /// The folder of the program's settings and window positions.
        /// </summary>
        public string SettingsFolder
        {
            get { return Path.Combine(DataFolder, ".local", "share", "Ixsalin", "Dusk", "Settings"); }
        }

        public MainPage MainPage { get; }

        /// <summary>
        /// The view model MainPage builds; it holds the view models of every window.
        /// </summary>
        public DuskAppVM ViewModel
        {
            get { return (DuskAppVM)MainPage.BindingContext; }
        }

        public NSWindow MainWindow
        {
            get { return appDelegate.MainWindow; }
        }

        /// <summary>
        /// The floating windows MainPage builds (Camera, Guide, About, ...), in its order.
        /// </summary>
        public IReadOnlyList<NSWindow> Windows
        {
            get
            {
                return typeof(MainPage).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Where(f => typeof(NSWindow).IsAssignableFrom(f.FieldType))
                    .Select(f => (NSWindow)f.GetValue(MainPage))
                    .ToList();
            }
        }

        /// <summary>
        /// The floating window with this title.
        /// </summary>
        public NSWindow Window(string title)
        {
            return Windows.Single(w => w.Title == title);
        }

        /// <summary>
        /// The page shown in a window.
        /// </summary>
        public static Page PageOf(NSWindow window)
        {
            return (Page)((IVisualElementRenderer)window.ContentViewController).Element;
        }

        /// <summary>
        /// Starts the program with its data under <paramref name="dataFolder"/>, by default a new
        /// temporary folder; give the folder of a stopped program to start it again on its files.
        /// Returns once the main page is built and shown.
        /// </summary>
        public static DuskProgram Start(string dataFolder = null)
        {
            dataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "DuskTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataFolder);
            return new DuskProgram(dataFolder);
        }

        /// <summary>
        /// Quits as the program does on Terminate or Ctrl+C (the app delegate's WillTerminate:
        /// the pages disappear and MainPage writes settings and window positions), then ends its
        /// main loop. The data folder is left for a next start.
        /// </summary>
        public void Stop()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                appDelegate.WillTerminate(null);
                // The process would end here; its timing helper, which runs on the main loop
                // shared with the next start, ends with it.
                typeof(MainPage).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Select(f => f.GetValue(MainPage)).OfType<ITimingHelperManager>().Single().Stop();
                throw new Quit();
            });
            if (!mainThread.Join(StartTimeout))
            {
                throw new TimeoutException("The program did not stop.");
            }

            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        /// <summary>
        /// Runs the action on the program's main thread, as the user's clicks and its timers run,
        /// and waits for it; its exception is thrown here.
        /// </summary>
        public void RunOnMainLoop(Action action)
        {
            RunOnMainLoop(() =>
            {
                action();
                return 0;
            });
        }

        public T RunOnMainLoop<T>(Func<T> function)
        {
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                WaitFor(() => done.IsSet || !mainThread.IsAlive, StartTimeout);
                if (!done.IsSet)
                {
                    throw new InvalidOperationException("The program's main loop has ended.", failure);
                }
            }

            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }

            return result;
        }

        /// <summary>
        /// Waits until the condition holds, checking it every 20 ms on the calling thread; fails
        /// after the timeout.
        /// </summary>
        public static void WaitFor(Func<bool> condition, TimeSpan timeout)
        {
            DateTime end = DateTime.UtcNow + timeout;
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("Condition not met within " + timeout + ".");
                }

                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Ends the main loop (and so MainClass.Main) where the real program would exit.
        /// </summary>
        sealed class Quit : Exception
        {
        }
    }
}
