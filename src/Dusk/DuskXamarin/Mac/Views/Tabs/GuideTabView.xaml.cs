/*
 * Xamarin.Forms content view built from its paired XAML markup.
 */
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dusk.DuskXamarin.Mac.Views.Tabs
{
    public partial class GuideTabView : ContentView
    {
        public GuideTabView()
        {
            // Loads the XAML; named elements are null before this.
            this.InitializeComponent();
        }
    }
}
