/*
 * Xamarin.Forms content view whose contents are declared in its paired XAML.
 */
using Xamarin.Forms;

namespace Dusk.DuskXamarin.Mac.Views.Sequencer
{
    public partial class SequenceRowsView : ContentView
    {
        public SequenceRowsView()
        {
            // Builds the XAML-declared children; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
