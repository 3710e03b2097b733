/*
 * Presents a fixed set of holder objects that forward to whichever sequence was last passed to
 * Set, so consumers can bind to its properties once and keep working when the underlying sequence
 * is swapped. Set copies each handler, range, directory, row array and action from the given
 * sequence into the matching holder. Set(null) or Clear instead resets every holder and drops the
 * stored reference. Value reports the sequence currently being forwarded, or null after a clear.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class SequenceHolder : ISequence
	{
		SmartHandlerHolder<Guid> id;
		SmartSettableHandlerHolder<string> name;
		SmartRangeTimeSpanHolder delayBeforeStart;
		SmartRangeTimeSpanHolder delayBetweenExposures;
		SmartRangeIntHolder totalRepeats;
		SmartSettableHandlerHolder<SequenceType> seqType;
		SmartSettableHandlerHolder<SequenceExposureMode> exposureMode;
		IxsalinDirectoryHolder imageSaveLocation;
		SmartSettableHandlerHolder<string> defaultImageName;
		SimpleArrayHolder<ISequenceRow> rows;
		SmartSettableHandlerHolder<ISequenceRow> selectedRow;
		SmartActionHolder addRow;
		SmartActionHolder deleteSelectedRow;
		SmartActionHolder clearRows;
		SmartActionHolder moveSelectedRowUp;
		SmartActionHolder moveSelectedRowDown;
		SmartActionHolder save;

		/// <summary>
		/// The sequence currently forwarded to; stays null until Set receives a non-null sequence.
		/// </summary>
		ISequence sequence;

		/// <summary>
		/// Every holder is created up front so that bindings made before the first Set have a
		/// target. The string, row and action holders start with null, and the type and exposure
		/// mode start at Sequential and Light, until Set replaces them.
		/// </summary>
		public SequenceHolder()
		{
			id = new SmartHandlerHolder<Guid>();
			name = new SmartSettableHandlerHolder<string>(null);
			delayBeforeStart = new SmartRangeTimeSpanHolder();
			delayBetweenExposures = new SmartRangeTimeSpanHolder();
			totalRepeats = new SmartRangeIntHolder();
			seqType = new SmartSettableHandlerHolder<SequenceType>(SequenceType.Sequential);
			exposureMode = new SmartSettableHandlerHolder<SequenceExposureMode>(SequenceExposureMode.Light);
			imageSaveLocation = new IxsalinDirectoryHolder();
			defaultImageName = new SmartSettableHandlerHolder<string>(null);
			rows = new SimpleArrayHolder<ISequenceRow>(null);
			selectedRow = new SmartSettableHandlerHolder<ISequenceRow>(null);
			addRow = new SmartActionHolder(null);
			deleteSelectedRow = new SmartActionHolder(null);
			clearRows = new SmartActionHolder(null);
			moveSelectedRowUp = new SmartActionHolder(null);
			moveSelectedRowDown = new SmartActionHolder(null);
			save = new SmartActionHolder(null);
		}

		public void Clear()
		{
			Set(null);
		}

		public void Set(ISequence sequence)
		{
			// A null sequence takes a separate path that clears each holder, because the other
			// branch reads members of the sequence and would throw a NullReferenceException on
			// null.
			if (sequence==null)
			{
				this.sequence = sequence;

				// Every field is cleared here, including exposureMode and save, so no holder keeps
				// forwarding to a previous sequence.
				id.Clear();
				name.Clear();
				delayBeforeStart.Clear();
				delayBetweenExposures.Clear();
				totalRepeats.Clear();
				seqType.Clear();
				imageSaveLocation.Clear();
				defaultImageName.Clear();
				rows.Clear();
				selectedRow.Clear();
				addRow.Clear();
				exposureMode.Clear();
				deleteSelectedRow.Clear();
				clearRows.Clear();
				moveSelectedRowUp.Clear();
				moveSelectedRowDown.Clear();
				save.Clear();
			}
			else
			{
				this.sequence = sequence;

				// Each holder is repointed at the new sequence's own member, so later reads and
				// writes through this holder reach that sequence.
				id.SetHandler(sequence.ID);
				name.SetHandler(sequence.Name);
				delayBeforeStart.SetFrom(sequence.DelayBeforeStart);
				delayBetweenExposures.SetFrom(sequence.DelayBetweenExposures);
				totalRepeats.SetFrom(sequence.TotalRepeats);
				seqType.SetHandler(sequence.SeqType);
				imageSaveLocation.Set(sequence.ImageSaveLocation);
				defaultImageName.SetHandler(sequence.DefaultImageName);
				rows.SetFrom(sequence.Rows);
				selectedRow.SetHandler(sequence.SelectedRow);
				addRow.SetAction(sequence.AddRow);
				exposureMode.SetHandler(sequence.ExposureMode);
				deleteSelectedRow.SetAction(sequence.DeleteSelectedRow);
				clearRows.SetAction(sequence.ClearRows);
				moveSelectedRowUp.SetAction(sequence.MoveSelectedRowUp);
				moveSelectedRowDown.SetAction(sequence.MoveSelectedRowDown);
				save.SetAction(sequence.Save);
			}
		}

		/// <summary>
		/// Returns the raw forwarded sequence rather than this holder, for callers that need the
		/// object itself.
		/// </summary>
		public ISequence Value => sequence;

		public ISmartHandler<Guid> ID => id;
		public ISetableSmartHandler<string> Name => name;
		public ISmartRangeTimeSpan DelayBeforeStart => delayBeforeStart;
		public ISmartRangeTimeSpan DelayBetweenExposures => delayBetweenExposures;
		public ISmartRangeInt TotalRepeats => totalRepeats;
		public ISetableSmartHandler<SequenceType> SeqType => seqType;
		public ISetableSmartHandler<SequenceExposureMode> ExposureMode => exposureMode;
		public IIxsalinDirectory ImageSaveLocation => imageSaveLocation;
		public ISetableSmartHandler<string> DefaultImageName => defaultImageName;
		public IArray<ISequenceRow> Rows => rows;
		public ISetableSmartHandler<ISequenceRow> SelectedRow => selectedRow;
		public ISmartAction AddRow => addRow;
		public ISmartAction DeleteSelectedRow => deleteSelectedRow;
		public ISmartAction ClearRows => clearRows;
		public ISmartAction MoveSelectedRowUp => moveSelectedRowUp;
		public ISmartAction MoveSelectedRowDown => moveSelectedRowDown;

		public ISmartAction Save => save;
	}
}
