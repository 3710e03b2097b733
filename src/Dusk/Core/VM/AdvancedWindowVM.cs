/*
 * Wraps the given advanced settings in a settings editor for a window whose base is given an empty
 * title.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;
using Dusk.Core.Model;

namespace Dusk.Core.VM
{
    public class AdvancedWindowVM : IxsalinWindowVMBase
    {
        public AdvancedWindowVM(IAdvancedSettings settings) : base(string.Empty, null, false, null)
        {
            AdvancedSettings = new SettingsEditor(settings, true);
        }

        public SettingsEditor AdvancedSettings { get; }
    }
}
