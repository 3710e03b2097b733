using System.IO;
using AppKit;
using Ixsalin.Core.VM;
using Ixsalin.Mac;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac
{
    /// <summary>
    /// A page shown in its own native window. The window's frame is restored from the settings
    /// folder under the given name when the page is built, and saved there when the window closes.
    /// </summary>
    public class IxsalinWindowMac : ContentPage
    {
        readonly WindowPositionHelper positionHelper;

        public IxsalinWindowMac(NSWindow window, IxsalinWindowVMBase vm, string title, string settingsDir)
        {
            positionHelper = new WindowPositionHelper(window, Path.Combine(settingsDir, title + "WindowPosition.txt"));
            window.WillClose += (sender, e) => { positionHelper.Shutdown(); };
        }
    }
}
