/*
 * Hosts the guide view model as a Xamarin.Forms page inside a native macOS window, and shows or
 * hides that window whenever the view model's show/hide toggle reports an update.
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

    public partial class GuideWindow : ContentPage
    {
        private NSWindow window;
        private GuideVM vm;

        public GuideWindow(GuideVM vm, NSWindow window)
        {
            var res = Application.Current.Resources.Count;

            // The binding context is set before InitializeComponent, so the bindings that the XAML
            // creates resolve against the view model from the start.
            BindingContext = vm;
            InitializeComponent();

            this.window = window;
            this.vm = vm;
            // The handler stays attached for the page's lifetime.
            this.vm.ShowHideToggle.Updated += OnWindowVisibilityChanged;
        }

        private void OnWindowVisibilityChanged()
        {
            this.window.IsVisible = this.vm.ShowHideToggle.IsOn.Value;
        }
    }
}
