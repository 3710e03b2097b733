/*
 * Code-behind for a Xamarin.Forms content view that only loads its XAML.
 */
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dusk.DuskXamarin.Mac.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DuskImageAutoSaverView : ContentView
	{
		public DuskImageAutoSaverView()
		{
			// Builds the XAML-defined layout; no code-side state or handlers are added.
			InitializeComponent();
		}
	}
}
