using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// The preview mode is not something that is usually changed in the app, 
    /// So to make it easier to do so, we introdduce an empty class that fails elegantly.
    /// </summary>
    public class PreviewControlEmpty : IPreviewModeControl
    {
        /// <summary>
        /// Shared instance for cameras without preview mode.
        /// </summary>
        public static IPreviewModeControl App
        {
            get
            {
                return app;
            }
        }

        public PreviewControlEmpty()
        {
            // Preview can still be set, but nothing listens to it.
            this.Preview = new SmartHandler<bool>();
        }

        public ISmartHandler<bool> HasPreview
        {
            get
            {
                // Always false, so callers should not offer preview.
                return SmartHandler.AlwaysFalse;
            }
        }

        public ISetableSmartHandler<bool> Preview
        {
            get;
            private set;
        }

        private static IPreviewModeControl app = new PreviewControlEmpty();

    }
}
