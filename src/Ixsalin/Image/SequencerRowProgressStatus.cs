namespace Ixsalin.Image
{
    public enum SequencerRowProgressStatus
    {
        Off = 0,
        Waiting = 1,
        Running = 2,
        Finished = 3
    }
}
