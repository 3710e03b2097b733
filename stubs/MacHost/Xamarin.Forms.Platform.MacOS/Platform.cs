// Stand-in for Xamarin.Forms.Platform.MacOS.Platform (needs Xamarin.Mac): makes the renderer that
// shows an element in a window.
namespace Xamarin.Forms.Platform.MacOS
{
    public static class Platform
    {
        public static IVisualElementRenderer CreateRenderer(VisualElement element)
        {
            return new PageRenderer(element);
        }
    }
}
