using System.Collections.Generic;
using Dusk.Core;
using Ixsalin.Image;
using Xamarin.Forms;

namespace Ixsalin.Mac
{
    /// <summary>
    /// Gives the image files shown on buttons; a type with no image gives null.
    /// </summary>
    public class ButtonImageManagerMac : IButtonImageManager
    {
        static readonly Dictionary<ButtonType, string> files = new Dictionary<ButtonType, string>
        {
            { ButtonType.ExposureStart, "play_down_small.png" },
            { ButtonType.ExposureStop, "stop_up_small.png" },
            { ButtonType.LoopDown, "play_loop_down_small.png" },
            { ButtonType.LoopUp, "play_loop_up_small.png" },
            { ButtonType.AutoSaveUp, "autosave_up_small.png" },
            { ButtonType.AutoSaveDown, "autosave_down_small.png" },
            { ButtonType.SaveUp, "save_up_small.png" },
            { ButtonType.SaveDown, "save_down_small.png" },
        };

        public object GetButton(ButtonType type)
        {
            string file;
            if (files.TryGetValue(type, out file))
            {
                return ImageSource.FromFile(file);
            }
            return null;
        }
    }
}
