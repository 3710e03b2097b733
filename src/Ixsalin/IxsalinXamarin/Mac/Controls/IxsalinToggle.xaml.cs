/*
 * Grid-based control that presents an ISmartToggle through an inner button (TheButton) and image
 * (TheImage). Most bindable properties forward straight to the button or image: text colour, text,
 * click handler, command and image source. Setting Toggle runs SetToggle. It replaces the button's
 * command with one that performs the toggle's action, subscribes to CanPerform and Text updates,
 * and syncs the enabled state and label at once. Toggled pushes a bool into the toggle's DoOn or
 * DoOff, and ShowText decides whether the toggle's text appears. The control starts disabled and
 * untoggled.
 */
using Ixsalin.Core;
using System.Windows.Input;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    public partial class IxsalinToggle : Grid
    {
        /// <summary>
        /// The toggle currently attached, kept so its CanPerform handler can be detached on
        /// replacement and checked by both update handlers.
        /// </summary>
        ISmartToggle toggle = null;

        /// <summary>
        /// The change handler reads the Toggle property, which already holds newValue, and hands it
        /// to SetToggle.
        /// </summary>
        public static BindableProperty ToggleProperty = BindableProperty.Create(nameof(Toggle), typeof(ISmartToggle), typeof(IxsalinToggle), null, BindingMode.OneWay, null, (BindableObject obj, object oldValue, object newValue) => { if (obj is IxsalinToggle ixsalinToggle) { ixsalinToggle.SetToggle(ixsalinToggle.Toggle); } }, null, null, null);
        public ISmartToggle Toggle { get => (ISmartToggle)GetValue(ToggleProperty); set => SetValue(ToggleProperty, value); }
        public static BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(IxsalinToggle), Color.White, BindingMode.OneWayToSource, null, (BindableObject obj, object oldValue, object newValue) => { if (obj is IxsalinToggle ixsalinToggle) { ixsalinToggle.SetTextColor(ixsalinToggle.TextColor); } }, null, null, null);
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }

        public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(IxsalinToggle), string.Empty, BindingMode.OneWayToSource, null, (BindableObject obj, object oldValue, object newValue) => { if (obj is IxsalinToggle ixsalinToggle) { ixsalinToggle.SetText(ixsalinToggle.Text); } }, null, null, null);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        private void SetText(string str)
        {
            // Writes the label directly; while a toggle is attached, its next Text update
            // overwrites this with the toggle's own text.
            TheButton.Text = str;
        }

        public static BindableProperty ClickedProperty = BindableProperty.Create(nameof(Clicked), typeof(System.EventHandler), typeof(IxsalinToggle), null, BindingMode.OneWayToSource, null, (BindableObject obj, object oldValue, object newValue) => { if (obj is IxsalinToggle ixsalinToggle) { ixsalinToggle.SetClicked(ixsalinToggle.Clicked); } }, null, null, null);
        public System.EventHandler Clicked { get => (System.EventHandler)GetValue(ClickedProperty); set => SetValue(ClickedProperty, value); }

        public static BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(System.Windows.Input.ICommand), typeof(IxsalinToggle), null, BindingMode.OneWayToSource, null, (BindableObject obj, object oldValue, object newValue) => { if (obj is IxsalinToggle ixsalinToggle) { ixsalinToggle.SetCommand(ixsalinToggle.Command); } }, null, null, null);
        public System.Windows.Input.ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        private void SetTextColor(Color color)
        {
            TheButton.TextColor = color;
        }
        private void SetClicked(System.EventHandler handler)
        {
            // Moves the handler from the previously set one, so only the current one runs.
            if (clicked != null) TheButton.Clicked -= clicked;
            clicked = handler;
            if (clicked != null) TheButton.Clicked += clicked;
        }
        private System.EventHandler clicked;
        private void SetCommand(System.Windows.Input.ICommand command)
        {
            // TheButton.Command is also set by SetToggle, so whichever of Command or Toggle is
            // assigned last decides what a press runs.
            TheButton.Command = command;
        }

        /// <summary>
        /// With a toggle attached, true calls DoOn and false calls DoOff; with none attached, only
        /// the stored value changes. Example: Toggled = true after Toggle is set runs DoOn once.
        /// </summary>
        public static BindableProperty ToggledProperty = BindableProperty.Create(nameof(Toggled), typeof(bool), typeof(IxsalinToggle), null, BindingMode.OneWayToSource, null, (BindableObject obj, object oldValue, object newValue) => { if (obj is IxsalinToggle ixsalinToggle) { ixsalinToggle.Toggled = (bool)newValue; if (ixsalinToggle.toggle != null) { if ((bool)newValue) ixsalinToggle.toggle.DoOn(); else ixsalinToggle.toggle.DoOff(); } } }, null, null, null);
        public bool Toggled { get => (bool)GetValue(ToggledProperty); set => SetValue(ToggledProperty, value); }

        /// <summary>
        /// Defaults to true; any change reruns OnTextUpdated so the label appears or clears at
        /// once.
        /// </summary>
        public static BindableProperty ShowTextProperty = BindableProperty.Create(nameof(ShowText), typeof(bool), typeof(IxsalinToggle), true, BindingMode.OneWayToSource, null, (BindableObject obj, object oldValue, object newValue) => { if (obj is IxsalinToggle ixsalinToggle) { ixsalinToggle.OnTextUpdated(); } }, null, null, null);
        public bool ShowText { get => (bool)GetValue(ShowTextProperty); set => SetValue(ShowTextProperty, value); }

        public static BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(IxsalinToggle), string.Empty, BindingMode.OneWayToSource, null, (BindableObject obj, object oldValue, object newValue) => { if (obj is IxsalinToggle ixsalinToggle) { ixsalinToggle.SetSource(); } }, null, null, null);
        public string Source { get => (string)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        private void SetSource()
        {
            TheImage.Source = Source;
        }

        private void SetToggle(ISmartToggle toSet)
        {
            // Detach the previous toggle's CanPerform handler before replacing it.
            if (toggle != null) toggle.Toggle.CanPerform.Updated -= OnCanPerformChanged;
            toggle = toSet;
            if (toggle == null)
            {
                // With no toggle, presses do nothing; enabled state and label keep their last
                // values because both handlers return early.
                TheButton.Command = null;
            }
            else
            {
                // One press calls Perform once; Toggled is left alone, as its handler would
                // perform the toggle's On or Off action a second time.
                TheButton.Command = new SimpleCommand(() => { toggle.Toggle.Perform(); });
                toggle.Toggle.CanPerform.Updated += OnCanPerformChanged;
                toggle.Text.Updated += OnTextUpdated;
            }
            // Sync immediately so the new toggle's current state shows without waiting for an
            // update event.
            OnCanPerformChanged();
            OnTextUpdated();
        }

        private void OnCanPerformChanged()
        {
            if (toggle == null) return;
            TheButton.IsEnabled = toggle.Toggle.CanPerform.Value;
            // Both the button and the grid are set, so the whole control is enabled or disabled
            // together.
            IsEnabled = toggle.Toggle.CanPerform.Value;
        }
        private void OnTextUpdated()
        {
            // The guard checks the control's Text property, not the toggle's text; a null Text
            // stops the label from updating.
            if (toggle == null || Text == null) return;
            // Example: ShowText true and toggle text "On" gives "On"; ShowText false gives an
            // empty label, leaving only the image.
            TheButton.Text = ShowText ? toggle.Text.Value : string.Empty;
        }
        public IxsalinToggle()
        {
            InitializeComponent();
            // Disabled until a toggle whose CanPerform is true is attached.
            IsEnabled = false;
            Toggled = false;
        }
    }
}
