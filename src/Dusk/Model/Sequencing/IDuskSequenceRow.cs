/*
 * Describes one sequence row: its ID, filename, on/off switch, range-bound binning, exposure time,
 * filter wheel and script.
 */
using Ixsalin.Core;

namespace Dusk.Model.Sequencing
{
	public interface IDuskSequenceRow
	{
		int ID { get; }
		string Filename { get; }
		ISetableSmartHandler<bool> On { get; }
		IRangeValueControl Binning { get; }
		IRangeValueControl ExposureTime { get; }
		/// <summary>
		/// Unlike binning and exposure time, this uses the concrete linear min-max control type
		/// rather than the interface.
		/// </summary>
		RangeValueControlLinearMinMax FilterWheel { get; }
		string Script { get; }

	}
}
