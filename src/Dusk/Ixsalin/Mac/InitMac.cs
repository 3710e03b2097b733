using Ixsalin.Core;
using Ixsalin.Image;

namespace Ixsalin.Mac
{
    /// <summary>
    /// Start-up step for the Mac, run once by the main page before the app is built.
    /// </summary>
    public static class InitMac
    {
        public static void Init()
        {
            IxsalinFileSelector.Set(new FileSelectorMac());
            BitmapSaver.SetPerformer(new BitmapSaverPerformerMac());
        }
    }
}
