/*
 * View-model for one labelled row of an info display. ID keeps the raw title for lookups, and
 * Title is its display form. Value is a string that subclasses set through SetValue, which raises
 * a change notification. Visibility is either a fixed flag or driven by a bool handler, optionally
 * filtered through a predicate. Text and background colours each sit in a SmartHandlerHolder that
 * takes either a fixed colour or a handler.
 */
using Xamarin.Forms;

namespace Ixsalin.Core
{
    public class InfoDisplayItemVM : VMBaseCore
    {
        protected InfoDisplayItemVM(string title) : base(null)
        {
            // ID keeps the unchanged title, which InfoDisplayVM matches against property names,
            // while Title goes through Tools.RemoveCamelCase for display.
            ID = title;
            Title = Tools.RemoveCamelCase(title);
            Value = string.Empty;
            IsVisible = true;
            // Text starts Black and background Transparent. Each lambda points at the property
            // that the holder backs.
            textColour = CreateSmartHandlerHolder<IxsalinColour>(IxsalinColour.Black, () => TextColour);
            backgroundColour = CreateSmartHandlerHolder<IxsalinColour>(IxsalinColour.Transparent, () => BackgroundColour);
        }

        public string ID { get; private set; }
        public string Title { get; private set; }

        public string Value { get; private set; }
        protected void SetValue(string value)
        {
            this.Value = value;
            FireChange("Value");
        }

        public bool IsVisible { get; private set; }
        public void SetVisibility(bool isVisible)
        {
            // The notification fires only on a real change, so repeated calls with the same flag
            // stay silent.
            if (IsVisible == isVisible)
            {
                return;
            }
            IsVisible = isVisible;
            FireChange("IsVisible");
        }

        private ISmartHandler<bool> handler;
        private System.Func<bool> isVisible;
        /// <summary>
        /// The old handler is unsubscribed first, so it no longer drives visibility. The new one is
        /// evaluated at once. Passing null unhooks everything and forces the row visible.
        /// </summary>
        public void SetVisibility( ISmartHandler<bool> handler, System.Func<bool> isVisible = null)
        {
            if (this.handler != null)
            {
                this.handler.Updated -= OnHandlerUpdated;
            }
            this.handler = handler;
            this.isVisible = isVisible;
            if (this.handler != null)
            {
                this.handler.Updated += OnHandlerUpdated;
                OnHandlerUpdated();
            }
            else
            {
                SetVisibility(true);
            }
        }

        private void OnHandlerUpdated()
        {
            // When a predicate is supplied it decides visibility and handler.Value is ignored. The
            // handler then only signals when to re-check.
            if (isVisible == null)
            {
                SetVisibility(handler.Value);
            }
            else
            {
                SetVisibility(isVisible());
            }
        }

        private SmartHandlerHolder<IxsalinColour> textColour;
        public IxsalinColour TextColour
        {
            get
            {
                return textColour.Value;
            }
        }

        /// <summary>
        /// The fixed-colour overloads go through SetNullValue and the handler overloads through
        /// SetHandler on the same holder.
        /// </summary>
        public void SetTextColour(IxsalinColour brush)
        {
            textColour.SetNullValue(brush);
        }

        public void SetTextColour(ISmartHandler<IxsalinColour> brush)
        {
            textColour.SetHandler(brush);
        }

        private SmartHandlerHolder<IxsalinColour> backgroundColour;
        public IxsalinColour BackgroundColour
        {
            get
            {
                return backgroundColour.Value;
            }
        }

        public void SetBackgroundColour(IxsalinColour brush)
        {
            backgroundColour.SetNullValue(brush);
        }

        public void SetBackgroundColour(ISmartHandler<IxsalinColour> brush)
        {
            backgroundColour.SetHandler(brush);
        }
    }

}
