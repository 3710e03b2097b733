using AppKit;
using Ixsalin.Core.VM;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac
{
    /// <summary>
    /// A page shown in its own macOS window, for a view model that can show and hide that window.
    /// </summary>
    public class IxsalinWindowMac : ContentPage
    {
        private readonly NSWindow window;
        private readonly IIxsalinWindow vm;
        private readonly string settingsDir;

        public IxsalinWindowMac(NSWindow window, IIxsalinWindow vm, string title, string settingsDir)
        {
            this.window = window;
            this.vm = vm;
            this.settingsDir = settingsDir;
            Title = title;
        }
    }
}
