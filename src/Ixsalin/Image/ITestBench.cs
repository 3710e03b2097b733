using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ITestBench
    {
        ISmartHandler<bool> IsConnected { get; }
        ISmartToggle CameraPower { get; }
        ISmartToggle DownlightPower { get; }
        ISmartToggle FlashPower { get; }

        void Flash(int bulbID, TimeSpan time);
        void FlashMulti(int nmrFlash);
        int GetGuideInfo();
        void SetVIDPID(int vid, int pid);
    }
}
