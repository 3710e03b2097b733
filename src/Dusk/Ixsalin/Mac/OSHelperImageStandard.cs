using Ixsalin.Image;

namespace Ixsalin.Mac
{
    /// <summary>
    /// The operating system helper for images used by the app.
    /// </summary>
    public class OSHelperImageStandard : IOSHelperImage
    {
        /// <summary>
        /// Gets the instance the app uses
        /// </summary>
        public static OSHelperImageStandard App { get; } = new OSHelperImageStandard();
    }
}
