/*
 * Provides byte buffers that hand out typed pointer wrappers, plus a reader that maps an existing
 * file. IxsalinMemoryMappedFile keeps its data in a managed array, and uses its path only to
 * delete that file. The factory gives each buffer a unique path under a per-run folder and shuts
 * them all down together, while the reader maps a file that already exists.
 */
namespace Ixsalin.Core
{
	using System;
	using System.IO;
	using System.IO.MemoryMappedFiles;

	public class IxsalinMemoryMappedFile : IIxsalinMemoryMappedFile
	{
		private string file;
		private int fileLength;
		private int nBytes;
		private byte[] bytes;

		public IxsalinMemoryMappedFile(string file)
		{
			this.file = file;
			this.fileLength = 0;
		}

		public void Shutdown()
		{
			this.ClearAll();
			File.Delete(file);
			this.nBytes = 0;
		}

		private void ClearAll()
		{
			File.Delete(this.file);
		}

		public void CopyFrom(IIxsalinMemoryMappedFile file)
		{
			// A null source only sets Size to 0; otherwise this buffer is sized to match the
			// source before the copy.
			if (file == null)
			{
				this.SetSize(0);
			}
			else
			{
				this.SetSize(file.Size);

				using (var pointerFrom = this.CreateBytePointer())
				{
					using (var pointerTo = file.CreateBytePointer())
					{
						MemoryHelper.Copy(pointerTo, pointerFrom, this.nBytes);
					}
				}
			}
		}

		/// <summary>
		/// The array only grows: SetSize(100) allocates 100 bytes, SetSize(50) keeps them and
		/// reports Size 50, and SetSize(200) allocates a new array without the old contents. If
		/// nothing has been allocated yet, SetSize(0) leaves the array null.
		/// </summary>
		public void SetSize(int nBytes)
		{
			if (this.fileLength < nBytes)
			{
				this.ClearAll();

				try
				{
					if (nBytes > 0)
					{
						this.bytes = new byte[nBytes];
					}
				}
				catch (Exception e)
				{
					CrashReporter.WriteException("IxsalinMemoryMappedFile-SetSize", e);
				}

				this.fileLength = nBytes;
			}

			this.nBytes = nBytes;
		}

		public IBytePointer CreateBytePointer()
		{
			return new SafeBytePointer(this.bytes, 0);
		}

		public IUShortPointer CreateUShortPointer()
		{
			return new SafeUShortPointer(this.bytes, 0);
		}

		public IFloatPointer CreateFloatPointer()
		{
			return new SafeFloatPointer(this.bytes, 0);
		}

		public int Size
		{
			get { return this.nBytes; }
		}
	}

	public class IxsalinMemoryMappedFileFactory : IIxsalinMemoryMappedFileFactory, IShutdown
	{
		private string appName;
		private int counter;
		private string dateTimeTag;
		private string localDir;
		private SimpleArray<IxsalinMemoryMappedFile> files;

		public IxsalinMemoryMappedFileFactory(string appName)
		{
			this.appName = appName;
			this.counter = 0;
			// Files go under Tools.GetUserDir("MemoryMapping")\appName, in a subfolder named by
			// this run's timestamp.
			var dir = Path.Combine(Tools.GetUserDir("MemoryMapping"), appName);

			// The whole app folder, including folders left by earlier runs, is deleted only when
			// this is the sole running process with this name.
			if (System.Diagnostics.Process.GetProcessesByName(
					System.Diagnostics.Process.GetCurrentProcess().ProcessName).Length == 1)
			{
				Tools.DeleteDirectoryAndSubDirectories(dir);
			}

			this.dateTimeTag = Tools.GetDateTimeStringForFile(DateTime.Now);
			this.localDir = Path.Combine(dir, this.dateTimeTag);
			this.files = new SimpleArray<IxsalinMemoryMappedFile>();
		}

		public void Shutdown()
		{
			foreach (var file in this.files)
			{
				file.Shutdown();
			}

			this.files.Clear();
			Tools.DeleteDirectoryAndSubDirectories(this.localDir);
		}

		public IIxsalinMemoryMappedFile Create(string fileName)
		{
			Tools.CreateDirectory(this.localDir);

			// counter is pre-incremented, so the first call with appName App and fileName raw
			// creates App_tag_1_raw.mmf inside localDir, where tag is the run's timestamp.
			return this.files.Add(new IxsalinMemoryMappedFile(string.Format("{0}\\{1}_{2}_{3}_{4}.mmf", this.localDir, this.appName, this.dateTimeTag, ++this.counter, fileName)));
		}
	}

	public class IxsalinMemoryMappedFileReader : IIxsalinMemoryMappedFileReader
	{
		private MemoryMappedFile memoryMappedFile;

		public IxsalinMemoryMappedFileReader(string path)
		{
			if (!File.Exists(path))
			{
				this.IsValid = false;
				return;
			}

			// Capacity 0 sizes the map to the file, and leaveOpen false makes disposing the map
			// close the stream as well.
			this.memoryMappedFile = MemoryMappedFile.CreateFromFile(new FileStream(path, FileMode.Open), Path.GetFileName(path), 0L, MemoryMappedFileAccess.ReadWrite, null, HandleInheritability.None, false);
			this.IsValid = true;
		}

		public void Shutdown()
		{
			// Clearing the field makes a second Shutdown do nothing.
			if (this.memoryMappedFile != null)
			{
				this.memoryMappedFile.Dispose();
				this.memoryMappedFile = null;
			}
		}

		public bool IsValid
		{
			get; private set;
		}

		public IBytePointer CreateBytePointer()
		{
			return new MemoryMappedBytePointer(this.memoryMappedFile);
		}

		public IUShortPointer CreateUShortPointer()
		{
			return new MemoryMappedUShortPointer(this.memoryMappedFile);
		}

		public IFloatPointer CreateFloatPointer()
		{
			return new MemoryMappedFloatPointer(this.memoryMappedFile);
		}
	}
}
