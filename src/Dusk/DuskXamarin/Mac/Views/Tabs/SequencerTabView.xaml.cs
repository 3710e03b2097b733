/*
 * Code-behind for a XAML-defined view whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Ixsalin.IxsalinXamarin.Mac.Controls;

namespace Dusk.DuskXamarin.Mac.Views.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SequencerTabView : ContentView
    {
        public SequencerTabView()
        {
            // Builds the view's elements from its XAML.
            InitializeComponent();
        }
    }
}
