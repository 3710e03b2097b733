/*
 * Code-behind for a Xamarin.Forms content view whose constructor only loads its XAML layout.
 */
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    public partial class SettingsEditorNumberItemView : ContentView
    {
        public SettingsEditorNumberItemView()
        {
            InitializeComponent();
        }
    }
}
