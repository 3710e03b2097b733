/*
 * Holds a red, green and blue offset and stretch as six settable doubles. Reset gives offsets 0
 * and stretches 1. SetFrom copies all six from another details object, or from an IColourBalance
 * by reading each member's Value.Value.
 */
namespace Ixsalin.Image {
	public class ColourBalanceDetails : IColourBalanceDetails {

		public ColourBalanceDetails() {
			Reset();
		}

		/// <summary>
		/// Chaining to this() runs Reset first, then SetFrom overwrites all six values.
		/// </summary>
		public ColourBalanceDetails(IColourBalance colourBalance) : this() {
			SetFrom(colourBalance);
		}

		public ColourBalanceDetails(IColourBalanceDetails details) : this() {
			SetFrom(details);
		}

		/// <summary>
		/// Skips Reset, since every value is supplied directly.
		/// </summary>
		public ColourBalanceDetails(double redOffset, double redStretch, double greenOffset, double greenStretch, double blueOffset, double blueStretch) {
			RedOffset = redOffset;
			RedStretch = redStretch;

			GreenOffset = greenOffset;
			GreenStretch = greenStretch;

			BlueOffset = blueOffset;
			BlueStretch = blueStretch;
		}

		public void Reset() {
			RedOffset = 0d;
			RedStretch = 1d;

			GreenOffset = 0d;
			GreenStretch = 1d;

			BlueOffset = 0d;
			BlueStretch = 1d;
		}

		/// <summary>
		/// Each of the six members is unwrapped twice through Value.Value.
		/// </summary>
		public void SetFrom(IColourBalance colourBalance) {
			RedOffset = colourBalance.RedOffset.Value.Value;
			RedStretch = colourBalance.RedStretch.Value.Value;

			GreenOffset = colourBalance.GreenOffset.Value.Value;
			GreenStretch = colourBalance.GreenStretch.Value.Value;

			BlueOffset = colourBalance.BlueOffset.Value.Value;
			BlueStretch = colourBalance.BlueStretch.Value.Value;
		}

		/// <summary>
		/// Passing this same object leaves every value unchanged.
		/// </summary>
		public void SetFrom(IColourBalanceDetails details) {
			RedOffset = details.RedOffset;
			RedStretch = details.RedStretch;

			GreenOffset = details.GreenOffset;
			GreenStretch = details.GreenStretch;

			BlueOffset = details.BlueOffset;
			BlueStretch = details.BlueStretch;
		}

		public double RedOffset { get; set; }

		public double RedStretch { get; set; }

		public double GreenOffset { get; set; }

		public double GreenStretch { get; set; }

		public double BlueOffset { get; set; }

		public double BlueStretch { get; set; }
	}
}
