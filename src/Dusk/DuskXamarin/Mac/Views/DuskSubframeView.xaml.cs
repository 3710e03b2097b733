/*
 * Code-behind for a Xamarin.Forms content view with its layout declared in XAML.
 */
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dusk.DuskXamarin.Mac.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DuskSubframeView : ContentView
	{
		public DuskSubframeView()
		{
			// Instantiates the compiled XAML tree, the constructor's only work.
			InitializeComponent();

		}
	}
}
