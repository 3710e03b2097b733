namespace Dusk.Core.VM
{
    /// <summary>
    /// A graph of focus quality
    /// </summary>
    public interface IFWHMGraph
    {
    }
}
