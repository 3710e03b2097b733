namespace Ixsalin.Core
{
	public class RangeValueControl
	{
		/// <summary>
		/// Shared null-object control.
		/// </summary>
		static RangeValueControlEmpty empty = new RangeValueControlEmpty();

		public static IRangeValueControl Empty { get { return empty; } }
	}
}
