
/*
 * Adds span helpers to any IGraphParam, returning max minus min per axis; XMin 10 and XMax 60 give
 * 50.
 */
namespace Ixsalin.Core.Graph
{
	public static class IGraphParamExtender
	{
		public static double XRange(this IGraphParam param)
		{
			return param.XMax - param.XMin;
		}

		public static double YRange(this IGraphParam param)
		{
			return param.YMax - param.YMin;
		}
	}
}
