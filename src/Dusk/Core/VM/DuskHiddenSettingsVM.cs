using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;

namespace Dusk.Core.VM
{
    /// <summary>
    /// A class implementing the Dusk hidden settings
    /// </summary>
    public class DuskHiddenSettingsVM : IxsalinWindowVMBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="settings">The settings object</param>
        public DuskHiddenSettingsVM(Core.Model.IDuskHiddenSettings settings)
            : base("Hidden")
        {
            // The settings object is handed straight to the editor, so edits in this window change
            // the live hidden settings.
            Settings = new SettingsEditor(settings, true);
        }

        /// <summary>
        /// Gets the hidden settings as a settings editor
        /// </summary>
        public SettingsEditor Settings { get; }
    }
}
