// Stand-in for Xamarin.Forms.Platform.MacOS.IVisualElementRenderer (needs Xamarin.Mac): what
// Platform.CreateRenderer gives for an element.
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        NSViewController ViewController { get; }
    }
}
