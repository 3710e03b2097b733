/*
 * Editable view of one sequence row. Filename, On and Script pass reads and writes through to the
 * row's handlers, while the range objects are exposed as they are. The row commands reuse the
 * sequence's selected-row actions, first marking this row as selected.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class SequenceRowVM : VMBaseCore
	{
		ISequenceRow row;
		ISequence sequence;

		ISetableSmartHandler<string> filename;
		ISetableSmartHandler<bool> on;
		ISetableSmartHandler<string> script;

		public SequenceRowVM(ISequenceRow row, ISequence sequence, int rowNumber)
		{
			this.row = row;
			this.sequence = sequence;

			// The number is fixed when the view model is built. SequenceRowsVM rebuilds every row
			// view model when the rows change, which keeps the numbers in step with the current
			// order.
			RowNumber = rowNumber;
			filename = row.Filename;
			on = row.On;
			Binning = row.Binning;
			ExposureTime = row.ExposureTime;
			FilterWheel = row.FilterWheel;
			script = row.Script;

			Delete = new SmartAction(OnDeleteRow);
			MoveSelectedRowUp = new SmartAction(OnMoveSelectedRowUp);
			MoveSelectedRowDown = new SmartAction(OnMoveSelectedRowDown);
		}

		private void OnDeleteRow()
		{
			// The selection must be set before the action runs; otherwise delete would act on
			// whichever row was previously selected. The same order applies to both move commands.
			sequence.SelectedRow.Value = row;
			sequence.DeleteSelectedRow.Perform();
		}

		private void OnMoveSelectedRowUp()
		{
			sequence.SelectedRow.Value = row;
			sequence.MoveSelectedRowUp.Perform();
		}

		private void OnMoveSelectedRowDown()
		{
			sequence.SelectedRow.Value = row;
			sequence.MoveSelectedRowDown.Perform();
		}

		public ISmartAction Delete {get; private set; }
		public ISmartAction MoveSelectedRowUp {get; private set; }
		public ISmartAction MoveSelectedRowDown {get; private set; }

		public int RowNumber {get; private set; }

		public string Filename
		{
			get
			{
				return filename.Value;
			}
			set
			{
				filename.Value = value;
			}
		}

		public bool On
		{
			get
			{
				return on.Value;
			}
			set
			{
				on.Value = value;
			}
		}

		public ISmartRangeInt Binning {get; private set; }
		public ISmartRangeTimeSpan ExposureTime {get; private set; }
		public ISmartRangeInt FilterWheel {get; private set; }

		public string Script
		{
			get
			{
				return script.Value;
			}
			set
			{
				script.Value = value;
			}
		}
	}
}
