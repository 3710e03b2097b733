/*
 * Content view with build-time compiled XAML markup, which its constructor loads through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SubframeView : ContentView
	{
		public SubframeView()
		{
			InitializeComponent();
		}
	}
}
