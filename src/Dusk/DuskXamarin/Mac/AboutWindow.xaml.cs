/*
 * Binds a Xamarin.Forms page to its about-window view model and keeps a native macOS window's
 * visibility in step with the model's show/hide toggle. Each Updated event copies IsOn into the
 * window's IsVisible. A tap on the Link element opens a web page.
 */
using System;
using AppKit;
using Dusk.Core.VM;
using Xamarin.Forms;

namespace Dusk.DuskXamarin.Mac
{
    public partial class AboutWindow : ContentPage
    {
        NSWindow window;
        AboutWindowVM vm;

        public AboutWindow(AboutWindowVM vm, NSWindow window)
        {
            BindingContext = vm;

            InitializeComponent();

            this.window = window;
            this.vm = vm;
            this.vm.ShowHideToggle.Updated += OnWindowVisibilityChanged;

            TapGestureRecognizer t = new TapGestureRecognizer();
            t.Tapped += (sen, e) =>
            {
                Device.OpenUri(new Uri("https://www.camera-maker.example"));
            };
            // Link is created by InitializeComponent, so the recognizer can only be attached after
            // that call.
            Link.GestureRecognizers.Add(t);
        }

        private void OnWindowVisibilityChanged()
        {
            window.IsVisible = vm.ShowHideToggle.IsOn.Value;
        }
    }
}
