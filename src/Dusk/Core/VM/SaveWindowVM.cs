/*
 * Offers the image saver's settings and its save action in a window, with the file type set to
 * FIT.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using static Dusk.Core.Model.PremadeStrings;

namespace Dusk.Core.VM
{
    public class SaveWindowVM : IxsalinWindowVMBase, SettingsVM
    {
        public SaveWindowVM(IImageSaver imageSaver) : base(string.Empty, null, false, null)
        {
            SettingsEditor = new SettingsEditor(imageSaver, true);
            // Setting FIT changes the shared saver itself, so the choice lasts beyond this window.
            // The editors for type, filter and file name are hidden below, so none can be changed
            // here.
            imageSaver.FileType.Value = ImageSaveType.FIT;
            SettingsEditor.SetVisibilityFunction(nameof(imageSaver.FileType), SimpleFunctions.AlwaysFalse);
            SettingsEditor.SetVisibilityFunction(nameof(imageSaver.FileTypeFilter), SimpleFunctions.AlwaysFalse);
            SettingsEditor.SetVisibilityFunction(nameof(imageSaver.FileName), SimpleFunctions.AlwaysFalse);
            SettingsEditor.SetVisibilityFunction(nameof(imageSaver.FileTypeFilter), SimpleFunctions.AlwaysFalse);
            // Mode and Is8Bit are shown only as the saver's own allowed functions decide.
            SettingsEditor.SetVisibilityFunction(nameof(imageSaver.Mode), imageSaver.ModeIsAllowed);
            SettingsEditor.SetVisibilityFunction(nameof(imageSaver.Is8Bit), imageSaver.Is8BitAllowed);
            Save = imageSaver.Save;
        }

        public SettingsEditor SettingsEditor { get; }
        public ISmartAction Save { get; }
    }
}
