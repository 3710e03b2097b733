using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ixsalin.IxsalinXamarin.Mac.Controls {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CoolingControlView : ContentView {
		public CoolingControlView() {
			// Builds the XAML content: the on/off toggle, the settings editor and the sensor
			// temperature and window heater rows, bound to the context.
			InitializeComponent();
		}
	}
}
