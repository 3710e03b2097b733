namespace Ixsalin.Image
{
    /// <summary>
    /// Steps of the sequence state machine; Finished is also the state before the first start.
    /// </summary>
    public enum Sequencer2State
    {
        Finished = 0,
        Start = 1,
        DelayAtStart = 2,
        StartRow = 3,
        SetFilter = 4,
        WaitForFilter = 5,
        Dither = 6,
        TakeImage = 7,
        WaitForImage = 8,
        RunScript = 9,
        WaitForScript = 10,
        WaitBetweenRow = 11
    }
}
