/*
 * Code-behind for a XAML content view that loads its markup and exposes the markup's rangeControl
 * as RangeControl.
 */
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
	public partial class SettingsEditorSmartRangeDoubleItemView : ContentView
	{
		public SettingsEditorSmartRangeDoubleItemView()
		{
			InitializeComponent();
		}

		public SmartRangeDoubleControl RangeControl
		{
			get
			{
				return this.rangeControl;
			}
		}
	}
}
