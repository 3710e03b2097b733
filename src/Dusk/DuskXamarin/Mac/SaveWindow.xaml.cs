/*
 * Hosts the save-window view model as a Xamarin.Forms page inside a native macOS window, and keeps
 * that window's visibility in step with the view model's show/hide toggle through the toggle's
 * Updated event.
 */
namespace Dusk.DuskXamarin.Mac
{
    using Ixsalin.Core;
    using Ixsalin.IxsalinXamarin;
    using Ixsalin.IxsalinXamarin.Mac;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using AppKit;
    using Dusk.Core.VM;

    public partial class SaveWindow : ContentPage
    {
        private NSWindow window;
        private SaveWindowVM vm;

        public SaveWindow(SaveWindowVM vm, NSWindow window)
        {
            BindingContext = vm;
            InitializeComponent();

            this.window = window;
            this.vm = vm;

            this.vm.ShowHideToggle.Updated += OnWindowVisibilityChanged;
        }

        private void OnWindowVisibilityChanged()
        {
            // Runs on each toggle update and copies the toggle's current on/off state straight
            // onto the native window.
            this.window.IsVisible = this.vm.ShowHideToggle.IsOn.Value;
        }
    }
}
