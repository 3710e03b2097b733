/*
 * Tracks a full-screen flag around two caller-supplied actions. Each transition runs its action
 * only when the state actually changes, then flips the flag and raises IsFullScreenUpdated, so
 * repeated calls in the same direction do nothing.
 */
using System;

namespace Ixsalin.Core
{
    public class FullScreenControl : IFullScreenControl
    {
        bool isFullScreen;
        Action makeFullScreen;
        Action backFromFullScreen;
        public FullScreenControl(Action makeFullScreen, Action backFromFullScreen)
        {
            this.makeFullScreen = makeFullScreen;
            this.backFromFullScreen = backFromFullScreen;
            this.isFullScreen = false;
        }
        public void MakeFullScreen()
        {
            if (isFullScreen)
                return;

            // The flag is set only after the action returns. If makeFullScreen throws, the state
            // stays false and no event fires.
            makeFullScreen();
            isFullScreen = true;
            FireIsFullScreenChanged();
        }
        public void BackFromFullScreen()
        {
            if (!isFullScreen)
                return;

            backFromFullScreen();
            isFullScreen = false;
            FireIsFullScreenChanged();
        }
        public event EventHandler IsFullScreenUpdated;
        private void FireIsFullScreenChanged()
        {
            Tools.FireHandler(IsFullScreenUpdated, this);
        }
        public bool IsFullScreen { get { return isFullScreen; } }
    }
}
