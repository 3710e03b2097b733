/*
 * A Xamarin.Forms content view whose layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dusk.DuskXamarin.Mac.Views.Tabs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainCameraTabView : ContentView
    {
        public MainCameraTabView()
        {
            // Builds the XAML-declared controls; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
