/*
 * Provides column repair state in two forms: an empty implementation that reports no support, and
 * one tied to a camera handle through the DLL. SetHandle asks whether the camera can fix columns
 * and, if it can, loads the current flag and column list. After that, listeners write changes to
 * FixColumns and Columns back to the DLL, and ClearColumns clears the columns there. A zero handle
 * stops every write.
 */
namespace Ixsalin.Image
{
	using System;
	using Ixsalin.Core;

	/// <summary>
	/// HasColumnRepair always reads false and ClearColumns is SmartAction.Empty. FixColumns and
	/// Columns can be set, but nothing reads them back to a device.
	/// </summary>
	public class CameraColumnRepairEmpty : ICameraColumnRepair
	{
		public CameraColumnRepairEmpty()
		{
			FixColumns = new SmartHandler<bool>();
			Columns = new SmartHandler<IArray<int>>(SimpleArray<int>.Empty);
		}

		public ISmartHandler<bool> HasColumnRepair { get { return SmartHandler.AlwaysFalse; } }

		public ISetableSmartHandler<bool> FixColumns { get; private set; }

		public ISetableSmartHandler<IArray<int>> Columns { get; private set; }

		public ISmartAction ClearColumns { get { return SmartAction.Empty; } }
	}

	public class CameraColumnRepair : BaseListener, ICameraColumnRepair
	{
		public static ICameraColumnRepair Empty { get { return empty; } }
		/// <summary>
		/// One shared empty instance, created once, is returned by Empty.
		/// </summary>
		private static ICameraColumnRepair empty = new CameraColumnRepairEmpty();

		IArtemisDLL dll;
		private System.IntPtr handle;

		public CameraColumnRepair(IArtemisDLL dll)
		{
			this.dll = dll;
			this.handle = IntPtr.Zero;
			hasColumnRepair = new SmartHandler<bool>(false);
			fixColumns = new SmartHandler<bool>(false);
			columns = new SmartHandler<Ixsalin.Core.IArray<int>>(SimpleArray<int>.Empty);

			canClearColumns = new SmartHandler<bool>(false);
			// SetHandle enables the action while the camera supports column repair.
			ClearColumns = new SmartAction(OnClearColumns, canClearColumns);

			AddListen(fixColumns, OnUseColumnRepair, false);
			AddListen(columns, OnColumns, false);
		}

		public void SetHandle(IntPtr handle)
		{
			this.handle = handle;
			if (dll.GetColumnRepairCanFixColumns(handle))
			{
				// The handle is zeroed while loading so that the listeners on fixColumns and
				// columns return early instead of writing the values just read back to the DLL.
				// For SetHandle(h), the handle is h for the capability check, zero during loading,
				// then h again.
				this.handle = IntPtr.Zero;
				hasColumnRepair.Value = true;
				fixColumns.Value = dll.GetColumnRepairFixColumns(handle);
				columns.Value = dll.GetColumnRepairColumns(handle);
				this.handle = handle;
				canClearColumns.Value = true;
			}
			else
			{
				// Without support, the handle stays zero. These resets, and any later edits to
				// FixColumns or Columns, never reach the DLL.
				this.handle = IntPtr.Zero;
				hasColumnRepair.Value = false;
				canClearColumns.Value = false;
				fixColumns.Value = false;
				columns.Value = SimpleArray<int>.Empty;
			}
		}

		private void OnClearColumns()
		{
			if (handle == IntPtr.Zero)
				return;
			dll.ClearColumnRepairColumns(handle);
			columns.Value = SimpleArray<int>.Empty;
		}

		private void OnUseColumnRepair(bool fix)
		{
			if (handle == IntPtr.Zero)
				return;
			dll.SetColumnRepairFixColumns(handle, fix);
		}

		private void OnColumns(IArray<int> columns)
		{
			if (handle == IntPtr.Zero)
				return;
			dll.SetColumnRepairColumns(handle, columns);
		}

		private SmartHandler<bool> hasColumnRepair;
		public ISmartHandler<bool> HasColumnRepair { get { return hasColumnRepair; } }

		private SmartHandler<bool> fixColumns;
		public ISetableSmartHandler<bool> FixColumns { get { return fixColumns; } }

		private SmartHandler<IArray<int>> columns;
		public ISetableSmartHandler<IArray<int>> Columns { get { return columns; } }

		public ISmartAction ClearColumns { get; private set; }
		private SmartHandler<bool> canClearColumns;
	}
}
