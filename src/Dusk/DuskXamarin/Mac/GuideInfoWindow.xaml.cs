/*
 * Hosts the guide-info view in a Mac window: the constructor binds the view model, loads the
 * layout and subscribes to the show/hide toggle, so the native window's visibility follows that
 * toggle.
 */
using AppKit;
using Ixsalin.IxsalinXamarin.Mac;
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Dusk.Core.VM;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dusk.DuskXamarin.Mac
{
    public partial class GuideInfoWindow : IxsalinWindowMac
    {
        private readonly NSWindow window;
        private readonly GuideInfoVM vm;

        public GuideInfoWindow(GuideInfoVM vm, NSWindow window, string title, string settingsDir) : 
            base(window, vm, title, settingsDir)
        {
            BindingContext = vm;
            
            this.window = window;
            this.vm = vm;
            InitializeComponent();
            vm.ShowHideToggle.Updated += OnWindowVisibilityChanged;
        }

        private void OnWindowVisibilityChanged()
        {
            // The handler gets no arguments, so it reads the toggle's current on-state each time
            // it fires.
            window.IsVisible = vm.ShowHideToggle.IsOn.Value;
        }
    }
}
