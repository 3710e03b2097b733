/*
 * Adapts an auto saver editor to the record control interface: the record directory is the saver's
 * directory, and the recording flag is its auto-save flag.
 */
using Ixsalin.Core;
using System.Collections.Concurrent;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace Ixsalin.Image
{
	public class RecordControlAutoSave : IRecordControl
	{
		public RecordControlAutoSave(IAutoSaverEditor autoSaver)
		{
			this.autoSaver = autoSaver;
		}

		public IIxsalinDirectory RecordDir
		{
			get
			{
				return this.autoSaver.Directory;
			}
		}

		public ISetableSmartHandler<bool> IsRecording
		{
			get
			{
				return this.autoSaver.IsAutoSave;
			}
		}

		private IAutoSaverEditor autoSaver;
	}
}
