/*
 * Raw pointer loops over pixel buffers: copies, colour lookup into three bytes per pixel,
 * histograms, float conversion and a demosaic of single-site Bayer planes. None of them checks
 * bounds, so every buffer must hold the count or dimensions passed in. The demosaic works in
 * steps: SetRawPixel places the raw samples in a full-size plane, InterpolateRows fills the gaps
 * in those rows and InterpolateColumns fills the other rows at the raw columns. InterpolateCentres
 * fills the remaining cells from values the two steps before it wrote, so it must run last.
 */
namespace Ixsalin.Core
{
	public static class IxsalinFastFuncWrapper
	{
		public unsafe static void IxsalinFastByteCopy(byte* source, byte* destination, int nByte)
		{
			for (int i = 0; i < nByte; i++)
			{
				destination[i] = source[i];
			}
		}

		public unsafe static void IxsalinFastPixelCopy(ushort* source, ushort* destination, int nPixel)
		{
			for (int i = 0; i < nPixel; i++)
			{
				destination[i] = source[i];
			}
		}

		/// <summary>
		/// Writes blue, green and red bytes in that order, so results needs 3 × length bytes and
		/// pixel 2 lands in results[6] to [8]. Each table is indexed by the raw value and must
		/// cover the largest value present.
		/// </summary>
		public unsafe static void IxsalinFastLookupColour(ushort* redPixels, ushort* greenPixels, ushort* bluePixels, byte* redlookup, byte* greenlookup, byte* bluelookup, byte* results, int length)
		{
			int col = 0;

			for (int i = 0; i < length; i++)
			{
				results[col++] = bluelookup[bluePixels[i]];
				results[col++] = greenlookup[greenPixels[i]];
				results[col++] = redlookup[redPixels[i]];
			}
		}

		/// <summary>
		/// Sums pixelCount in runs of bucketSize, so it needs nBucket × bucketSize entries. With
		/// bucketSize 256 and only buckets 1 and 3 non-empty, start is 256 and end is 768. When
		/// every bucket is empty, isValid is false and start and end are left as passed.
		/// </summary>
		public unsafe static void IxsalinFastPixelHistogramCalculate(int nBucket, int bucketSize, int* pixelCount, int* buckets, ref int start, ref int end, ref bool isValid)
		{
			bool startSet = false;

			for (int i = 0; i < nBucket; i++)
			{
				var baseIndex = i * bucketSize;
				var value = 0;

				for (int j = 0; j < bucketSize; j++)
				{
					value += pixelCount[baseIndex + j];
				}

				buckets[i] = value;

				if (value != 0)
				{
					end = bucketSize * i;

					if (!startSet)
					{
						start = bucketSize * i;
						startSet = true;
					}
				}
			}

			isValid = startSet;
		}

		/// <summary>
		/// Counts the pixels of the region inside the margins into buckets of bucketSize levels.
		/// </summary>
		public unsafe static void IxsalinFastPixelHistogramMarginCalculate(int bucketSize, int width, int height, int widthMargin, int heightMargin, ushort* pixels, int* buckets)
		{
			// buckets is only incremented, never cleared, and needs 65535 / bucketSize + 1
			// entries; with bucketSize 256, a pixel of 1000 counts in bucket 3.
			for (int y = heightMargin; y < height - heightMargin; y++)
			{
				ushort* row = pixels + y * width;
				for (int x = widthMargin; x < width - widthMargin; x++)
				{
					buckets[row[x] / bucketSize]++;
				}
			}
		}

		public unsafe static void IxsalinFastPixelToFloat(ushort* source, float* destination, int nPixel)
		{
			for (int i = 0; i < nPixel; i++)
			{
				destination[i] = source[i];
			}
		}

		/// <summary>
		/// Values outside 0 to 65535 are clamped; with round set they are rounded to the nearest
		/// level, otherwise truncated.
		/// </summary>
		public unsafe static void IxsalinFastFloatToPixel(float* source, ushort* destination, int nPixel, bool round)
		{
			for (int i = 0; i < nPixel; i++)
			{
				// With round, 1.6 becomes 2.1 and truncates to 2; without it, 1.6 becomes 1. A
				// value of -3 gives 0 and 70000 gives 65535.
				float value = round ? source[i] + 0.5f : source[i];
				destination[i] = value <= 0 ? (ushort)0 : value >= 65535 ? (ushort)65535 : (ushort)value;
			}
		}

		/// <summary>
		/// Copies the raw samples of one Bayer site (the rows and columns of the given oddness) into
		/// the result plane, which is finalWidth wide.
		/// </summary>
		public unsafe static void IxsalinFastDebayerSetRawPixel(ushort* result, ushort* raw, bool isOddRow, bool isOddColumn, int rawWidth, int finalWidth, int finalHeight, int xGap)
		{
			// Reads with the rawWidth stride and writes with the finalWidth stride, so raw columns
			// beyond finalWidth are skipped. With isOddRow false and isOddColumn true, it fills
			// (0,1), (0,3) and so on, then (2,1) and so on.
			for (int y = isOddRow ? 1 : 0; y < finalHeight; y += 2)
			{
				for (int x = isOddColumn ? 1 : 0; x < finalWidth; x += 2)
				{
					result[y * finalWidth + x] = raw[y * rawWidth + x];
				}
			}
		}

		/// <summary>
		/// Fills the other columns of the rows that hold raw samples, from their left and right
		/// neighbours (the one neighbour at an edge).
		/// </summary>
		public unsafe static void IxsalinFastDebayerInterpolateRows(ushort* result, int width, int height, bool rowIsOdd, bool columnIsOdd)
		{
			for (int y = rowIsOdd ? 1 : 0; y < height; y += 2)
			{
				ushort* row = result + y * width;
				for (int x = columnIsOdd ? 0 : 1; x < width; x += 2)
				{
					// The sum is taken as an int before the shift, so 100 and 201 average to 150
					// without overflow. Column 0 copies column 1, and the last column copies its
					// left neighbour.
					row[x] = x == 0 ? row[1] : x == width - 1 ? row[x - 1] : (ushort)((row[x - 1] + row[x + 1]) >> 1);
				}
			}
		}

		/// <summary>
		/// Fills the other rows of the columns that hold raw samples, from the samples above and
		/// below (the one neighbour at an edge).
		/// </summary>
		public unsafe static void IxsalinFastDebayerInterpolateColumns(ushort* result, int width, int height, bool rowIsOdd, bool columnIsOdd)
		{
			for (int y = rowIsOdd ? 0 : 1; y < height; y += 2)
			{
				ushort* row = result + y * width;
				for (int x = columnIsOdd ? 1 : 0; x < width; x += 2)
				{
					// row[x - width] and row[x + width] are the cells above and below; row 0 takes
					// the row below, and the last row takes the row above.
					row[x] = y == 0 ? row[x + width] : y == height - 1 ? row[x - width] : (ushort)((row[x - width] + row[x + width]) >> 1);
				}
			}
		}

		/// <summary>
		/// Fills cells whose row and column both lack raw samples. The left and right neighbours
		/// come from InterpolateColumns, and those above and below come from InterpolateRows.
		/// Interior cells average four neighbours (100, 200, 300 and 400 give 1000 &gt;&gt; 2 =
		/// 250), border cells average three and corners two.
		/// </summary>
		public unsafe static void IxsalinFastDebayerInterpolateCentres(ushort* result, int width, int height, bool rowIsOdd, bool columnIsOdd)
		{
			// index starts at the first such cell: column 0 or 1, and row 1 when the raw rows are
			// even, otherwise row 0.
			var index = columnIsOdd ? 0 : 1;

			if (!rowIsOdd)
			{
				index += width;
			}

			var xcount = width - 2;
			var ycount = height - 2;

			var xm1 = index - 1;
			var xp1 = index + 1;
			var ym1 = index - width;
			var yp1 = index + width;

			// When row 0 holds no raw samples, it has no row above, so it is handled here without
			// ym1.
			if (rowIsOdd)
			{
				if (columnIsOdd)
				{
					result[index] = (ushort)(0.5 * (result[xp1] + result[yp1]));

					xm1 += 2;
					xp1 += 2;
					ym1 += 2;
					yp1 += 2;
					index += 2;
				}

				for (int i = 0; i < xcount; i += 2)
				{
					result[index] = (ushort)((1.0 / 3) * (result[xm1] + result[xp1] + result[yp1]));

					xm1 += 2;
					xp1 += 2;
					ym1 += 2;
					yp1 += 2;
					index += 2;
				}

				if (!columnIsOdd)
				{
					result[index] = (ushort)(0.5 * (result[xm1] + result[yp1]));

					xm1 += 2;
					xp1 += 2;
					ym1 += 2;
					yp1 += 2;
					index += 2;
				}

				// With an even width the steps along a row add up to width, so this further width
				// skips the raw row and lands two rows down at the starting column.
				xm1 += width;
				xp1 += width;
				ym1 += width;
				yp1 += width;
				index += width;
			}

			for (int j = 0; j < ycount; j += 2)
			{
				if (columnIsOdd)
				{
					result[index] = (ushort)((1.0 / 3) * (result[xp1] + result[ym1] + result[yp1]));

					xm1 += 2;
					xp1 += 2;
					ym1 += 2;
					yp1 += 2;
					index += 2;
				}

				for (int i = 0; i < xcount; i += 2)
				{
					result[index] = (ushort)((result[xm1] + result[xp1] + result[ym1] + result[yp1]) >> 2);

					xm1 += 2;
					xp1 += 2;
					ym1 += 2;
					yp1 += 2;
					index += 2;
				}

				if (!columnIsOdd)
				{
					result[index] = (ushort)((1.0 / 3) * (result[xm1] + result[ym1] + result[yp1]));

					xm1 += 2;
					xp1 += 2;
					ym1 += 2;
					yp1 += 2;
					index += 2;
				}

				xm1 += width;
				xp1 += width;
				ym1 += width;
				yp1 += width;
				index += width;
			}

			// When the raw rows are even, the last row has no row below, so yp1 is not read there.
			if (!rowIsOdd)
			{
				if (columnIsOdd)
				{
					result[index] = (ushort)(0.5 * (result[xp1] + result[ym1]));

					xm1 += 2;
					xp1 += 2;
					ym1 += 2;
					yp1 += 2;
					index += 2;
				}

				for (int i = 0; i < xcount; i += 2)
				{
					result[index] = (ushort)((1.0 / 3) * (result[xm1] + result[xp1] + result[ym1]));

					xm1 += 2;
					xp1 += 2;
					ym1 += 2;
					yp1 += 2;
					index += 2;
				}

				if (!columnIsOdd)
				{
					result[index] = (ushort)(0.5 * (result[xm1] + result[ym1]));

					xm1 += 2;
					xp1 += 2;
					ym1 += 2;
					yp1 += 2;
					index += 2;
				}
			}
		}
	}

	[System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
	public static class IIxsalinFileExtender
	{
		public static string GetShortFileName(this IIxsalinFile file)
		{
			if (string.IsNullOrEmpty(file.Path.Value))
			{
				return string.Empty;
			}

			return Tools.GetShortDirPath(file.Path.Value);
		}
	}

	/// <summary>
	/// Any non-empty path counts as valid; unlike IxsalinDirectory, this class never looks at the
	/// disk.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
	public class IxsalinFile : PropertySettableBase<IIxsalinFile>, IIxsalinFile
	{
		private SmartHandler<bool> isValid;

		public IxsalinFile() : this(string.Empty)
		{
		}

		public IxsalinFile(string path)
		{
			this.Path = new SmartHandler<string>(path);
			this.isValid = new SmartHandler<bool>(false);
			this.Edit = new SmartAction(this.OnEdit);
			AddListen(this.Path, AssertValid, true);
		}

		private void AssertValid()
		{
			this.isValid.Value = !string.IsNullOrEmpty(this.Path.Value);
		}

		public void OnEdit()
		{
			IxsalinFileSelector.App.SelectFile(this);
		}

		public ISmartHandler<bool> IsValid
		{
			get { return this.isValid; }
		}

		public ISetableSmartHandler<string> Path
		{
			get; private set;
		}

		public ISmartAction Edit
		{
			get; private set;
		}
	}
}
