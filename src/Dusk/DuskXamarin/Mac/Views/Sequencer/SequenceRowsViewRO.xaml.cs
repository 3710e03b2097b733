/*
 * Xamarin.Forms content view whose constructor builds its layout from the paired XAML.
 */
using Xamarin.Forms;

namespace Dusk.DuskXamarin.Mac.Views.Sequencer
{
	public partial class SequenceRowsViewRO : ContentView
	{
		public SequenceRowsViewRO()
		{
			InitializeComponent();
		}
	}
}
