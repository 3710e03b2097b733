// Stand-in for CoreGraphics.CGSize (Xamarin.Mac, macOS only).
namespace CoreGraphics
{
    public struct CGSize
    {
        public CGSize(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }

        public override string ToString()
        {
            return "{" + Width + ", " + Height + "}";
        }
    }
}
