// Part of the stand-in for Xamarin.Forms.Platform.MacOS (needs Xamarin.Mac): the platform services
// that Xamarin.Forms calls: the main-thread dispatcher and timers on the main run loop, the
// animation ticker, named font sizes, hashes, streams, opening links, quitting, and the natural
// size of the controls (estimated from their text and font size, as there is no native control).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.MacOS
{
    class MacPlatformServices : IPlatformServices
    {
        static readonly HttpClient httpClient = new HttpClient();

        // Timers run until their callback says stop; held here so none is collected meanwhile.
        static readonly HashSet<Timer> timers = new HashSet<Timer>();

        public bool IsInvokeRequired
        {
            get { return !NSRunLoop.Main.IsCurrentThread; }
        }

        public OSAppTheme RequestedTheme
        {
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return Device.macOS; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            NSRunLoop.Main.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new MacTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(input)));
            }
        }

        /// <summary>
        /// Font sizes in points after the macOS system font (13 pt).
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 9;
                case NamedSize.Small:
                    return 11;
                case NamedSize.Large:
                    return 17;
                case NamedSize.Caption:
                    return 10;
                case NamedSize.Header:
                    return 15;
                case NamedSize.Title:
                    return 22;
                default:
                    return 13;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            HttpResponseMessage response = await httpClient.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("The headless macOS host has no application store.");
        }

        /// <summary>
        /// There is no browser on the headless host: the link is written to the console.
        /// </summary>
        public void OpenUriAction(Uri uri)
        {
            Console.WriteLine("Open " + uri.AbsoluteUri);
        }

        /// <summary>
        /// Calls <paramref name="callback"/> on the main thread every <paramref name="interval"/>
        /// until it returns false.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(state => NSRunLoop.Main.Post(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    lock (timers)
                    {
                        timers.Remove(timer);
                    }

                    timer.Dispose();
                }
            }));
            lock (timers)
            {
                timers.Add(timer);
            }

            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            NSApplication.SharedApplication.Terminate(NSApplication.SharedApplication);
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            switch (view)
            {
                case Label label:
                    return new SizeRequest(TextSize(label.Text ?? label.FormattedText?.ToString(), label.FontSize, widthConstraint));
                case Button button:
                    Size text = TextSize(button.Text, button.FontSize, double.PositiveInfinity);
                    return new SizeRequest(new Size(text.Width + 24, Math.Max(text.Height + 8, 22)));
                case Editor editor:
                    Size lines = TextSize(editor.Text, editor.FontSize, widthConstraint);
                    return new SizeRequest(new Size(100, Math.Max(lines.Height + 6, 22)));
                case InputView _:
                case Picker _:
                case DatePicker _:
                case TimePicker _:
                case Slider _:
                case ProgressBar _:
                    return new SizeRequest(new Size(100, 22));
                case Stepper _:
                    return new SizeRequest(new Size(94, 22));
                case Switch _:
                    return new SizeRequest(new Size(38, 22));
                case CheckBox _:
                case ActivityIndicator _:
                    return new SizeRequest(new Size(18, 18));
                default:
                    return new SizeRequest(Size.Zero);
            }
        }

        /// <summary>
        /// The size of the text in the system font, about 0.6 em a character and 1.2 em a line,
        /// wrapped to the width constraint.
        /// </summary>
        static Size TextSize(string text, double fontSize, double widthConstraint)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new Size(0, Math.Ceiling(fontSize * 1.2));
            }

            double charWidth = fontSize * 0.6;
            double width = 0;
            int lineCount = 0;
            foreach (string line in text.Split('\n'))
            {
                double lineWidth = Math.Ceiling(line.Length * charWidth);
                int wrapped = widthConstraint > 0 && lineWidth > widthConstraint ? (int)Math.Ceiling(lineWidth / widthConstraint) : 1;
                width = Math.Max(width, Math.Min(lineWidth, widthConstraint));
                lineCount += wrapped;
            }

            return new Size(width, Math.Ceiling(lineCount * fontSize * 1.2));
        }

        static string ToHex(byte[] bytes)
        {
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }
    }
}
