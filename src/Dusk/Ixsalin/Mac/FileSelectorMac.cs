using System.IO;
using Ixsalin.Core;

namespace Ixsalin.Mac
{
    /// <summary>
    /// The file and folder pickers of the program. This host has no dialogs: each picker accepts
    /// the path it is given, as a dialog closed with OK on its proposal would. A folder or file
    /// keeps its path; a file to save is the proposed name in the proposed folder, with the
    /// extension it had or else the one of the chosen filter.
    /// </summary>
    public class FileSelectorMac : IIxsalinFileSelector
    {
        public void SelectDirectory(IIxsalinDirectory directory)
        {
        }

        public void SelectFile(IIxsalinFile file)
        {
        }

        /// <summary>
        /// The filter is in the form "JPEG(*.jpg) | *.jpg|PNG (*.png)|*.png", and filterIndex
        /// counts its pairs from 1.
        /// </summary>
        public bool SelectFile(ISetableSmartHandler<string> file, string initDir, string fileName, string filter, int filterIndex)
        {
            string extension = Path.GetExtension(file.Value);
            if (string.IsNullOrEmpty(extension))
            {
                string[] parts = filter.Split('|');
                int pattern = 2 * filterIndex - 1;
                extension = pattern < parts.Length ? Path.GetExtension(parts[pattern].Trim()) : string.Empty;
            }
            file.Value = Path.Combine(initDir, fileName + extension);
            return true;
        }

        public bool SelectSaveFile(IIxsalinFile file)
        {
            return true;
        }
    }
}
