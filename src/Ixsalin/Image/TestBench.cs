/*
 * Provides two other forms of ITestBench. TestBenchEmpty reports not connected, has toggles
 * labelled "Not Available", does nothing on its actions and returns -1 from GetGuideInfo.
 * TestBenchHolder gives consumers fixed toggle and connection objects that forward to whichever
 * bench was last Set. With no bench set, its method calls do nothing and GetGuideInfo returns -1,
 * the same as TestBenchEmpty.
 */
using Ixsalin.Core;
using System;

namespace Ixsalin.Image
{
    public class TestBenchEmpty : ITestBench
    {
        public TestBenchEmpty()
        {
            CameraPower = new SmartToggle("Not Available");
            DownlightPower = new SmartToggle("Not Available");
        }
        public void Flash(int bulbID, TimeSpan time)
        {
        }

        public void FlashMulti(int nmrFlash)
        {
        }

        public int GetGuideInfo()
        {
            // The same value TestBenchHolder returns when no bench is set.
            return -1;
        }

        public void SetVIDPID(int vid, int pid)
        {
        }

        public ISmartHandler<bool> IsConnected { get { return SmartHandler.AlwaysFalse; } }
        public ISmartToggle CameraPower { get; private set; }
        public ISmartToggle DownlightPower { get; private set; }
        public ISmartToggle FlashPower { get; private set; }
    }

    public class TestBenchHolder : ITestBench
    {
        private ITestBench testBench;
        private SmartHandlerHolder<bool> isConnected;
        private SmartToggleHolder cameraPower;
        private SmartToggleHolder downlightPower;
        private SmartToggleHolder flashPower;

        public TestBenchHolder(ITestBench testBench = null)
        {
            this.isConnected = new SmartHandlerHolder<bool>(false);
            this.cameraPower = new SmartToggleHolder();
            this.downlightPower = new SmartToggleHolder();
            this.flashPower = new SmartToggleHolder();

            // The holders are created first, because Set binds them to the given bench or clears
            // them for null.
            Set(testBench);
        }

        public void Clear()
        {
            Set(null);
        }
        public void Set(ITestBench testBench)
        {
            // The bench is stored before the null check, so after Clear the forwarding methods see
            // null and return early.
            this.testBench = testBench;
            if (testBench == null)
            {
                isConnected.Clear();
                cameraPower.Clear();
                downlightPower.Clear();
                flashPower.Clear();
                return;
            }
            // Each holder is rebound to the new bench's object, so references that consumers
            // already hold keep working across Set.
            isConnected.SetHandler(testBench.IsConnected);
            cameraPower.Set(testBench.CameraPower);
            downlightPower.Set(testBench.DownlightPower);
            flashPower.Set(testBench.FlashPower);
        }

        public void Flash(int bulbID, TimeSpan time)
        {
            if (testBench == null)
                return;
            testBench.Flash(bulbID, time);
        }

        public void FlashMulti(int nmrFlash)
        {
            if (testBench == null)
                return;
            testBench.FlashMulti(nmrFlash);
        }

        public int GetGuideInfo()
        {
            // Matches TestBenchEmpty's result when no bench is present.
            if (testBench == null)
                return -1;
            return testBench.GetGuideInfo();
        }

        public void SetVIDPID(int vid, int pid)
        {
            if (testBench == null)
                return;
            testBench.SetVIDPID(vid, pid);
        }

        public ISmartHandler<bool> IsConnected { get { return isConnected; } }
        public ISmartToggle CameraPower { get { return cameraPower; } }
        public ISmartToggle DownlightPower { get { return downlightPower; } }
        public ISmartToggle FlashPower { get { return flashPower; } }
    }
}
