/*
 * Code-behind for a Xamarin.Forms content view; every element and binding lives in its XAML.
 */
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dusk.DuskXamarin.Mac.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DuskExposureSettingsView : ContentView
	{
		public DuskExposureSettingsView()
		{
			// Creates the XAML-declared children; named elements are usable only after this call.
			InitializeComponent();
			
		}
	}
}
