/*
 * Follows the external filter wheel manager and exposes its first wheel through one holder. When
 * the list is empty the holder is cleared; otherwise it points at entry 0 and that wheel's connect
 * toggle is switched on.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ExternalFilterWheelSingleConnection : BaseListener, IExternalFilterWheelConnection
    {
        private FilterWheelHolder efw;
        private IExternalFilterWheelManager efwManager;

        public ExternalFilterWheelSingleConnection(
                IExternalFilterWheelManager efwManager
            )
        {
            this.efwManager = efwManager;
            this.efw = new FilterWheelHolder();

            AddListen(efwManager, OnAssertExternalFilterWheel);
        }

        private void OnAssertExternalFilterWheel()
        {
            var count = efwManager.Count;

            if(count == 0)
            {
                efw.Clear();

                return;
            }

            // Only entry 0 is used; any further wheels in the list are not exposed here.
            efw.Set(efwManager[0]);

            // The toggle comes from the holder's connection, which now forwards to the wheel just
            // set.
            ISmartToggleExtender.DoOn(efw.Connection.ConnectToggle);
        }

        public IFilterWheel ExternalFilterWheel
        {
            get { return this.efw; }
        }
    }
}
