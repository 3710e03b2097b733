/*
 * Lists the .fit files in one directory once at construction and returns them by index.
 */
using Ixsalin.Core;
using System.IO;

namespace Ixsalin.Image
{
	public class SavedDataFileGetterFile : ISavedDataFileGetter
	{
		public SavedDataFileGetterFile(string dir)
		{
			this.files = Directory.GetFiles(dir, "*.fit");
		}

		public string GetFile(int i)
		{
			return this.files[i];
		}

		public int NmrFile
		{
			get
			{
				return this.files.Length;
			}
		}

		private string[] files;
	}
}
