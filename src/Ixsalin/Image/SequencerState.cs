namespace Ixsalin.Image
{
    public enum SequencerState
    {
        Idle = 0,
        Running = 1,
        Paused = 2,
        Cancelled = 3
    }
}
