using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Edits settings from a file.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public interface ISettingEditor
    {
        /// <summary>
        /// Set the settings from a file.
        /// </summary>
        void SetFromFile(string file, bool setExposure, bool setStacking);

        /// <summary>
        /// Exposure time.
        /// </summary>
        System.TimeSpan ExposureTime { get; }
    }
}
