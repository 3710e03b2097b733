namespace Ixsalin.Image
{
    /// <summary>
    /// State of the permanent hot pixel measurement: no camera, waiting, or measuring the next
    /// frame.
    /// </summary>
    public enum PermanentHotPixelCalcState
    {
        NotConnected,
        Idle,
        Recalc
    }
}
