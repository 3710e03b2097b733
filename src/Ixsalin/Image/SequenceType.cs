namespace Ixsalin.Image
{
    /// <summary>
    /// Sequential takes every row once per repeat (A B A B); Grouped takes all repeats of a row
    /// before the next (A A B B).
    /// </summary>
    public enum SequenceType
    {
        Sequential = 0,
        Grouped = 1
    }
}
