namespace Ixsalin.Image
{
    /// <summary>
    /// The numbers are not in run order; Downloading is 8 though it follows Exposing.
    /// </summary>
    public enum SequenceRowState
    {
        Idle = 0,
        Starting = 1,
        ChangingFilter = 2,
        Exposing = 3,
        Finished = 4,
        Saving = 5,
        WaitingBeforeStart = 6,
        WaitingBetweenExposure = 7,
        Downloading = 8
    }
}
