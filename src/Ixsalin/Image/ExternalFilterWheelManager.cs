/*
 * Keeps a list of external filter wheels in step with the devices the Artemis library reports. A
 * repeating cycle polls the library's device count. Only when that count changes, RefreshList
 * connects each present wheel by index, shuts down and removes wheels whose handle was not
 * returned, and adds a wheel for each new handle. It then raises one update.
 */
using System;
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class ExternalFilterWheelManager : ArrayBase<IFilterWheel, ExternalFilterWheel>, IExternalFilterWheelManager
    {
        private IArtemisDLL artemisDLL;
        private int artemisDeviceCount;

        public ExternalFilterWheelManager(
                ITimingHelper timing,
                IArtemisDLL artemisDLL
            )
            : base(timing)
        {
            this.artemisDLL = artemisDLL;
            this.artemisDeviceCount = 0;

            AddRepeat(Cycle, "ExternalFilterWheels-Cycle");
        }

        private void Cycle()
        {
            // A change in count is the only trigger; if the count stays the same, the list is left
            // as it is.
            var count = artemisDLL.RefreshDevicesCount();
            
            if(artemisDeviceCount != count)
            {
                artemisDeviceCount = count;

                RefreshList();
            }
        }

        private void RefreshList()
        {
            var handles = new SimpleArray<IntPtr>();

            bool complete = false;

            int index = -1;

            // Indices are probed upward from 0 until EFWIsPresent returns false, and the first
            // absent index ends the scan. For example, wheels at 0, 1 and 3 yield only 0 and 1.
            while(!complete)
            {
                ++index;

                if(!artemisDLL.EFWIsPresent(index))
                {
                    complete = true;

                    break;
                }

                var handle = artemisDLL.EFWConnect(index);

                // A zero handle is skipped, but the scan moves on to the next index.
                if(handle == IntPtr.Zero)
                {
                    continue;
                }

                handles.Add(handle);
            }

            // Walks backwards so that RemoveAt does not shift the entries still to be visited.
            for(int i=Count - 1; i>=0; --i)
            {
                var efw = SimpleArray[i];

                var found = handles.FirstOrDefault(h => h == efw.Handle);

                // FirstOrDefault on IntPtr yields IntPtr.Zero when nothing matches, so zero means
                // the handle was not returned this time.
                if(found == IntPtr.Zero)
                {
                    // no longer present - remove

                    efw.Shutdown();

                    RemoveAt(i);
                }
            }

            // Only handles with no existing wheel get a new ExternalFilterWheel, so wheels already
            // in the list keep their objects.
            foreach(var handle in handles)
            {
                var found = SimpleArray.FirstOrDefault(t => t.Handle == handle);

                if(found == null)
                {
                    Add(new ExternalFilterWheel(Timing, artemisDLL, handle, false));
                }
            }

            // Raised once, after all removals and additions.
            FireUpdated();
        }
    }
}
