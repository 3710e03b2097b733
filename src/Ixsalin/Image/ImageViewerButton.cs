using Ixsalin.Core;

namespace Ixsalin.Image
{
    /// <summary>
    /// Main class for containing the image viewer buttons
    /// </summary>
    public class ImageViewerButton : IImageViewerButton
    {
        /// <summary>
        /// The <see cref="ISmartAction"/>.
        /// </summary>
        private SmartActionHolder action;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageViewerButton"/> class.
        /// </summary>
        /// <param name="content">The content.</param>
        /// <param name="isVisible">true if can be seen.</param>
        /// <param name="action">the action.</param>
        public ImageViewerButton(object content, bool isVisible, ISmartAction action)
        {
            // Content and visibility are settable handlers seeded from the arguments; the action
            // goes into a holder so SetAction can swap it later.
            this.Content = new SmartHandler<object>(content);
            this.IsVisible = new SmartHandler<bool>(isVisible);
            this.action = new SmartActionHolder(action);
        }

        /// <summary>
        /// Sets the action.
        /// </summary>
        /// <param name="action">The action.</param>
        public void SetAction(ISmartAction action)
        {
            this.action.SetAction(action);
        }

        /// <summary>
        /// Gets the content.
        /// </summary>
        public ISetableSmartHandler<object> Content { get; private set; }

        /// <summary>
        /// Gets a value indicating whether is visible.
        /// </summary>
        public ISetableSmartHandler<bool> IsVisible { get; private set; }

        /// <summary>
        /// Gets the action.
        /// </summary>
        public ISmartAction Action
        {
            get
            {
                return this.action;
            }
        }
    }

    /// <summary>
    /// Holds image viewer buttons in a managed way
    /// </summary>
    public class ImageViewerButtonHolder : IImageViewerButton
    {
        /// <summary>
        /// The <see cref="ISmartAction"/> holder.
        /// </summary>
        private SmartActionHolder action;

        /// <summary>
        /// content holder
        /// </summary>
        private SmartSettableHandlerHolder<object> content;

        /// <summary>
        /// is visible holder
        /// </summary>
        private SmartSettableHandlerHolder<bool> isVisible;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageViewerButtonHolder"/> class.
        /// </summary>
        public ImageViewerButtonHolder()
        {
            // Until Set is called, the button reports null content, is not visible and has no
            // action.
            this.content = new SmartSettableHandlerHolder<object>((object)null);
            this.isVisible = new SmartSettableHandlerHolder<bool>(false);
            this.action = new SmartActionHolder(null);
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            this.Set(null);
        }

        /// <summary>
        /// Sets the image viewer button.
        /// </summary>
        /// <param name="button">The button.</param>
        public void Set(IImageViewerButton button)
        {
            if (button == null)
            {
                this.content.Clear();
                this.isVisible.Clear();
                this.action.Clear();
            }
            else
            {
                this.content.SetHandler(button.Content);
                this.isVisible.SetHandler(button.IsVisible);
                this.action.SetAction(button.Action);
            }
        }

        /// <summary>
        /// Gets the content.
        /// </summary>
        public ISetableSmartHandler<object> Content
        {
            get
            {
                return this.content;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is visible.
        /// </summary>
        public ISetableSmartHandler<bool> IsVisible
        {
            get
            {
                return this.isVisible;
            }
        }

        /// <summary>
        /// Gets the action.
        /// </summary>
        public ISmartAction Action
        {
            get
            {
                return this.action;
            }
        }
    }
}
