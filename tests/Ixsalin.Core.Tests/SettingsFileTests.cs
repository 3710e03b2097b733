using System;
using System.IO;
using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Core.Tests
{
    public class SettingsFileTests
    {
        public enum Mode
        {
            Slow,
            Fast,
        }

        public class Settings : BaseListener
        {
            public Settings(string file)
            {
                Gain = new SmartHandler<double>(1.0);
                Binning = SmartRangeInt.CreateLinear(1, 4, 1, 1);
                AddSaveFile(file, true);
            }

            public string Name { get; set; } = "default";
            public int Count { get; set; }
            public Mode Mode { get; set; }
            public ISetableSmartHandler<double> Gain { get; private set; }
            public ISmartRangeInt Binning { get; private set; }
        }

        [Fact]
        public void ValuesSavedOnShutdownLoadOnTheNextStart()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Settings.txt");
            var first = new Settings(file);
            first.Name = "M42";
            first.Count = 7;
            first.Mode = Mode.Fast;
            first.Gain.Value = 2.5;
            first.Binning.Value.Value = 3;
            first.Shutdown();

            var second = new Settings(file);

            Assert.Equal("M42", second.Name);
            Assert.Equal(7, second.Count);
            Assert.Equal(Mode.Fast, second.Mode);
            Assert.Equal(2.5, second.Gain.Value);
            Assert.Equal(3, second.Binning.Value.Value);
        }

        [Fact]
        public void AMissingOrBrokenFileLeavesTheDefaults()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Settings.txt");
            File.WriteAllText(file, "<Settings><Count>");

            var settings = new Settings(file);

            Assert.Equal("default", settings.Name);
            Assert.Equal(0, settings.Count);
        }
    }
}
