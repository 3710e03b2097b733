/*
 * Builds a SkiaSharp path that draws a histogram as a polyline in one colour. Each bucket is
 * placed at its centre, stretched and shifted in x-axis units, and then mapped to screen
 * coordinates through the shared axis helper. Any change to the histogram, offset or stretch
 * rebuilds the path. Only buckets that fall within the x limits are drawn.
 */
using Ixsalin.Core;
using SkiaSharp;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls.Histogram
{
	internal class ColourLine
	{
		private SKPath line;
		private SKPaint paint;
		private double offset;
		private double stretch;

		private IHistogram histogram;

		private IAxesHelper axisHelper;
		private double xMin;
		private double xMax;

		public ColourLine(SKColor color, IAxesHelper axisHelper, double xMin, double xMax)
		{
			line = new SKPath();
			paint = new SKPaint();
			paint.Color = color;
			paint.StrokeWidth = 2;
			paint.Style = SKPaintStyle.Stroke;

			offset = 0;
			stretch = 1;

			this.xMin = xMin;
			this.xMax = xMax;

			this.axisHelper = axisHelper;
		}

		public void Clear()
		{
			histogram = null;
			Recalculate();
		}

		public void SetHistogram(IHistogram histogram)
		{
			this.histogram = histogram;
			Recalculate();
		}
		
		public void SetOffset(double value)
		{
			// When Equation.Compare with the 1.0 argument reports the new offset Equal to the
			// current one, nothing is rebuilt.
			if (Equation.Compare(value, offset, 1.0) == InEquality.Equal)
			{
				return;
			}
			offset = value;
			Recalculate();
		}

		public void SetStretch(double value)
		{
			// The stretch uses a 0.001 argument to Equation.Compare, so finer changes still count
			// as different.
			if (Equation.Compare(value, stretch, 0.001) == InEquality.Equal)
			{
				return;
			}
			stretch = value;
			Recalculate();
		}

		private void Recalculate()
		{
			// The same SKPath object is reset and refilled, so anyone holding the Line reference
			// sees the new curve.
			line.Reset();
			if (histogram == null)
			{
				return;
			}
			line.AddPath(
				CreateGeometry());
		}
		
		private SKPath CreateGeometry()
		{
			var buckets = histogram.Buckets;
			var bucketsCount = buckets.Length;
			var bucketSize = histogram.BucketSize;
			var halfSize = 0.5 * bucketSize;
			var geometry = new SKPath();
			
			for (var i = 0; i < bucketsCount; i++)
			{
				// For example, with a bucket size of 10, bucket 2, a stretch of 2 and an offset of
				// 5, the centre is 25 and the x value is 2 * 25 + 5 = 55.
				var xValue = (stretch * (i * bucketSize + halfSize) + offset);

				if (xValue < XMin)
				{
					continue;
				}
				// When stretch is positive the x values grow with i, so the first bucket past xMax
				// ends the loop.
				if (xValue > xMax)
				{
					break;
				}

				var yValue = buckets[i];
				var point = axisHelper.GetScreenPoint(xValue, yValue);
				// LineTo on an empty path starts at the origin, so the curve's first point
				// is added with MoveTo.
				if (geometry.PointCount == 0)
				{
					geometry.MoveTo(new SKPoint((float)point.X, (float)point.Y));
				}
				else
				{
					geometry.LineTo(new SKPoint((float)point.X, (float)point.Y));
				}
			}
			return geometry;
		}

		public SKPath Line
		{
			get { return line; }
		}

		public double Offset
		{
			get { return offset; }
			set { SetOffset(value); }
		}

		public double Stretch
		{
			get { return stretch; }
			set { SetStretch(value); }
		}

		/// <summary>
		/// Changing XMin or XMax does not rebuild the path; the new limits apply on the next
		/// rebuild.
		/// </summary>
		public double XMin
		{
			get { return xMin; }
			set { xMin = value; }
		}

		public double XMax
		{
			get { return xMax; }
			set { xMax = value; }
		}

		public SKPaint Paint
		{
			get {
				return paint;
			}
		}
	}
}
