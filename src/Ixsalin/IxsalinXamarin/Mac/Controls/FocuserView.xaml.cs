using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ixsalin.IxsalinXamarin.Mac.Controls {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FocuserView : ContentView {
		public FocuserView() {
			// Builds the XAML content; the editor binds to the context's Settings.
			InitializeComponent();
		}
	}
}
