using Ixsalin.Image;

namespace Dusk.Core
{
    /// <summary>
    /// Gives the image shown on a button
    /// </summary>
    public interface IButtonImageManager
    {
        object GetButton(ButtonType type);
    }
}
