/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from its XAML markup.
 */
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Color = Xamarin.Forms.Color;

namespace Dusk.DuskXamarin.Mac.Views.Tabs
{
    public partial class SequencerView : ContentView
    {
        public SequencerView()
        {
            // Loads the XAML-defined children; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
