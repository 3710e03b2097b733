/*
 * Controls test benches found through static ArtemisDLLWrapper calls. TestBench drives one bench
 * by handle: it offers toggles for camera power, downlight and flash, and a repeating Cycle times
 * the flash modes against a changeTime deadline. TestBenchManager finds benches by probing indices
 * from 0 until one is absent, then connects each one. It reconciles its list by handle, shutting
 * down benches that are gone and adding new ones. It repeats this scan whenever the device count
 * reported by the DLL changes, which its own repeating cycle checks.
 */
using Ixsalin.Core;
using System;
using System.Linq;

namespace Ixsalin.Image
{
    public class TestBench : BaseTimeListener, ITestBench
    {
        /// <summary>
        /// None and Multi are ignored by Cycle. Manual re-flashes after each deadline, and Test
        /// turns the flash toggle off after its deadline.
        /// </summary>
        private enum FlashMode
        {
            None,
            Manual,
            Test,
            Multi
        }
        private IntPtr handle;
        private SmartHandler<bool> isConnected;
        private ThreadSafeSmartToggle cameraPower;
        private ThreadSafeSmartToggle downlightPower;
        private ThreadSafeSmartToggle flash;
        private FlashMode flashMode;
        /// <summary>
        /// The deadline that Cycle compares with DateTime.Now in Manual and Test modes. FlashMulti
        /// sets it too, but Cycle does not act on it in Multi mode.
        /// </summary>
        private DateTime changeTime;

        public TestBench(ITimingHelper timing, IntPtr handle)
            : base(timing)
        {
            this.handle = handle;
            // Starts true, and only DoShutdown sets it false.
            this.isConnected = new SmartHandler<bool>(true);
            this.flashMode = FlashMode.None;
            cameraPower = new ThreadSafeSmartToggle(timing, 
                () => { SetCameraPower(true); }, "Cam Power", 
                () => { SetCameraPower(false); }, "Cam Power");
            downlightPower = new ThreadSafeSmartToggle(timing, 
                () => { SetDownlightPower(true); }, "Downlight", 
                () => { SetDownlightPower(false); }, "Downlight");
            // Switching on starts repeating manual flashes. Switching off only changes the mode
            // and makes no bench call.
            flash = new ThreadSafeSmartToggle(timing, 
                StartManualFlash, "Flash", 
                StopManualFlash, "Flash");
            AddRepeat(Cycle, "TestBenchCycle");
        }

        protected override void DoShutdown()
        {
            isConnected.Value = false;
        }

        private void Cycle()
        {
            // Cycle does the timing for Manual and Test modes, at whatever rate the repeat runs.
            switch (flashMode)
            {
                default:
                    return;
                case FlashMode.None:
                    return;
                case FlashMode.Manual:
                    // Re-flashes on the first Cycle past the deadline, so the flashes repeat while
                    // the mode stays Manual.
                    if (DateTime.Now > changeTime)
                        StartManualFlash();
                    return;
                case FlashMode.Test:
                    if (DateTime.Now > changeTime)
                    {
                        flash.SetIsOn(false);
                        flashMode = FlashMode.None;
                    }
                    return;
                case FlashMode.Multi:
                    return;
            }
        }

        private void SetCameraPower(bool isOn)
        {
            ArtemisDLLWrapper.TestBenchSetCameraOn(handle, isOn);
        }
        private void SetDownlightPower(bool isOn)
        {
            ArtemisDLLWrapper.TestBenchSetDownlightOn(handle, isOn);
        }

        private void StartManualFlash()
        {
            flashMode = FlashMode.Manual;
            // Flashes bulb 1 for 500 ms. A flash at t = 0 sets changeTime to t = 400 ms, and the
            // first Cycle after that flashes again.
            ArtemisDLLWrapper.TestBenchFlash(handle, 1, 500);
            changeTime = DateTime.Now + TimeSpan.FromMilliseconds(400);
        }
        private void StopManualFlash()
        {
            flashMode = FlashMode.None;
            
        }

        public void Flash(int bulbID, TimeSpan time)
        {
            ArtemisDLLWrapper.TestBenchFlash(handle, bulbID, time.TotalMilliseconds.ClosestInt());
            // flashMode is assigned after SetIsOn, so Test wins even if the toggle's on action
            // sets Manual.
            flash.SetIsOn(true);
            flashMode = FlashMode.Test;
        }

        public void FlashMulti(int nmrFlash)
        {
            // A count of zero or less skips the bench call but still enters Multi mode with a
            // deadline one second ahead.
            if (nmrFlash > 0)
                ArtemisDLLWrapper.TestBenchFlashMultiple(handle, nmrFlash);
            flashMode = FlashMode.Multi;
            changeTime = DateTime.Now + TimeSpan.FromMilliseconds(1000);
        }

        public int GetGuideInfo()
        {
            return ArtemisDLLWrapper.TestBenchGetGuideInfo(handle);
        }

        public void SetVIDPID(int vid, int pid)
        {
            ArtemisDLLWrapper.TestBenchSetVIDPID(handle, vid, pid);
        }

        public IntPtr Handle { get { return handle; } }
        public ISmartHandler<bool> IsConnected { get { return isConnected; } }
        public ISmartToggle CameraPower { get { return cameraPower; } }
        public ISmartToggle DownlightPower { get { return downlightPower; } }
        public ISmartToggle FlashPower { get { return flash; } }
    }

    public class TestBenchManager : ArrayBase<ITestBench, TestBench>, ITestBenchManager
    {
        private int artemisDeviceCount;
        private IArtemisDLL artemisDLL;
        public TestBenchManager(ITimingHelper timing, IArtemisDLL artemisDLL)
            : base(timing)
        {
            this.artemisDLL = artemisDLL;
            RefreshList();

            AddRepeat(Cycle, "TestBenchManager-Cycle");
        }

        private void Cycle()
        {
            // Polled every cycle. A full re-scan happens only when the count differs from the last
            // one seen, and that count starts at 0.
            int count = artemisDLL.RefreshDevicesCount();
            if (artemisDeviceCount != count)
            {
                artemisDeviceCount = count;
                RefreshList();
            }
        }

        public void RefreshList()
        {
            var newItems = new SimpleArray<IntPtr>();
            var found = false;
            var index = -1;
            // Probing stops at the first index that reports no bench. A present bench that fails
            // to connect (IntPtr.Zero) is skipped, but probing goes on.
            while (!found)
            {
                index ++;

                if (!ArtemisDLLWrapper.TestBenchIsPresent(index))
                {
                    found = true;
                    break;
                }
                
                var handle = ArtemisDLLWrapper.TestBenchConnect(index);
                if (handle != IntPtr.Zero)
                    newItems.Add(handle);
            }
            //remove old
            for (var i = Count - 1; i >= 0; i--)
            {
                // Walking backwards keeps the indices of items not yet visited valid after
                // RemoveAt.
                var item = this.SimpleArray[i];
                // IntPtr.Zero from FirstOrDefault works as "not found" because zero handles are
                // never added to newItems.
                if (newItems.FirstOrDefault(h => h == item.Handle) == IntPtr.Zero)
                {
                    //doesnt exist any more
                    item.Shutdown();
                    RemoveAt(i);
                }
            }
            //add missing
            foreach (var handle in newItems)
            {
                // Only handles without a TestBench get a new one, so existing TestBench objects
                // and their state are kept.
                if (this.SimpleArray.FirstOrDefault(t => t.Handle == handle) == null)
                    Add(new TestBench(Timing, handle), false);
            }
            // Fired once at the end, whether or not anything changed.
            FireUpdated();
        }
    }
}
