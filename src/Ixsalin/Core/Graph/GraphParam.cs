/*
 * Keeps a graph's x and y bounds, which start at 0 to 100 on both axes, and raises the inherited
 * update notification when Set changes a bound. SetFrom fits the bounds to a data set. ExpandFrom
 * only widens y from the current bounds, and until a first Set it falls back to SetFrom.
 */
using System;

namespace Ixsalin.Core.Graph
{
	public class GraphParam : BaseUpdatable, IGraphParam
	{
		double xMin;

		double xMax;

		double yMin;

		double yMax;

		/// <summary>
		/// Becomes true on the first Set call, including through SetFrom or ExpandFrom; the
		/// property setters leave it false.
		/// </summary>
		bool hasSet;

		public GraphParam() 
		{
			xMin = 0.0f;
			xMax = 100.0f;
			yMin = 0.0f;
			yMax = 100.0f;
			hasSet = false;
		}

		public void Set(double xMin, double xMax, double yMin, double yMax)
		{
			bool updated = false;
            this.CheckUpdateStruct(ref updated, ref this.xMin, xMin);
			this.CheckUpdateStruct(ref updated, ref this.xMax, xMax);
			this.CheckUpdateStruct(ref updated, ref this.yMin, yMin);
			this.CheckUpdateStruct(ref updated, ref this.yMax, yMax);
			hasSet = true;
			// updated starts false, so one FireUpdated covers all four bounds and none fires when
			// nothing changed.
			if (updated)
			{
				FireUpdated();
			}
		}
			
		public void SetFrom(IDataSet dataSet)
		{
			if (dataSet == null)
			{
				return;
			}
			// Fewer than two points leaves the bounds unchanged and fires nothing.
			if (dataSet.Data.Count < 2)
			{
				return;
			}
			// x comes straight from the first and last points, while y is scanned; points
			// (1,5),(2,9),(3,2) give x 1 to 3 and y 2 to 9.
			double xMin = dataSet.Data.First.X;
			double xMax = dataSet.Data.Last.X;
			double yMin = dataSet.Data.First.Y;
			double yMax = dataSet.Data.First.Y;
			foreach (IDataPoint point in dataSet.Data)
			{
				double y = point.Y;
				if (y < yMin)
				{
					yMin = y;
				}
				else if (y > yMax)
				{
					yMax = y;
				}
			}
			Set(xMin, xMax, yMin, yMax);
		}

		public void ExpandFrom(IDataSet dataSet)
		{
			if (!hasSet)
			{
				SetFrom(dataSet);
				return;
			}
			if (dataSet == null)
			{
				return;
			}
			if (dataSet.Data.Count < 2)
			{
				return;
			}
			// Current x bounds are kept, so only the y range can grow.
			double xMin = this.xMin;
			double xMax = this.xMax;
			double yMin = this.yMin;
			double yMax = this.yMax;
			foreach (IDataPoint point in dataSet.Data)
			{
				double y = point.Y;
				if (y < yMin)
				{
					yMin = y;
				}
				else if (y > yMax)
				{
					yMax = y;
				}
			}
			Set(xMin, xMax, yMin, yMax);
		}

		//getters and setters

		public double XMin
		{
			get
			{
				return xMin;
			}
			set
			{
				this.UpdateStruct(ref xMin, value);
			}
		}

		public double XMax
		{
			get
			{
				return xMax;
			}
			set
			{
				this.UpdateStruct(ref xMax, value);
			}
		}

		public double YMin
		{
			get
			{
				return yMin;
			}
			set
			{
				this.UpdateStruct(ref yMin, value);
			}
		}

		public double YMax
		{
			get
			{
				return yMax;
			}
			set
			{
				this.UpdateStruct(ref yMax, value);
			}
		}
	}
}
