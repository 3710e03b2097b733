/*
 * Settings view model for image settings that sets the editor visibility of BoundToRange, NmrSD,
 * Saturation and Brightness to false.
 */
using Ixsalin.Core;
using Ixsalin.Core.VM;


namespace Ixsalin.Image.VM
{
	public class ImageSettingsVM : SettingsVMBase
	{
		public ImageSettingsVM(IImageSettings settings) : base(settings, true)
		{
			SettingsEditor.SetVisibilityFunction(() => settings.BoundToRange, false);
			SettingsEditor.SetVisibilityFunction(() => settings.NmrSD, false);
			SettingsEditor.SetVisibilityFunction(() => settings.Saturation, false);
			SettingsEditor.SetVisibilityFunction(() => settings.Brightness, false);
		}
	}
}
