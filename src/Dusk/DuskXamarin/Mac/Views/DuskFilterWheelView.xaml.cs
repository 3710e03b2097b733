using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Dusk.DuskXamarin.Mac.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DuskFilterWheelView : ContentView
	{
		public DuskFilterWheelView()
		{
			InitializeComponent();
		}
	}
}
