/*
 * Tails a text file. Open reads everything already present, then a repeating timer task reads any
 * newly appended lines every 1000 ms. Whenever a pass reads at least one line, Content is set to
 * the whole text read so far, not just the new part. The file is opened read-only with ReadWrite
 * sharing, so another process can keep writing to it. Close releases the reader and stream and
 * empties both the buffer and Content. Open calls Close first, so switching files starts fresh.
 */
using System.IO;
using System.Text;

namespace Ixsalin.Core
{
    public class FileWatcher : BaseTimeListener, IFileWatcher
    {
        FileStream fileStream;
        StreamReader reader;
        StringBuilder builder;
        SmartHandler<string> content;
        public FileWatcher(ITimingHelper timingHelper) : base(timingHelper)
        {
            builder = new StringBuilder();
            content = new SmartHandler<string>();
            AddRepeat(Cycle, "FileWatcher-Cycle", 1000);
        }
        public bool Open(string file)
        {
            Close();
            if (!File.Exists(file))
                return false;

            fileStream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            reader = new StreamReader(fileStream, Encoding.Default);
            Cycle();
            return true;
        }
        public void Close()
        {
            if (reader == null)
                return;

            reader.Close();
            reader = null;
            fileStream.Close();
            fileStream = null;
            builder.Length = 0;
            content.Value = string.Empty;
        }
        private void Cycle()
        {
            if (reader == null)
                return;

            bool hasRead = false;
            while (!reader.EndOfStream)
            {
                hasRead = true;
                builder.AppendLine(reader.ReadLine());
            }
            if (hasRead)
                content.Value = builder.ToString();
        }
        public ISmartHandler<string> Content { get { return content; } }
    }
}
