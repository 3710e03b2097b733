using Ixsalin.Core;
using Ixsalin.Image;

namespace Dusk.Core.Model
{
    /// <summary>
    /// Settings class for advanced settings
    /// </summary>
    public class AdvancedSettings : IAdvancedSettings
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="equipmentSettings">Settings for equipments such as autoconnect</param>
        /// <param name="sequencer">Sequencer instance</param>
        public AdvancedSettings(IEquipmentManagerSettings equipmentSettings, ISequencer2 sequencer)
        {
            // AutoConnect and ShowScripting share the handlers owned by the equipment settings and
            // the sequencer, so a change here changes them there.
            AutoConnect = equipmentSettings.AutoConnect;
            ShowScripting = sequencer.AllowScripting;
            // HFR starts hidden, and guide and focuser start shown.
            ShowHFR = new SmartHandler<bool>(false);
            ShowGuide = new SmartHandler<bool>(true);
            ShowFocuser = new SmartHandler<bool>(true);
        }

        /// <summary>
        /// Gets and sets whether autoconnect is enabled
        /// </summary>
        public ISetableSmartHandler<bool> AutoConnect { get; }
        /// <summary>
        /// Gets and sets whether scripting should be displayed
        /// </summary>
        public ISetableSmartHandler<bool> ShowScripting { get; }
        /// <summary>
        /// Gets and sets whetehr HFR values should be displayed
        /// </summary>
        public ISetableSmartHandler<bool> ShowHFR { get; }
        /// <summary>
        /// Gets and sets whetehr guide values should be displayed
        /// </summary>
        public ISetableSmartHandler<bool> ShowGuide { get; }
        /// <summary>
        /// Gets and sets whetehr focuser values should be displayed
        /// </summary>
        public ISetableSmartHandler<bool> ShowFocuser { get; }
    }
}
