/*
 * Opens the file read-only with FileShare.ReadWrite, so other handles may keep writing to it while
 * lines are read until Dispose closes the stream.
 */
namespace Ixsalin.Core
{
	using System.IO;

	public class IxsalinFileReader : System.IDisposable
	{
		private StreamReader reader;

		public IxsalinFileReader(string fileName)
		{
			this.reader = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
		}

		public string ReadLine()
		{
			return this.reader.ReadLine();
		}

		public bool EndOfStream
		{
			get { return this.reader.EndOfStream; }
		}

		public void Dispose()
		{
			this.reader.Dispose();
		}
	}
}
