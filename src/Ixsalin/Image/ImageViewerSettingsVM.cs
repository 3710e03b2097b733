/*
 * Wraps viewer settings in a SettingsEditor so a view model can expose them for editing.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.Image {
	public class ImageViewerSettingsVM : VMBaseCore {
		public ImageViewerSettingsVM(IImageViewerSettings settings)
			: base(null) {
			this.Settings = new SettingsEditor(settings, true);
		}

		public SettingsEditor Settings { get; private set; }
	}
}
