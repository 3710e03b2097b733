/*
 * Code-behind for the directory settings row editor; its constructor only loads the compiled XAML
 * layout, nothing more.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsEditorDirectoryItemView : ContentView
    {
        public SettingsEditorDirectoryItemView()
        {
            InitializeComponent();
        }
    }
}
