/*
 * Immutable width and height pair whose ToString joins the two with a comma.
 */
namespace Ixsalin.Core
{
	public struct IxsalinSize
	{
		public static IxsalinSize Zero { get { return zero; } }
		private static IxsalinSize zero = new IxsalinSize(0, 0);

		public IxsalinSize(double width, double height)
			:
			this()
		{
			this.Width = width;
			this.Height = height;
		}

		public override string ToString()
		{
			// Uses current-culture formatting, so a size of 3.5 by 2 prints as "3.5,2", or as
			// "3,5,2" where the decimal separator is a comma.
			return string.Format("{0},{1}", Width, Height);
		}

		public double Width { get; private set; }
		public double Height { get; private set; }
	}
}
