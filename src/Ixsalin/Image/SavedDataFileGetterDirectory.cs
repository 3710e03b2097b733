/*
 * Treats each subdirectory, listed once at construction, as one saved frame, and returns the first
 * Image*.fit file inside it or an empty string.
 */
using Ixsalin.Core;
using System.IO;

namespace Ixsalin.Image
{
	public class SavedDataFileGetterDirectory : ISavedDataFileGetter
	{
		public SavedDataFileGetterDirectory(string dir)
		{
			this.dirs = Directory.GetDirectories(dir);
		}

		public string GetFile(int i)
		{
			string[] files = Directory.GetFiles(this.dirs[i], "Image*.fit");
			if (files.Length == 0)
			{
				return string.Empty;
			}

			return files[0];
		}

		public int NmrFile
		{
			get
			{
				return this.dirs.Length;
			}
		}

		private string[] dirs;
	}
}
