/*
 * Measures a star's extent at a given pixel by walking outwards from it in four directions: both
 * ways along its row and both ways along its column. Each walk, done by GetValues, records where
 * pixels first fall below a half level and where they first fall below a background threshold. The
 * four results form horizontal and vertical FWHM profiles centred on x and y.
 */
using System.Collections.Generic;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class FWHM2DCalculator: IFWHM2DCalculator
	{
		public IFWHM2D Calculate(IPixelList pixels, int x, int y)
		{
			var width = pixels.Width;
			var height = pixels.Height;
			var rawPixel = pixels.RawArray;
			var stats = pixels.Stats;

			// These are flat array indices: lineAtX is the start of row y, lineAfterLineAtX is the
			// start of the next row, and columnEnd is the index of column x in the last row. They
			// bound the four walks.
			var lineAtX = y *width;
			var lineAfterLineAtX = lineAtX + width;
			var column = x;
			var columnEnd = width * (height - 1) + x;
			var centerOfStar = y * width + x;
			double atCenter = pixels.RawArray[centerOfStar];

			// The background threshold is the image mean plus a quarter of its standard deviation.
			var focusCheckValue = stats.Mean + 0.25 * stats.SD;
			var halfValue = Equation.Mid(focusCheckValue, atCenter);
			

			int lowHalfXEnd, lowXEnd;
			GetValues(pixels: rawPixel, defaultValue: x, halfValue: halfValue,
				fullValue: focusCheckValue, isForward: false, iterator: Iterators.BackwardLoop(centerOfStar, lineAtX),
				halfResult: out lowHalfXEnd, fullResult: out lowXEnd);

			int highHalfXEnd, highXEnd;
			GetValues(rawPixel, x, halfValue, focusCheckValue, true, Iterators.ForwardLoop(centerOfStar, lineAfterLineAtX),
				out highHalfXEnd, out highXEnd);

			int lowHalfYEnd, lowYEnd;
			GetValues(rawPixel, y, halfValue, focusCheckValue, false, Iterators.BackwardLoop(centerOfStar, column, width),
				out lowHalfYEnd, out lowYEnd);
			
			int highHalfYEnd, highYEnd;
			GetValues(rawPixel, y, halfValue, focusCheckValue, true, Iterators.ForwardLoop(centerOfStar, columnEnd, width),
				out highHalfYEnd, out highYEnd);

			var horizontal = new FWHM(lowXEnd, lowHalfXEnd, x, highHalfXEnd, highXEnd);
			var vertical = new FWHM(lowYEnd, lowHalfYEnd, y, highHalfYEnd, highYEnd);
			return new FWHM2D(vertical, horizontal);

		}

		/// <summary>
		/// Counts signed steps from defaultValue while reading the given indices. halfResult is the
		/// position of the first value below halfValue, and fullResult is the position of the first
		/// value below fullValue, where the walk stops. For example, going forward from x = 10 over
		/// values 900, 600, 300, 100 with a half level of 500 and a full level of 200 gives half 12
		/// and full 13. If nothing drops below, both end at defaultValue plus the whole step count.
		/// </summary>
		private static void GetValues(ushort[] pixels,int defaultValue, double halfValue, double fullValue,
			bool isForward, IEnumerable<int> iterator, out int halfResult, out int fullResult)
		{
			var complete = false;
			halfResult = defaultValue;
			fullResult = defaultValue;
			var increment = 0;
			foreach (var i in iterator)
			{
				double value = pixels[i];

				if (!complete && value < halfValue)
				{
					halfResult = defaultValue + increment;
					complete = true;
				}
				if (value < fullValue)
				{
					fullResult = defaultValue + increment;
					return;
				}
				if (isForward)
				{
					increment++;
				}
				else
				{
					increment--;
				}
			}
			if (!complete)
			{
				halfResult = defaultValue + increment;
			}
			fullResult = defaultValue + increment;
		}

	}
}
