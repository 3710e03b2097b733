namespace Dusk.Core.Model
{
    /// <summary>
    /// Represents the dusk focus control
    /// </summary>
    public interface IDuskFocusControl
    {
    }
}
