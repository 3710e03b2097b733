/*
 * Rectangle value made of an IxsalinSize and a Point2D location; the constructor takes width and
 * height before x and y, and ToString prints the location followed by the size in brackets.
 */
namespace Ixsalin.Core
{
	public struct IxsalinRect
	{
		public static IxsalinRect Zero { get { return zero; } }
		private static IxsalinRect zero = new IxsalinRect(0, 0, 0, 0);


		public IxsalinRect(double width, double height, double x, double y)
			:
			this()
		{
			this.Size = new IxsalinSize(width, height);
			this.Location = new Point2D(x, y);
		}

		public override string ToString()
		{
			return string.Format("{0} [{1}]", Location, Size);
		}

		public IxsalinSize Size { get; private set; }
		public Point2D Location { get; private set; }
	}
}
