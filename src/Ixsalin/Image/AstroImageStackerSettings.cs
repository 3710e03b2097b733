/*
 * Defines the image stacker's settings as typed, settable details registered with the BaseDetails
 * base. The constructor creates each detail through AddDetail and names it after the property that
 * holds it. Each property therefore returns the handler that was registered under its own name.
 */
using System.Linq.Expressions;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class AstroImageStackerSettings : BaseDetails, IAstroImageStackerSettings
	{
		public AstroImageStackerSettings()
		{
			// The detail name comes from the lambda passed to Tools.GetPropertyName, so renaming a
			// property also renames its registered detail.
			UseImageStacker = AddDetail<bool>(Tools.GetPropertyName(() => UseImageStacker));
			InfiniteStacking = AddDetail<bool>(Tools.GetPropertyName(() => InfiniteStacking));
			StackLimit = AddDetail<int>(Tools.GetPropertyName(() => StackLimit));
			AddQToFWHM = AddDetail<bool>(Tools.GetPropertyName(() => AddQToFWHM));
			RejectFWHM = AddDetail<bool>(Tools.GetPropertyName(() => RejectFWHM));
			FWHMRejectionLevel = AddDetail<double>(Tools.GetPropertyName(() => FWHMRejectionLevel));
			AutoResetStack = AddDetail<bool>(Tools.GetPropertyName(() => AutoResetStack));
			UseImageAligner = AddDetail<bool>(Tools.GetPropertyName(() => UseImageAligner));
			DebayerMode = AddDetail<DebayerMode>(Tools.GetPropertyName(() => DebayerMode));
			PixelCombineType = AddDetail<PixelCombineType>(Tools.GetPropertyName(() => PixelCombineType));
			ImageCombineFailType = AddDetail<ImageCombineFailType>(Tools.GetPropertyName(() => ImageCombineFailType));
		}

		/// <summary>
		/// The setters are private, so callers change a setting through its handler's value and
		/// never replace the handler itself.
		/// </summary>
		public ISetableSmartHandler<bool> UseImageStacker { get; private set; }

		public ISetableSmartHandler<bool> InfiniteStacking { get; private set; }

		public ISetableSmartHandler<int> StackLimit { get; private set; }

		public ISetableSmartHandler<bool> AddQToFWHM { get; private set; }

		public ISetableSmartHandler<bool> RejectFWHM { get; private set; }

		public ISetableSmartHandler<double> FWHMRejectionLevel { get; private set; }

		public ISetableSmartHandler<bool> AutoResetStack { get; private set; }

		public ISetableSmartHandler<bool> UseImageAligner { get; private set; }

		/// <summary>
		/// The DebayerMode, PixelCombineType and ImageCombineFailType properties share their names
		/// with their enum types, so the lambdas name the property here.
		/// </summary>
		public ISetableSmartHandler<DebayerMode> DebayerMode { get; private set; }

		public ISetableSmartHandler<PixelCombineType> PixelCombineType { get; private set; }

		public ISetableSmartHandler<ImageCombineFailType> ImageCombineFailType { get; private set; }
	}
}
