/*
 * Turns a step count into a percentage: step 25 of 200 reports 12.5.
 */
namespace Ixsalin.Core
{
	public static class IProgressThreadInfoExtender
	{
		public static void SetProgress(this IProgressThreadInfo info, int i, int n)
		{
			info.SetProgress(100.0 * ((double)i / (double)n));
		}
	}
}
