using Ixsalin.Image;
using Ixsalin.IxsalinXamarin.Mac.IxsalinINDI;
using Ixsalin.Core;

namespace Dusk.DuskXamarin.Mac
{
    /// <summary>
    /// Hands out the managers already held by the INDI client instead of building new ones, so
    /// every caller shares the client's instances.
    /// </summary>
    public class ComponentFactoryMac : IComponentFactory
    {
        private readonly IxsalinINDIClient client;

        public ComponentFactoryMac(IxsalinINDIClient client)
        {
            this.client = client;
        }

        /// <summary>
        /// returns a focuser manager relating to the platform
        /// </summary>
        public IFocuserManager CreateFocuserManager(ITimingHelper timing, string settingsDir)
        {
            // The timing helper and settings directory are ignored; the manager comes from the
            // client as is.
            return client.FocuserManager;
        }

        /// <summary>
        /// returns a guider control manager related to the platform
        /// </summary>
        public IGuiderControlManager CreateGuiderControlManager(ITimingHelper timing, ICamera2 camera, string settingsDir)
        {
            // The telescope manager serves as the guider control manager; timing, camera and
            // settings directory are unused.
            return client.TelescopeManager;
        }
    }
}
