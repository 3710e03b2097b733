// Stand-in for CoreGraphics.CGPoint (Xamarin.Mac, macOS only).
namespace CoreGraphics
{
    public struct CGPoint
    {
        public CGPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public override string ToString()
        {
            return "{" + X + ", " + Y + "}";
        }
    }
}
