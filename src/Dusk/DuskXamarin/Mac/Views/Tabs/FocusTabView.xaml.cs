/*
 * Xamarin.Forms content view whose layout comes from its paired XAML.
 */
using Xamarin.Forms;

namespace Dusk.DuskXamarin.Mac.Views.Tabs
{
	public partial class FocusTabView : ContentView
	{
		public FocusTabView()
		{
			// Builds the XAML-declared children; skipping it leaves the view empty.
			InitializeComponent();
		}
	}
}
