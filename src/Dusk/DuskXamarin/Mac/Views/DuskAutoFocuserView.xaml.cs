/*
 * Code-behind for a Xamarin.Forms view whose layout is defined entirely in XAML.
 */
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dusk.DuskXamarin.Mac.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DuskAutoFocuserView : ContentView
	{
		public DuskAutoFocuserView()
		{
			// Builds the compiled XAML content tree; nothing else is set up.
			InitializeComponent();

		}
	}
}
