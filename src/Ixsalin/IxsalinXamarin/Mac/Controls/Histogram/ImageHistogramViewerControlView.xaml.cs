/*
 * Xamarin.Forms view whose layout comes from XAML compiled at build time; its constructor only
 * loads that layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using Ixsalin.Image;
using Ixsalin.IxsalinXamarin.Mac.Controls;
using Ixsalin.Image.Control;

namespace Ixsalin.IxsalinXamarin.Mac.Controls.Histogram
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImageHistogramViewerControlView : ContentView
	{

		public ImageHistogramViewerControlView()
		{
			// Named XAML elements stay null until this call builds them.
			InitializeComponent();
		}
	}
}
