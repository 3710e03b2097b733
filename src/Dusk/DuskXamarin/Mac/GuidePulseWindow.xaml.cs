/*
 * Xamarin.Forms page bound to a GuidePulseVM that keeps a native AppKit window's visibility
 * matched to the view model's show/hide toggle by handling the toggle's Updated event.
 */
using Ixsalin.Core;
using Dusk.Core.VM;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dusk.DuskXamarin.Mac
{
    public partial class GuidePulseWindow :
        ContentPage
    {
        AppKit.NSWindow window;
        GuidePulseVM vm;
        public GuidePulseWindow(GuidePulseVM vm, AppKit.NSWindow window)
            : base()
        {
            BindingContext = vm;
            InitializeComponent();
            this.window = window;
            this.vm = vm;
            vm.ShowHideToggle.Updated += OnWindowVisibilityChanged;
        }

        void OnWindowVisibilityChanged()
        {
            // Reads the toggle's current value on each update, so the window takes its visibility
            // from the toggle.
            window.IsVisible = vm.ShowHideToggle.IsOn.Value;
        }
    }
}
