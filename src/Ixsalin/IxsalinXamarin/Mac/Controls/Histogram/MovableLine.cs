/*
 * Represents a vertical marker line that the user drags sideways across the histogram. Its
 * position is kept both in axis units and in pixels, and the axis helper converts between the two.
 * While the mouse is down, each move clamps the axis value to the bounds, snaps the pixel position
 * to that value, moves both lines and raises CurrentPositionChanged. Two Line objects are
 * positioned together: a thin one in the given colour and a 10-wide red one.
 */
using System;

using Ixsalin.Core;
using SkiaSharp;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls.Histogram
{
	public class MovableLine
	{
		private Grid mainCanvas;

		public Line line;
		public Line surroundingLine;

		private double screenPosition;
		private double axisPosition;

		private bool mouseIsDown;

		private double boundLow;
		private double boundHigh;

		private IAxesHelper axisHelper;

		public MovableLine(Grid parent, SKColor colour, int initPosition, IAxesHelper axisHelper)
		{
			mainCanvas = parent;

			axisPosition = initPosition;
			screenPosition = axisHelper.GetScreenX(initPosition);
			this.axisHelper = axisHelper;

			mouseIsDown = false;

			var paint = new SKPaint();
			paint.Color = colour;
			paint.StrokeWidth = 2;
			paint.Style = SKPaintStyle.Stroke;
			line = new Line(paint);

			var paint2 = new SKPaint();
			paint2.Color = new SKColor(255, 0, 0);
			paint2.StrokeWidth = 10;
			paint2.Style = SKPaintStyle.Stroke;
			surroundingLine = new Line(paint2);

			boundLow = 0;
			// By default the marker's range is 0 to 65535 on the axis.
			boundHigh = 65535;

			AssertPosition();
		}

		public void Shutdown()
		{
			mainCanvas.SizeChanged -= OnParentSizeChanged;
		}

		private void OnMouseEnter(object sender, EventArgs e)
		{
			// Hovering widens the stroke from 2 to 5.
			line.paint.StrokeWidth = 5;
		}

		private void OnMouseLeave(object sender, EventArgs e)
		{
			line.paint.StrokeWidth = 2;
		}

		public void OnMouseLeftButtonDown()
		{
			SetMouseIsDown();
		}

		public void SetMouseIsDown()
		{
			mouseIsDown = true;
		}

		public void OnMouseMove(Point position)
		{
			if (!mouseIsDown)
			{
				return;
			}

			screenPosition = position.X;

			axisPosition = axisHelper.GetAxisX(screenPosition);
			
			// With the default bounds, 0.6 snaps to 0 and 70000 clamps to 65535; values from
			// boundLow to 1 become 0 only when boundLow is below 1.
			if (axisPosition < boundLow)
			{
				axisPosition = boundLow;
			}
			else if (axisPosition < 1)
			{
				axisPosition = 0;
			}
			else if (axisPosition > boundHigh)
			{
				axisPosition = boundHigh;
			}

			// The pixel position is recomputed from the clamped value, so the line stops at the
			// bound instead of following the pointer.
			screenPosition = axisHelper.GetScreenX(axisPosition);

			AssertPosition();
			FireCurrentPositionChanged();
		}

		public void OnMouseButtonUp()
		{
			mouseIsDown = false;
		}

		private void OnParentSizeChanged(object sender, EventArgs e)
		{
			AssertPosition();
		}

		private void AssertPosition()
		{
			var x = screenPosition;
			// A non-finite pixel position leaves both lines where they were.
			if (double.IsNaN(x) || double.IsInfinity(x))
			{
				return;
			}

			line.X1 = x;
			line.Y1 = 0;
			line.X2 = x;
			// Both lines span the full height of the canvas at the same x.
			line.Y2 = mainCanvas.Height;

			surroundingLine.X1 = x;
			surroundingLine.Y1 = 0;
			surroundingLine.X2 = x;
			surroundingLine.Y2 = mainCanvas.Height;
		}

		/// <summary>
		/// Maps the stored axis value again, which keeps the line at the same value after the axis
		/// range or size changes.
		/// </summary>
		public void Refresh()
		{
			SetCurrentPosition(axisPosition);
		}

		public void SetCurrentPosition(double value)
		{
			// Sets the position directly, without the bound clamping and without raising
			// CurrentPositionChanged.
			axisPosition = value;
			screenPosition = axisHelper.GetScreenX(value);
			AssertPosition();
		}

		public event EventHandler CurrentPositionChanged;

		private void FireCurrentPositionChanged()
		{
			Tools.FireHandler(CurrentPositionChanged, this);
		}

		public double CurrentPosition
		{
			get { return axisPosition; }
		}

		public double XScreenPosition
		{
			get { return screenPosition; }
		}

		public double BoundLow
		{
			get { return boundLow; }
			set { boundLow = value; }
		}

		public double BoundHigh
		{
			get { return boundHigh; }
			set { boundHigh = value; }
		}
	}
}
