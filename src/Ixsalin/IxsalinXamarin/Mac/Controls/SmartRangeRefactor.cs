/*
 * Holds a line segment as two Skia points and a paint, with double coordinate properties stored as
 * float. Adds SKCanvas extensions that draw such a line or an IxsalinPath.
 */
using Ixsalin.Core;
using SkiaSharp;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
	public class Line
	{
		public SKPoint start;
		public SKPoint end;
		public SKPaint paint;

		public double X1
		{
			get
			{
				return start.X;
			}
			set
			{
				// Precision beyond float is lost, so reading X1 back may differ slightly from the
				// double that was set.
				start.X = (float)value;
			}
		}
		public double Y1
		{
			get
			{
				return start.Y;
			}
			set
			{
				start.Y = (float)value;
			}
		}

		public double X2
		{
			get
			{
				return end.X;
			}
			set
			{
				end.X = (float)value;
			}
		}
		public double Y2
		{
			get
			{
				return end.Y;
			}
			set
			{
				end.Y = (float)value;
			}
		}

		public Line(SKPoint start, SKPoint end, SKPaint paint)
		{
			this.start = start;
			this.end = end;
			this.paint = paint;
		}

		/// <summary>
		/// Both points stay at (0,0) until the coordinate setters place them.
		/// </summary>
		public Line(SKPaint paint)
		{
			this.paint = paint;
		}

	}

	static class SKCanvasExtension
	{
		public static void DrawLine(this SKCanvas canvas, Line line)
		{
			canvas.DrawLine(line.start, line.end, line.paint);
		}

		public static void DrawIxsalinPath(this SKCanvas canvas, Graph.IxsalinPath path)
		{
			canvas.DrawPath(path.path, path.paint);
		}
	}
}
