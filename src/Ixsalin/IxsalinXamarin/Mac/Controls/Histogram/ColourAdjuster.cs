/*
 * Turns a horizontal mouse drag into a change of a single value measured in x-axis units. A press
 * records the current value and the axis position under the pointer. Each later move adds how far
 * the pointer has travelled on the axis and raises ValueUpdated. A transparent Grid, added to the
 * parent and kept at the parent's size, carries the adjuster's visibility.
 */
using System;
using Ixsalin.Core;
using SkiaSharp;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls.Histogram
{
	internal class ColourAdjuster
	{
		private readonly Grid parent;
		private Grid surface;
		private IAxesHelper axisHelper;

		private double value;

		private bool isMouseDown;
		private double originalValue;
		private double anchorValue;

		public ColourAdjuster(Grid parent, IAxesHelper axisHelper)
		{
			this.parent = parent;
			this.axisHelper = axisHelper;

			surface = new Grid();
			parent.Children.Add(surface);

			value = 0;
			isMouseDown = false;
			anchorValue = 0;

			AssertSize();
			parent.SizeChanged += OnParentSizeChanged;
		}

		public void OnMouseDown(Point pos)
		{
			isMouseDown = true;
			originalValue = value;
			// The anchor is converted to axis units, so the drag distance follows the axis scale
			// rather than pixels.
			anchorValue = axisHelper.GetAxisX(pos.X);
		}

		public void OnMouseMove(Point pos)
		{
			if (!isMouseDown)
			{
				return;
			}
			var newAnchorValue = axisHelper.GetAxisX(pos.X);

			// For example, pressing at axis 100 with value 20 and moving to axis 130 gives 20 + 30
			// = 50.
			value = originalValue + (newAnchorValue - anchorValue);
			FireValueUpdated();
		}

		public void OnMouseUp()
		{
			isMouseDown = false;
		}

		private void OnMouseLeave()
		{
			isMouseDown = false;
		}

		private void OnParentSizeChanged(object sender, EventArgs e)
		{
			AssertSize();
		}

		private void AssertSize()
		{
			surface.WidthRequest = parent.Width;
			surface.HeightRequest = parent.Height;
		}

		/// <summary>
		/// Unlike a drag, setting the value here raises no ValueUpdated event.
		/// </summary>
		public void SetValue(double value)
		{
			this.value = value;
		}

		public event EventHandler ValueUpdated;

		private void FireValueUpdated()
		{
			Tools.FireHandler(ValueUpdated, this);
		}

		public double Value
		{
			get { return value; }
			set { SetValue(value); }
		}

		public bool Visibility
		{
			get { return surface.IsVisible; }
			set { surface.IsVisible = value; }
		}
	}
}
