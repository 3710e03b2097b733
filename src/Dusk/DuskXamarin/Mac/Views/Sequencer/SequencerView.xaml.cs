/*
 * Code-behind for another Xamarin.Forms view built from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dusk.DuskXamarin.Mac.Views.Sequencer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SequencerView : ContentView
    {
        public SequencerView()
        {
			// Builds the XAML content, so it must run before any named element is touched.
			InitializeComponent();
        }
    }
}
