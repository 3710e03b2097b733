/*
 * Defines a preset-mode enum and the settable handlers that configure image stacking. These cover
 * whether stacking and alignment are on, a stack limit or infinite stacking, FWHM-based rejection
 * with its threshold, automatic reset, debayering, pixel combining and the action taken when
 * combining fails.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
	[System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
	public enum IxsalinHorizonGOPresetMode
	{
		Custom = 0,

		Low = 1,

		Med = 2,

		High = 3
	}

	public interface IAstroImageStackerSettings
	{
		ISetableSmartHandler<bool> UseImageStacker
		{
			get;
		}

		ISetableSmartHandler<bool> InfiniteStacking
		{
			get;
		}

		ISetableSmartHandler<int> StackLimit { get; }

		ISetableSmartHandler<bool> AddQToFWHM { get; }

		ISetableSmartHandler<bool> RejectFWHM { get; }

		ISetableSmartHandler<double> FWHMRejectionLevel { get; }

		ISetableSmartHandler<bool> AutoResetStack { get; }

		ISetableSmartHandler<bool> UseImageAligner { get; }

		ISetableSmartHandler<DebayerMode> DebayerMode { get; }

		ISetableSmartHandler<PixelCombineType> PixelCombineType { get; }

		ISetableSmartHandler<ImageCombineFailType> ImageCombineFailType { get; }
	}
}
