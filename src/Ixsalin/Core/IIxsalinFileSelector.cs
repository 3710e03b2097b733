/*
 * Selects directories and files into the given holders; the filter overload and SelectSaveFile
 * return a bool result.
 */
namespace Ixsalin.Core
{
    public interface IIxsalinFileSelector
    {
        void SelectDirectory(IIxsalinDirectory directory);
        void SelectFile(IIxsalinFile file);
		bool SelectFile(ISetableSmartHandler<string> file, string initDir, string fileName, string filter, int filterIndex);
		bool SelectSaveFile(IIxsalinFile file);
    }
}
