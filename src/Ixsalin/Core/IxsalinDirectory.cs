/*
 * Keeps a directory path as an observable value, re-checks it on each change and gates the disk
 * helpers on the result. In IxsalinDirectory, AssertIsValid sets the isValid flag and creates a
 * missing directory. The listing and subdirectory methods, other than CombineWith, read that flag
 * first and return empty results while it is false. Edit hands the object to the globally
 * installed file selector, and IxsalinDirectoryHolder forwards the same three members to whichever
 * directory was last passed to Set.
 */
namespace Ixsalin.Core
{
	using System;
	using System.IO;

	[System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
	public static class IIxsalinDirectoryExtender
	{
		/// <summary>
		/// Returns an empty string for a null or empty path instead of passing it to
		/// Tools.GetShortDirPath.
		/// </summary>
		public static string GetShortDirName(this IIxsalinDirectory directory)
		{
			if (string.IsNullOrEmpty(directory.Path.Value))
			{
				return string.Empty;
			}

			return Tools.GetShortDirPath(directory.Path.Value);
		}
	}

	[System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
	public class IxsalinDirectory : PropertySettableBase<IIxsalinDirectory>, IIxsalinDirectory
	{
		/// <summary>
		/// Written only by AssertIsValid and exposed read-only through IsValid.
		/// </summary>
		private SmartHandler<bool> isValid;

		public IxsalinDirectory() : this(string.Empty)
		{
		}

		public IxsalinDirectory(string path)
		{
			this.Path = new SmartHandler<string>(path);
			this.isValid = new SmartHandler<bool>(false);
			this.Edit = new SmartAction(this.OnEdit);
			// Every change of Path re-runs AssertIsValid, so assigning a new path may create that
			// directory on disk.
			AddListen(this.Path, this.AssertIsValid, false);
		}

		private void AssertIsValid()
		{
			var path = this.Path.Value;

			// An empty path sets isValid to false.
			if (string.IsNullOrEmpty(path))
			{
				this.isValid.Value = false;
			}
			else
			{
				// A path that does not exist yet is created; if that fails, the exception goes to
				// CrashReporter and is not rethrown, so a path change never throws from here.
				if (Directory.Exists(path))
				{
					this.isValid.Value = true;
				}
				else
				{
					try
					{
						Tools.CreateDirectory(path);
						this.isValid.Value = true;
					}
					catch (Exception e)
					{
						CrashReporter.WriteException(nameof(IxsalinDirectory), e);
					}
				}
			}
		}

		public string[] GetFiles()
		{
			// An invalid path gives an empty array rather than an exception from
			// Directory.GetFiles.
			if (!this.isValid.Value)
			{
				return new string[0];
			}

			return Directory.GetFiles(this.Path.Value);
		}

		public string[] GetFiles(string pattern)
		{
			if (!this.isValid.Value)
			{
				return new string[0];
			}

			return Directory.GetFiles(this.Path.Value, pattern);
		}

		public string[] GetDirectories()
		{
			if (!this.isValid.Value)
			{
				return new string[0];
			}

			return Directory.GetDirectories(this.Path.Value);
		}

		public string GetSubDirectoryWithDateTimeNow(string name, bool createDir = false)
		{
			return this.GetSubDirectoryWithDateTime(name, DateTime.Now, createDir);
		}

		public string GetSubDirectoryWithDateTime(string name, DateTime dateTime, bool createDir = false)
		{
			if (!this.isValid.Value)
			{
				return string.Empty;
			}

			// Tools.GetDirectoryName builds the name from the base path, the name and the time;
			// the directory is made on disk only when createDir is true.
			var dir = Tools.GetDirectoryName(this.Path.Value, name, dateTime);

			if (createDir)
			{
				Tools.CreateDirectory(dir);
			}

			return dir;
		}

		/// <summary>
		/// Not gated by isValid. The segments are joined first and then appended to Path, so Path
		/// C:\data with "a" and "b" gives C:\data\a\b; a rooted segment replaces everything before
		/// it.
		/// </summary>
		public string CombineWith(params string[] paths)
		{
			var dir = System.IO.Path.Combine(paths);

			return System.IO.Path.Combine(this.Path.Value, dir);
		}

		/// <summary>
		/// Returns false and an empty dir while the path is invalid; otherwise it creates Path\name
		/// and returns true.
		/// </summary>
		public bool CreateSubDirectory(string name, out string dir)
		{
			if (!this.isValid.Value)
			{
				dir = string.Empty;
				return false;
			}

			dir = System.IO.Path.Combine(this.Path.Value, name);
			Tools.CreateDirectory(dir);

			return true;
		}

		/// <summary>
		/// With no selector installed, IxsalinFileSelectorEmpty throws NotImplementedException
		/// here.
		/// </summary>
		public void OnEdit()
		{
			IxsalinFileSelector.App.SelectDirectory(this);
		}

		public ISmartHandler<bool> IsValid
		{
			get { return this.isValid; }
		}

		public ISetableSmartHandler<string> Path
		{
			get; private set;
		}

		public ISmartAction Edit
		{
			get; private set;
		}
	}

	[System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
	public class IxsalinDirectoryHolder : IIxsalinDirectory
	{
		private SmartHandlerHolder<bool> isValid;
		private SmartSettableHandlerHolder<string> path;
		private SmartActionHolder edit;

		public IxsalinDirectoryHolder()
		{
			this.isValid = new SmartHandlerHolder<bool>();
			this.path = new SmartSettableHandlerHolder<string>(null);
			this.edit = new SmartActionHolder(null);
		}

		public void Clear()
		{
			this.Set(null);
		}

		/// <summary>
		/// Null clears all three holders; any other directory has its handlers and action
		/// forwarded, so the holder reflects that directory until the next Set.
		/// </summary>
		public void Set(IIxsalinDirectory directory)
		{
			if (directory == null)
			{
				this.isValid.Clear();
				this.path.Clear();
				this.edit.Clear();
			}
			else
			{
				this.isValid.SetHandler(directory.IsValid);
				this.path.SetHandler(directory.Path);
				this.edit.SetAction(directory.Edit);
			}
		}

		/// <summary>
		/// Gets if a directory is valid.
		/// </summary>
		public ISmartHandler<bool> IsValid
		{
			get { return this.isValid; }
		}

		/// <summary>
		/// Gets the filePath. This is the directory path.
		/// </summary>
		public ISetableSmartHandler<string> Path
		{
			get { return this.path; }
		}

		public ISmartAction Edit
		{
			get { return this.edit; }
		}
	}
}
