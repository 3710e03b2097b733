/*
 * Keeps the FITS file-name prefix options, which are whether to use a prefix and the prefix text.
 * It registers FITSSettings.txt in the given data directory as their save file.
 */
using System.IO;
using System.Reflection;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    [Obfuscation(Exclude = true, Feature = "renaming")]
    public class FITSSettings : BaseSimpleUpdatable, IFITSSettings
    {
        public ISetableSmartHandler<bool> UseFilePrefix { get; private set; }
        public ISetableSmartHandler<string> FilePrefix { get; private set; }

        public FITSSettings(string dataDir)
        {
            UseFilePrefix = new SmartHandler<bool>(false);
            FilePrefix = new SmartHandler<string>(string.Empty);

            AddSaveFile(Path.Combine(dataDir, "FITSSettings.txt")!, true);
        }

        /// <summary>
        /// Restores the constructor's values: prefix off and empty.
        /// </summary>
        public void ResetToFactorySettings()
        {
            UseFilePrefix.Value = false;
            FilePrefix.Value = string.Empty;
        }
    }
}
