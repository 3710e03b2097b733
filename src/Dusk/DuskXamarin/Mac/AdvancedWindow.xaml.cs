/*
 * Binds a Xamarin.Forms page to its advanced-window view model and mirrors the model's show/hide
 * toggle onto the native macOS window: every toggle update sets the window's IsVisible to IsOn.
 */
using AppKit;
using Dusk.Core.VM;
using Xamarin.Forms;

namespace Dusk.DuskXamarin.Mac
{
	public partial class AdvancedWindow : ContentPage
	{
        NSWindow window;
        AdvancedWindowVM vm;

        public AdvancedWindow(AdvancedWindowVM vm, NSWindow window)
		{
            BindingContext = vm;

            InitializeComponent();

            this.window = window;
            this.vm = vm;
            this.vm.ShowHideToggle.Updated += OnWindowVisibilityChanged;
        }

        private void OnWindowVisibilityChanged()
        {
            window.IsVisible = vm.ShowHideToggle.IsOn.Value;
        }
    }
}
