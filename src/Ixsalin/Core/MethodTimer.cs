using System.Diagnostics;
using System.Text;

namespace Ixsalin.Core
{
    /// <summary>
    /// Records the time of each step of a method, for the debug output.
    /// </summary>
    public class MethodTimer
    {
        private readonly Stopwatch watch = Stopwatch.StartNew();
        private readonly StringBuilder laps = new StringBuilder();

        public void RecordTime()
        {
            laps.AppendFormat(" {0}", watch.ElapsedMilliseconds);
            watch.Restart();
        }

        public void Print(string name)
        {
            RecordTime();
            Debug.WriteLine(string.Format("{0}:{1} ms", name, laps));
        }
    }
}
