/*
 * Code-behind for the enum settings row editor; its constructor only loads the compiled XAML
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsEditorEnumItemView : ContentView
    {
        public SettingsEditorEnumItemView()
        {
            InitializeComponent();
        }
    }
}
