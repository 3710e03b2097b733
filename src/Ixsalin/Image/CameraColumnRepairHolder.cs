/*
 * Re-exposes a column-repair source through four fixed holder objects, so consumers keep the same
 * handler, settable handler and action references while the source behind them changes. Set binds
 * each holder to the matching member of the given repair, and Set(null), which Clear uses,
 * detaches all four at once.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class CameraColumnRepairHolder : ICameraColumnRepair
	{
		#region private
		SmartHandlerHolder<bool> hasColumnRepair;
		SmartSettableHandlerHolder<bool> fixColumns;
		SmartSettableHandlerHolder<IArray<int>> columns;
		SmartActionHolder clearColumns;
		#endregion

		public CameraColumnRepairHolder()
		{
			this.hasColumnRepair = new SmartHandlerHolder<bool>();
			// Until a source is bound, fix-columns reads false and the column list reads as the
			// empty array.
			this.fixColumns = new SmartSettableHandlerHolder<bool>(false);
			this.columns = new SmartSettableHandlerHolder<IArray<int>>(SimpleArray<int>.Empty);
			this.clearColumns = new SmartActionHolder();
		}

		public void Clear()
		{
			Set(null);
		}

		public void Set(ICameraColumnRepair repair)
		{
			// A null repair detaches every holder instead of binding to null members.
			if (repair == null)
			{
				this.hasColumnRepair.Clear();
				this.fixColumns.Clear();
				this.columns.Clear();
				this.clearColumns.Clear();
				return;
			}

			this.hasColumnRepair.SetHandler(repair.HasColumnRepair);
			this.fixColumns.SetHandler(repair.FixColumns);
			this.columns.SetHandler(repair.Columns);
			this.clearColumns.SetAction(repair.ClearColumns);
		}

		#region ICameraColumnRepair

		public ISmartHandler<bool> HasColumnRepair
		{
			get { return this.hasColumnRepair; }
		}

		public ISetableSmartHandler<bool> FixColumns
		{
			get { return this.fixColumns; }
		}

		public ISetableSmartHandler<IArray<int>> Columns
		{
			get { return this.columns; }
		}

		public ISmartAction ClearColumns
		{
			get { return this.clearColumns; }
		}

		#endregion
	}
}
