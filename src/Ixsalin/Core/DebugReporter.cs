/*
 * Process-wide debug log. Init creates a timestamped file in the given directory and starts a
 * stopwatch. WriteMessage then writes a tab-separated line of wall time, milliseconds since Init
 * and the message to both the file and the console, flushing each line. Until Init succeeds,
 * WriteMessage writes nothing and returns an empty string. Any exception in Init is swallowed,
 * leaving logging off.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Ixsalin.Core
{
    public class DebugReporter
    {
        private static bool IsInit = false;
        private static string DebugFile = string.Empty;
        private static Stopwatch Stopwatch = new Stopwatch();
        private static StreamWriter Writer = null;

        public static void Shutdown()
        {
            if (Writer == null)
                return;
            Writer.Close();
        }
        public static void Init(string dir)
        {
            try
            {
                Tools.CreateDirectory(dir, false);
                DebugFile = Path.Combine(dir, string.Format("Debug_{0}.txt", Tools.GetDateTimeStringForFile(DateTime.Now)));
                // The second argument opens the file in append mode, so an existing file with the
                // same timestamped name is extended rather than overwritten.
                Writer = new StreamWriter(DebugFile, true);
                IsInit = true;
                Stopwatch.Start();
            }
            catch (Exception)
            {
            }
        }
        public static string WriteMessage(string message)
        {
            if (!IsInit)
                return string.Empty;

            DateTime now = DateTime.Now;
            string time = now.ToString("dd-MM-yyyy HH:mm:ss");
            string line = string.Format("{0}\t{1}\t{2}", time, Stopwatch.ElapsedMilliseconds, message);
            Writer.WriteLine(line);
            Writer.Flush();
            Console.WriteLine(line);
            return line;
        }
    }
}
