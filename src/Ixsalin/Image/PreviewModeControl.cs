/*
 * Forwards changes of the Preview flag to the camera library for the current handle, but only
 * while SetHandle has reported that the camera supports preview.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class PreviewModeControl : BaseListener, IPreviewModeControl
    {
        private IArtemisDLL dll;
        private IntPtr handle;
        private SmartHandler<bool> preview;
        private SmartHandler<bool> hasPreview;

        public PreviewModeControl(IArtemisDLL dll)
        {
            this.dll = dll;

            this.hasPreview = new SmartHandler<bool>(false);
            this.preview = new SmartHandler<bool>(false);

            handle = IntPtr.Zero;

            AddListen(preview, this.OnPreview);
        }

        /// <summary>
        /// Only stores the handle and capability; the current Preview value is not sent here, only
        /// on its next change.
        /// </summary>
        public void SetHandle(IntPtr handle, bool hasPreview)
        {
            this.handle = handle;
            this.hasPreview.Value = hasPreview;
        }

        private void OnPreview()
        {
            if (!hasPreview)
            {
                return;
            }
            dll.SetPreview(handle, preview.Value);
        }

        public ISmartHandler<bool> HasPreview
        {
            get
            {
                return this.hasPreview;
            }
        }

        public ISetableSmartHandler<bool> Preview
        {
            get { return this.preview; }
        }
    }
}
