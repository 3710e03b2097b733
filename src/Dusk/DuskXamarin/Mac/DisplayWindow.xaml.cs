/*
 * Mac view that binds its XAML to the view model and shows or hides the native window whenever the
 * view model's show/hide toggle reports an update.
 */
using Dusk.Core.VM;
using Ixsalin.Core;
using Xamarin.Forms.Xaml;
using AppKit;

namespace Dusk.DuskXamarin.Mac
{
    public partial class DisplayWindow
    {
        NSWindow window;
        DisplayWindowVM vm;
        public DisplayWindow (DisplayWindowVM vm, NSWindow window)
        {
            BindingContext = vm;
            InitializeComponent ();
            this.window = window;
            this.vm = vm;
            vm.ShowHideToggle.Updated += OnWindowVisibilityChanged;
        }

        void OnWindowVisibilityChanged()
        {
            // Visibility follows the toggle's current IsOn value at each update.
            window.IsVisible = vm.ShowHideToggle.IsOn.Value;
        }
    }
}
