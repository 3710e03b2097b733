namespace Ixsalin.Image
{
    /// <summary>
    /// Image position of a custom click.
    /// </summary>
    public struct CustomClickPoint
    {
        public CustomClickPoint(int x, int y)
            : this()
        {
            this.X = x;
            this.Y = y;
        }

        public int X { get; private set; }

        public int Y { get; private set; }
    }
}
