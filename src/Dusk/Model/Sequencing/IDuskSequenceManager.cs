using Ixsalin.Core;

namespace Dusk.Model.Sequencing
{
	/// <summary>
	/// The current sequence is read-only here and can only be changed through SetCurrentSequence,
	/// which takes the sequence as a string rather than an object. LastSequence is settable and
	/// separate from it. CreateNewSequence returns IDuskSequence, but Sequences and DeleteSequence
	/// work with the concrete DuskSequence type. DeleteCurrentSequence is documented as delegating
	/// to DeleteSequence, so both paths must remove the sequence from persistent data and from
	/// Sequences in the same way. AddMultipleRows passes binning, exposure and filter wheel as
	/// plain doubles, and passes the filter wheel position count as its own int.
	/// </summary>
	public interface IDuskSequenceManager
	{
		/// <summary>
		/// Gets the current sequence.
		/// </summary>
		/// <value>The current sequence.</value>
		ISmartHandler<DuskSequenceHolder> CurrentSequence { get; }

		/// <summary>
		/// Gets the add row action.
		/// </summary>
		/// <value>The add row action.</value>
		ISmartAction AddRowAction { get; }

		/// <summary>
		/// Gets the save sequence action.
		/// </summary>
		/// <value>The save sequence action.</value>
		ISmartAction SaveSequenceAction { get; }

		/// <summary>
		/// Gets the set image save location action.
		/// </summary>
		/// <value>The set image save location action.</value>
		ISmartAction SetImageSaveLocationAction { get; }

		/// <summary>
		/// Gets the set default sequence action.
		/// </summary>
		/// <value>The set default sequence action.</value>
		ISmartAction SetDefaultSequenceAction { get; }

		/// <summary>
		/// Gets the clear rows action.
		/// </summary>
		/// <value>The clear rows action.</value>
		ISmartAction ClearRowsAction { get; }

		/// <summary>
		/// Gets the new sequence action.
		/// </summary>
		/// <value>The new sequence action.</value>
		ISmartAction NewSequenceAction { get; }

		/// <summary>
		/// Gets the sequences list
		/// </summary>
		/// <value>The sequences.</value>
		IArray<DuskSequence> Sequences { get; }

		/// <summary>
		/// Gets or sets the last sequence that was used.
		/// </summary>
		/// <value>The last sequence.</value>
		DuskSequence LastSequence { get; set; }

		/// <summary>
        /// Deletes the sequence from the persistant data. Removes it from list of sequences
		/// </summary>
		/// <param name="seq">Sequence to delete</param>
		void DeleteSequence(DuskSequence seq);

		/// <summary>
		/// Calls DeleteSequence on the CurrentSequence
		/// </summary>
		void DeleteCurrentSequence();

		/// <summary>
		/// Creates a new sequence with the specified name.
		/// </summary>
		/// <returns>The new sequence.</returns>
		/// <param name="name">Name.</param>
		IDuskSequence CreateNewSequence(string name = "");


		/// <summary>
		/// Clears the rows.
		/// </summary>
		void ClearRows();

		/// <summary>
		/// Sets the current sequence.
		/// </summary>
		/// <param name="sequence">Sequence.</param>
		void SetCurrentSequence(string sequence);

		/// <summary>
		/// Adds multiple rows to the current sequence to the specified number.
		/// </summary>
		/// <param name="numRows">Number rows.</param>
		/// <param name="ExposureTime">Exposure time.</param>
		/// <param name="Binning">Binning.</param>
		/// <param name="FilterWheel">Filter wheel.</param>
		/// <param name="fwNmrPositions">Fw nmr positions.</param>
		void AddMultipleRows(int numRows, double ExposureTime, double Binning, double FilterWheel, int fwNmrPositions);
	}
}
