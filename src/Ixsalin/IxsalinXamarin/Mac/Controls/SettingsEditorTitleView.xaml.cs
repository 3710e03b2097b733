/*
 * Code-behind for a compiled XAML content view with no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class SettingsEditorTitleView : ContentView
	{
		public SettingsEditorTitleView ()
		{
			// Builds the child controls declared in the view's XAML.
			InitializeComponent ();
		}
	}
}
