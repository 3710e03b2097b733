// Part of the stand-in for Xamarin.Forms.Platform.MacOS (needs Xamarin.Mac): the view controller
// that shows a page in a window. It enables the page and all its descendants for layout, lays the
// page out to the window's content size, and makes it appear and disappear with the window.
using AppKit;

namespace Xamarin.Forms.Platform.MacOS
{
    class PageRenderer : NSViewController, IVisualElementRenderer
    {
        public PageRenderer(VisualElement element)
        {
            Element = element;
            EnablePlatform(element);
            element.DescendantAdded += (sender, e) => EnablePlatform(e.Element);
        }

        public VisualElement Element { get; }

        public NSViewController ViewController
        {
            get { return this; }
        }

        public override void ViewWillAppear()
        {
            (Element as Page)?.SendAppearing();
        }

        public override void ViewDidDisappear()
        {
            (Element as Page)?.SendDisappearing();
        }

        internal override void LayoutContent(double width, double height)
        {
            Element.Layout(new Rectangle(0, 0, width, height));
        }

        /// <summary>
        /// Marks the element and its descendants as having a platform, without which
        /// Xamarin.Forms neither measures nor lays them out.
        /// </summary>
        static void EnablePlatform(Element element)
        {
            if (element is VisualElement visualElement)
            {
                visualElement.IsPlatformEnabled = true;
            }

            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                EnablePlatform(child);
            }
        }
    }
}
