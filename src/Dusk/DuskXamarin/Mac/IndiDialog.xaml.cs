/*
 * Xamarin.Forms page shown in a native macOS window that lets the user pick a focuser from a
 * picker. Callers read the choice through the index or item accessors. The Select and Cancel
 * handlers hide the window and end the modal session with code 1 or 2, so the caller can tell
 * which button closed the dialog.
 */
using System;
using System.Linq;

namespace Dusk.DuskXamarin.Mac
{
    using Ixsalin.Core;
    using Ixsalin.IxsalinXamarin;
    using Ixsalin.IxsalinXamarin.Mac;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using AppKit;
    using Dusk.Core.VM;

    public partial class IndiDialog : ContentPage
    {
        NSWindow window;
        public IndiDialog(NSWindow window)
        {
            InitializeComponent();

            this.window = window;
        }

        public int SelectFocuser()
        {
            return this.FocuserPicker.SelectedIndex;
        }

        public string SelectedDevice()
        {
            return this.FocuserPicker.SelectedItem.ToString();
        }

        public void UpdateSelectedIndex(int idx)
        {
            // An index at or beyond the item count is ignored, leaving the current selection as it
            // was.
            if( idx < this.FocuserPicker.ItemsSource.Count)
            {
                this.FocuserPicker.SelectedIndex = idx;
            }
        }

        public void SelectClicked(object o, EventArgs e)
        {
            window.IsVisible = false;
            // Code 1 reports Select to whoever started the modal session; Cancel uses 2.
            NSApplication.SharedApplication.StopModalWithCode(1);
        }

        public void CancelClicked(object o, EventArgs e)
        {
            window.IsVisible = false;
            NSApplication.SharedApplication.StopModalWithCode(2);
        }
    }
}
