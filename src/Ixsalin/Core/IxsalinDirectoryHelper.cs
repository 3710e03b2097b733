/*
 * Wraps directory listing: two calls forward to Directory.GetFiles, and GetFilesByName returns the
 * full paths of matching entries ordered by name.
 */
using System.Linq;
using System.IO;

namespace Ixsalin.Core
{
    public static class IxsalinDirectoryHelper
    {
        public static string[] GetFiles(string dir)
        {
            return Directory.GetFiles(dir);
        }

        public static string[] GetFiles(string dir, string pattern)
        {
            return Directory.GetFiles(dir, pattern);
        }

        /// <summary>
        /// GetFileSystemInfos matches directories as well as files. OrderBy uses the default string
        /// comparer, which is culture-sensitive, and the result array is filled in that order.
        /// </summary>
        public static string[] GetFilesByName(string dir, string pattern)
        {
            var files = new DirectoryInfo(dir).GetFileSystemInfos(pattern);
            var sortedFiles = files.OrderBy(f => f.Name);

            var sortedPaths = new string[files.Count()];
            int i = 0;
            foreach (var sf in sortedFiles)
            {
                sortedPaths[i++] = sf.FullName;
            }

            return sortedPaths;
        }
    }
}
