/*
 * Code-behind for a Xamarin.Forms content view whose constructor only loads its XAML layout.
 */
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    public partial class SettingsEditorTextItemView : ContentView
    {
        public SettingsEditorTextItemView()
        {
            InitializeComponent();
        }
    }
}
