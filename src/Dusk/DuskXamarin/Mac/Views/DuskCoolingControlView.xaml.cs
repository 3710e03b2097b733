/*
 * Code-behind for a Xamarin.Forms content view with no logic beyond loading its XAML.
 */
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dusk.DuskXamarin.Mac.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DuskCoolingControlView : ContentView
	{
		public DuskCoolingControlView()
		{
			// Loads the XAML layout, which is compiled at build time by the attribute.
			InitializeComponent();
			
		}
	}
}
