/*
 * Wraps a time span range control declared in the XAML and exposes that named element to code
 * through RangeControl.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Shapes;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
	public partial class SettingsEditorSmartRangeTimeSpanItemView : ContentView
	{

		public SettingsEditorSmartRangeTimeSpanItemView()
		{
			InitializeComponent();
		}

		public SmartTimeSpanRangeControl RangeControl
		{
			get
			{
				return this.rangeControl;
			}
		}
	}
}
