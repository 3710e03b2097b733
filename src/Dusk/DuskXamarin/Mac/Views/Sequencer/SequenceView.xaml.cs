/*
 * Code-behind for a Xamarin.Forms view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dusk.DuskXamarin.Mac.Views.Sequencer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SequenceView : ContentView
    {
        public SequenceView()
        {
			// Loads the XAML-declared children; named elements stay null until this runs.
			InitializeComponent();
        }
    }
}
