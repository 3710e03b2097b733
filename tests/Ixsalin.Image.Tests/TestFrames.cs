using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.Image.Tests
{
    /// <summary>
    /// Synthetic frames and a hand-driven clock for the image tests.
    /// </summary>
    internal static class TestFrames
    {
        public const int Size = 64;

        public static ImageDetails Details(int width = Size, int height = Size, double exposureSecs = 2)
        {
            return new ImageDetails(0, 0, width, height, 1, 1, 3.8, 3.8, TimeSpan.FromSeconds(exposureSecs),
                new DateTime(2026, 12, 13, 21, 0, 0, DateTimeKind.Utc), 0, 0, 120, 30, 2, -10.0, -9.5);
        }

        /// <summary>
        /// A flat background with Gaussian stars of the given sigma and peak at (x, y) pairs.
        /// </summary>
        public static ushort[] StarField(int width, int height, ushort background, double sigma, double peak, params double[] centres)
        {
            var pixels = new ushort[width * height];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    double value = background;
                    for (var s = 0; s + 1 < centres.Length; s += 2)
                    {
                        var dx = x - centres[s];
                        var dy = y - centres[s + 1];
                        value += peak * Math.Exp(-(dx * dx + dy * dy) / (2 * sigma * sigma));
                    }
                    pixels[y * width + x] = (ushort)Math.Min(ushort.MaxValue, Math.Round(value));
                }
            }
            return pixels;
        }

        public static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "IxsalinImageTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static bool WaitUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (DateTime.UtcNow < end)
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(20);
            }
            return condition();
        }
    }

    /// <summary>
    /// Timing that runs its repeats and next-cycle calls only when Cycle is called.
    /// </summary>
    internal class ManualTiming : ITimingHelper
    {
        private readonly List<Action> repeats = new List<Action>();
        private readonly List<Action> next = new List<Action>();

        public DateTime GetTime()
        {
            return DateTime.Now;
        }

        public void Remove(Action action)
        {
            lock (repeats)
            {
                repeats.Remove(action);
            }
        }

        public void AddRepeat(Action action, ITimingRepeat repeat, DateTime startTime, string name)
        {
            lock (repeats)
            {
                if (!repeats.Contains(action))
                {
                    repeats.Add(action);
                }
            }
        }

        public void CallNextCycle(Action action)
        {
            lock (next)
            {
                next.Add(action);
            }
        }

        public void CallNextCycle<T>(Action<T> action, T t)
        {
            CallNextCycle(() => action(t));
        }

        public void CallNextCycle<T1, T2>(Action<T1, T2> action, T1 t1, T2 t2)
        {
            CallNextCycle(() => action(t1, t2));
        }

        public void Cycle()
        {
            Action[] toRun;
            lock (next)
            {
                toRun = next.ToArray();
                next.Clear();
            }
            foreach (var action in toRun)
            {
                action();
            }
            lock (repeats)
            {
                toRun = repeats.ToArray();
            }
            foreach (var action in toRun)
            {
                action();
            }
        }
    }
}
