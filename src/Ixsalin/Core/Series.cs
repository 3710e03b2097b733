/*
 * Lists value raised to each power from startPower to endPower inclusive; (-1, 2, 10) gives 0.1,
 * 1, 10, 100.
 */
using System;

namespace Ixsalin.Core
{
	public static class Series
	{
		public static IArray<double> GeneratePowerSeries(int startPower, int endPower, double value)
		{
			var list = new SimpleArray<double>();
			for (int n = startPower; n <= endPower; n++)
			{
				list.Add(Math.Pow(value, n));
			}
			return list;
		}
	}
}
