/*
 * Converts data values to screen pixels and back for the histogram's two axes, each on a linear or
 * logarithmic scale. Each axis is a SingleAxisHelper that caches its range and inverse range, and
 * every setter recomputes those caches. Callers set the screen size, the value range and the axis
 * type in any order before mapping points. Screen y is flipped on the way out so that larger
 * values sit higher.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Image;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls.Histogram
{
	/// <summary>
	/// The x and y axes are independent, so each can have its own range, size and scale type.
	/// </summary>
	internal class AxisHelper : IAxesHelper
	{
		private SingleAxisHelper xAxis;
		private SingleAxisHelper yAxis;

		#region Constructor(s)

		public AxisHelper()
		{
			xAxis = new SingleAxisHelper();
			yAxis = new SingleAxisHelper();
		}

		#endregion

		#region Methods

		public void SetWidthAndHeight(double width, double height)
		{
			xAxis.SetScreenSize(width);
			yAxis.SetScreenSize(height);
		}

		public void SetValues(double xMin, double xMax, double yMin, double yMax)
		{
			xAxis.SetValues(xMin, xMax);
			yAxis.SetValues(yMin, yMax);
		}

		public void SetXValues(double xMin, double xMax)
		{
			xAxis.SetValues(xMin, xMax);
		}

		public void SetYValues(double yMin, double yMax)
		{
			yAxis.SetValues(yMin, yMax);
		}

		public void SetXAxisType(HistogramAxisType type)
		{
			xAxis.SetAxisType(type);
		}

		public void SetYAxisType(HistogramAxisType type)
		{
			yAxis.SetAxisType(type);
		}

		public double GetScreenX(double x)
		{
			return xAxis.GetScreenValue(x);
		}

		public double GetScreenY(double y)
		{
			// Screen y grows downwards, so the pixel height is subtracted from the size to put the
			// axis minimum at the bottom edge.
			return yAxis.ScreenSize - yAxis.GetScreenValue(y);
		}

		public double GetAxisX(double xScreen)
		{
			return xAxis.GetAxisValue(xScreen);
		}

		public double GetAxisY(double yScreen)
		{
			return yAxis.GetAxisValue(yScreen);
		}

		public Xamarin.Forms.Point GetScreenPoint(double x, double y)
		{
			// Uses the same y flip as GetScreenY, so points and single coordinates agree.
			return new Xamarin.Forms.Point(
				xAxis.GetScreenValue(x),
                yAxis.ScreenSize - yAxis.GetScreenValue(y));
		}

		#endregion

		#region Private Class(es)

		/// <summary>
		/// Maps one dimension; the cached inverse values turn each mapping into a multiplication.
		/// </summary>
		private class SingleAxisHelper
		{
			#region Properties

			private double screenSize;
			private double invScreenSize;

			private double actualMinValue;
			private double logActualMinValue;

			private double actualMaxValue;
			private double logActualMaxValue;

			private double actualRange;
			private double logActualRange;

			private double invRange;

			private HistogramAxisType axisType;

			#endregion

			#region Constructor(s)

			/// <summary>
			/// Starts as a linear 100-pixel axis over 0 to 10.
			/// </summary>
			public SingleAxisHelper()
			{
				screenSize = 100;
				invScreenSize = 1 / 100.0;

				actualMinValue = 0.0;
				logActualMinValue = 0.0;

				actualMaxValue = 10.0;
				logActualMaxValue = 1.0;

				actualRange = 10;
				invRange = 1 / 10.0;
				
				axisType = HistogramAxisType.Normal;
			}

			#endregion

			#region Methods

			public void SetScreenSize(double size)
			{
				screenSize = size;
				invScreenSize = 1 / size;

				// Only invScreenSize depends on the size, but the range caches are refreshed as
				// well.
				AssertCurrentValues();
			}

			public void SetValues(double minValue, double maxValue)
			{
				// The minimum used for the logarithm is raised to 1 so its logarithm is never
				// negative or infinite; Log(1) is 0.
				var logMinValue = minValue;
				if (logMinValue < 1.0)
				{
					logMinValue = 1.0;
				}
				actualMinValue = minValue;
				logActualMinValue = Math.Log(logMinValue);

				actualMaxValue = maxValue;
				logActualMaxValue = Math.Log(maxValue);

				AssertCurrentValues();
			}

			public void SetAxisType(HistogramAxisType type)
			{
				// Setting the same type again skips the recalculation.
				if (axisType == type)
				{
					return;
				}
				axisType = type;
				AssertCurrentValues();
			}

			private void AssertCurrentValues()
			{
				// The log range uses the same floor of 1 as logActualMinValue, so a range of 1 to
				// 100 gives Log(100) - Log(1) = Log(100).
				actualRange = actualMaxValue - actualMinValue;
				logActualRange = Math.Log(actualMaxValue) - Math.Log(Math.Max(actualMinValue, 1.0));

				// Any type other than Normal takes the log range.
				switch (axisType)
				{
					case HistogramAxisType.Normal:
						invRange = 1.0 / actualRange;
						break;
					default:
						invRange = 1.0 / logActualRange;
						break;
				}
			}

			public double GetScreenValue(double value)
			{
				// On a log axis values of 1 or less are treated as 1 before being logged.
				// For a range of 1 to 100 on a 200-pixel axis, 10 maps to
				// Log(10)/Log(100)*200 = 100.
				if (axisType == HistogramAxisType.Log)
				{
					value = Math.Log(Math.Max(value, 1.0)) - logActualMinValue;
				}
				else
				{
					value = value - actualMinValue;
				}
				// A linear axis scales the value after subtracting the minimum, so with a
				// minimum of 5 the value 5 maps to 0.
				var value2 = value * invRange;
				return screenSize * value2;
			}

			public double GetAxisValue(double screen)
			{
				switch (axisType)
				{
					case HistogramAxisType.Normal:
						var invScreen = invScreenSize * screen;
						// The linear inverse, for example a 0 to 10 range on 100 pixels maps pixel
						// 50 back to 5.
						return actualMinValue + actualRange * invScreen;
					case HistogramAxisType.Log:
						// Inverts the log mapping: for a range of 1 to 100 on 200 pixels, pixel
						// 100 gives Exp(0.5 * Log(100) + 0) = 10.
						return Math.Exp(
							screen / screenSize * logActualRange +
							logActualMinValue);
					default:
						throw new NotImplementedException("Axis Type Not Implemented");
				}
			}

			#endregion

			#region Accessor(s)

			public double ScreenSize
			{
				get { return screenSize; }
			}

			#endregion
		}

		#endregion
	}
}
