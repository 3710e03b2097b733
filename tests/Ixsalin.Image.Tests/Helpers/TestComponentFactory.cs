using Ixsalin.Core;
using Ixsalin.IxsalinXamarin.Mac.IxsalinINDI;

namespace Ixsalin.Image.Tests
{
    /// <summary>
    /// Hands out the focuser and telescope managers of an INDI client that is never connected, as
    /// the program's component factory does.
    /// </summary>
    public class TestComponentFactory : IComponentFactory
    {
        private IxsalinINDIClient client;

        public TestComponentFactory(ITimingHelper timing)
        {
            client = new IxsalinINDIClient(timing, string.Empty);
        }

        public IFocuserManager CreateFocuserManager(ITimingHelper timing, string settingsDir)
        {
            return client.FocuserManager;
        }

        public IGuiderControlManager CreateGuiderControlManager(ITimingHelper timing, ICamera2 camera, string settingsDir)
        {
            return client.TelescopeManager;
        }
    }
}
