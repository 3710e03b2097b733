using System;
using System.Globalization;
using System.IO;
using AppKit;
using CoreGraphics;
using Ixsalin.Core;

namespace Ixsalin.Mac
{
    /// <summary>
    /// Restores a window's last frame when built and saves it on Shutdown, in a file named after
    /// the window under the data folder's Settings folder.
    /// </summary>
    public class WindowPositionHelper
    {
        readonly NSWindow window;
        readonly string file;

        public WindowPositionHelper(string dataDir, NSWindow window, string name = "main")
        {
            this.window = window;
            this.file = Path.Combine(dataDir, "Settings", name + "WindowPosition.txt");
            Restore();
        }

        void Restore()
        {
            try
            {
                if (!File.Exists(file))
                    return;
                var parts = File.ReadAllText(file).Trim().Split(',');
                if (parts.Length != 4)
                    return;
                var v = new double[4];
                for (int i = 0; i < 4; i++)
                {
                    v[i] = double.Parse(parts[i], CultureInfo.InvariantCulture);
                }
                window.SetFrame(new CGRect((float)v[0], (float)v[1], (float)v[2], (float)v[3]), true);
            }
            catch (Exception e)
            {
                DebugReporter.WriteMessage("Window position not restored: " + e.Message);
            }
        }

        /// <summary>
        /// Saves the window's current frame
        /// </summary>
        public void Shutdown()
        {
            try
            {
                var frame = window.Frame;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, string.Join(",",
                    ((double)frame.X).ToString(CultureInfo.InvariantCulture),
                    ((double)frame.Y).ToString(CultureInfo.InvariantCulture),
                    ((double)frame.Width).ToString(CultureInfo.InvariantCulture),
                    ((double)frame.Height).ToString(CultureInfo.InvariantCulture)));
            }
            catch (Exception e)
            {
                DebugReporter.WriteMessage("Window position not saved: " + e.Message);
            }
        }
    }
}
