/*
 * Grid-based button that runs an ISmartAction through one SmartActionHolder created with the
 * control. The constructor binds the inner button's command and a CanPerform handler to that
 * holder. Later Action changes only swap the action inside the holder, so the command and
 * subscription never need rewiring. The label shows Text only while Source is empty; setting
 * Source loads the image and recomputes the label.
 */
using Ixsalin.Core;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    public partial class IxsalinRepeatButton : Grid
    {
        public static readonly BindableProperty ActionProperty = BindableProperty.Create(nameof(Action), typeof(ISmartAction), typeof(IxsalinRepeatButton), default(ISmartAction), BindingMode.OneWayToSource, null, OnActionChanged, null, null, null);
        public ISmartAction Action { get => (ISmartAction)GetValue(ActionProperty); set => SetValue(ActionProperty, value); }
        public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(IxsalinRepeatButton), string.Empty, BindingMode.OneWayToSource, null, OnTextChanged, null, null, null);
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public static BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(IxsalinRepeatButton), string.Empty, BindingMode.OneWayToSource, null, OnSourceChanged, null, null, null);
        public string Source { get => (string)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

        /// <summary>
        /// Lives for the whole control, so the command and Updated handler attached in the
        /// constructor keep working across any number of Action changes.
        /// </summary>
        SmartActionHolder smartActionHolder = new SmartActionHolder(null);

        public IxsalinRepeatButton()
        {
            InitializeComponent();
            button.Command = new SimpleCommand(smartActionHolder);
            // Initial sync, since no Updated event has fired yet; both the inner button and the
            // grid are enabled or disabled together.
            button.IsEnabled = smartActionHolder.CanPerform.Value;
            IsEnabled = smartActionHolder.CanPerform.Value;
            smartActionHolder.CanPerform.Updated += () =>
            {
                button.IsEnabled = smartActionHolder.CanPerform.Value;
                IsEnabled = smartActionHolder.CanPerform.Value;
            };
            // Applies whatever Action holds at construction to the holder; later values arrive
            // through OnActionChanged.
            SetAction(Action);
            AssertStyle();
            SetText();
        }
        private void SetSource()
        {
            img.Source = Source;
            // A Source change decides whether the text is shown, so the label must be recomputed.
            SetText();
        }
        private static void OnActionChanged(BindableObject obj, object oldValue, object newValue)
        {
            if (obj is IxsalinRepeatButton ixsalinButton)
            {
                ixsalinButton.SetAction(ixsalinButton.Action);
            }
        }
        private static void OnTextChanged(BindableObject obj, object oldValue, object newValue)
        {
            if (obj is IxsalinRepeatButton ixsalinButton)
            {
                ixsalinButton.SetText();
            }
        }
        private static void OnSourceChanged(BindableObject obj, object oldValue, object newValue)
        {
            if (obj is IxsalinRepeatButton ixsalinButton)
            {
                ixsalinButton.SetSource();
            }
        }
        /// <summary>
        /// Only the holder's action changes; button.Command stays the same SimpleCommand.
        /// </summary>
        private void SetAction(ISmartAction action) => smartActionHolder.SetAction(action);
        private void SetText()
        {
            // Example: Source "" and Text "Play" gives "Play"; Source "icon.png" gives an empty
            // label, leaving only the image. A null Source is not equal to string.Empty, so it
            // also hides the text.
            button.Text = Source == string.Empty ? Text : string.Empty;
        }
        private void AssertStyle()
        {
        }
        private void AssertContent()
        {
            if (button == null) return;
            button.Text = Text;
        }
    }
}
