/*
 * Code-behind for a Xamarin.Forms view whose layout is declared in XAML.
 */
using System.CodeDom.Compiler;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Ixsalin.IxsalinXamarin.Mac.Controls;

namespace Dusk.DuskXamarin.Mac.Views.Sequencer
{
	public partial class SequenceManagerView : ContentView
	{
		public SequenceManagerView()
		{
			// Builds the XAML-declared children; named elements stay null until this runs.
			InitializeComponent();

		}
    }
}
