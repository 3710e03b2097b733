// Stand-in for CoreGraphics.CGRect (Xamarin.Mac, macOS only): a rectangle in screen points, origin
// at the bottom left as on macOS; Left/Top are X/Y as in Xamarin.Mac.
namespace CoreGraphics
{
    public struct CGRect
    {
        public CGRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public CGRect(CGPoint location, CGSize size) : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public double Left
        {
            get { return X; }
        }

        public double Top
        {
            get { return Y; }
        }

        public double Right
        {
            get { return X + Width; }
        }

        public double Bottom
        {
            get { return Y + Height; }
        }

        public CGPoint Location
        {
            get { return new CGPoint(X, Y); }
            set { X = value.X; Y = value.Y; }
        }

        public CGSize Size
        {
            get { return new CGSize(Width, Height); }
            set { Width = value.Width; Height = value.Height; }
        }

        public override string ToString()
        {
            return "{" + Location + ", " + Size + "}";
        }
    }
}
