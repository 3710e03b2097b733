/*
 * Switches a view into and out of full screen and reports the state along with its changes.
 */
using System;

namespace Ixsalin.Core
{
    public interface IFullScreenControl
    {
        void MakeFullScreen();
        void BackFromFullScreen();
        bool IsFullScreen { get; }
        event EventHandler IsFullScreenUpdated;
    }
}
