/*
 * Code-behind for a Xamarin.Forms content view whose whole layout comes from XAML.
 */
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dusk.DuskXamarin.Mac.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DuskFocuserView : ContentView
	{
		public DuskFocuserView()
		{
			// Instantiates the compiled XAML content, the constructor's only work.
			InitializeComponent();
			
		}
	}
}
