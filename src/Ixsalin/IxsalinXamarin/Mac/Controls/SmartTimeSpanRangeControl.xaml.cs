/*
 * Edits a time span as a number of seconds in a text box, with one button that moves the value
 * forward and one that moves it back. All edits go to a private SmartRangeTimeSpanHolder: the
 * buttons get its GoForward and GoBack as actions, and typed text is parsed and written to its
 * Value. When that Value raises Updated, Assert rewrites the text box, and the isUpdating flag
 * stops that rewrite from being parsed again. Setting SmartRangeTimeSpan copies the bound object
 * into the holder with SetFrom. The other bindable properties show or hide the text box, or
 * restyle the buttons.
 */
using System;
using Ixsalin.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    public partial class SmartTimeSpanRangeControl : ContentView
    {
        /// <summary>
        /// Each change runs OnSmartRangeIntChanged, which copies the new object into the holder and
        /// refreshes the text.
        /// </summary>
        public static readonly BindableProperty SmartRangeTimeSpanProperty = BindableProperty.Create(nameof(SmartRangeTimeSpan), typeof(ISmartRangeTimeSpan), typeof(SmartTimeSpanRangeControl), default(ISmartRangeTimeSpan), BindingMode.TwoWay, null, OnSmartRangeIntChanged);
        public static readonly BindableProperty AllowTypeValueProperty = BindableProperty.Create(nameof(AllowTypeValue), typeof(bool), typeof(SmartTimeSpanRangeControl), true, BindingMode.TwoWay, null, OnAllowTypeValueChanged);
        public static readonly BindableProperty AllowKeyboardControlProperty = BindableProperty.Create(nameof(AllowKeyboardControl), typeof(bool), typeof(SmartTimeSpanRangeControl), true, BindingMode.TwoWay);
        public static readonly BindableProperty LeftArrowButtonStyleProperty = BindableProperty.Create(nameof(LeftArrowButtonStyle), typeof(Style), typeof(SmartTimeSpanRangeControl), default(Style), BindingMode.TwoWay, null, OnLeftArrowButtonStyleChanged);
        public static readonly BindableProperty RightArrowButtonStyleProperty = BindableProperty.Create(nameof(RightArrowButtonStyle), typeof(Style), typeof(SmartTimeSpanRangeControl), default(Style), BindingMode.TwoWay, null, OnRightArrowButtonStyleChanged);

        /// <summary>
        /// The control's working copy of the range, which the buttons and the text box both change.
        /// </summary>
        private SmartRangeTimeSpanHolder rangeHolder;
        /// <summary>
        /// True only while Assert writes textBox.Text, so OnTextBoxTextChanged ignores the
        /// TextChanged event that this write raises.
        /// </summary>
        private bool isUpdating;

        public ISmartRangeTimeSpan SmartRangeTimeSpan
        {
            get { return (ISmartRangeTimeSpan)GetValue(SmartRangeTimeSpanProperty); }
            set { SetValue(SmartRangeTimeSpanProperty, value); }
        }

        public bool AllowTypeValue
        {
            get { return (bool)GetValue(AllowTypeValueProperty); }
            set { SetValue(AllowTypeValueProperty, value); }
        }

        public bool AllowKeyboardControl
        {
            get { return (bool)GetValue(AllowKeyboardControlProperty); }
            set { SetValue(AllowKeyboardControlProperty, value); }
        }

        public Style LeftArrowButtonStyle
        {
            get { return (Style)GetValue(LeftArrowButtonStyleProperty); }
            set { SetValue(LeftArrowButtonStyleProperty, value); }
        }

        public Style RightArrowButtonStyle
        {
            get { return (Style)GetValue(RightArrowButtonStyleProperty); }
            set { SetValue(RightArrowButtonStyleProperty, value); }
        }

        public SmartTimeSpanRangeControl()
        {
            InitializeComponent();
            // Setting SmartRangeTimeSpan from XAML during InitializeComponent may already have
            // created the holder through AssertSmartRangeInt, so an existing holder is kept.
            if (rangeHolder == null) rangeHolder = new SmartRangeTimeSpanHolder();

            upButton.Action = rangeHolder.GoForward;
            downButton.Action = rangeHolder.GoBack;
            // Any change to the holder's value, from a button or from typing, comes back through
            // Assert as seconds in the text box.
            rangeHolder.Value.Updated += Assert;
            Assert();
            // Button visibility follows IsEnabled as it is at construction.
            AssertIsEnabled();
        }

        private static void OnSmartRangeIntChanged(BindableObject obj, object odlValue, object newValue)
        {
            if (obj is SmartTimeSpanRangeControl control)
            {
                control.AssertSmartRangeInt();
            }
        }

        private static void OnAllowTypeValueChanged(BindableObject obj, object odlValue, object newValue)
        {
            if (obj is SmartTimeSpanRangeControl control)
            {
                control.AssertAllowTypeValue();
            }
        }

        private static void OnLeftArrowButtonStyleChanged(BindableObject obj, object odlValue, object newValue)
        {
            if (obj is SmartTimeSpanRangeControl control)
            {
                control.SetLeftArrowButtonStyle(control.LeftArrowButtonStyle);
            }
        }

        private static void OnRightArrowButtonStyleChanged(BindableObject obj, object odlValue, object newValue)
        {
            if (obj is SmartTimeSpanRangeControl control)
            {
                control.SetRightArrowButtonStyle(control.RightArrowButtonStyle);
            }
        }

        private void SetLeftArrowButtonStyle(Style style)
        {
            if (downButton != null)
            {
                downButton.Style = style;
            }
        }

        private void SetRightArrowButtonStyle(Style style)
        {
            if (upButton != null)
            {
                upButton.Style = style;
            }
        }

        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips text that Assert wrote itself.
            if (isUpdating) return;
            // An empty box counts as zero, and a lone "-" is left alone so a negative number can
            // still be typed.
            string text = string.IsNullOrEmpty(textBox.Text) ? "0" : textBox.Text;
            if (text == "-") return;
            // Parsing uses the current culture, and text that can't be parsed becomes zero; for
            // example "90.5" becomes 1 minute 30.5 seconds.
            if (!double.TryParse(text, out double dt))
            {
                dt = 0;
            }
            TimeSpan value;
            // FromSeconds throws OverflowException for values outside the TimeSpan range and
            // ArgumentException for NaN; both cases fall back to zero.
            try
            {
                value = TimeSpan.FromSeconds(dt);
            }
            catch (OverflowException)
            {
                value = TimeSpan.Zero;
            }
            catch (ArgumentException)
            {
                value = TimeSpan.Zero;
            }
            rangeHolder.Value.Value = value;
        }

        /// <summary>
        /// Unlike Assert, this write leaves isUpdating false, so the TextChanged handler parses the
        /// new text again.
        /// </summary>
        private void SetValue(TimeSpan value)
        {
            if (textBox == null) return;
            rangeHolder.Value.Value = value;
            textBox.Text = value.TotalSeconds.ToString();
        }

        private void AssertAllowTypeValue()
        {
            if (AllowTypeValue)
            {
                textBox.IsVisible = true;
            }
            else
            {
                textBox.IsVisible = false;
            }
        }

        private void AssertSmartRangeInt()
        {
            // The holder can still be null if this runs during InitializeComponent, before the
            // constructor creates it.
            if (rangeHolder == null) rangeHolder = new SmartRangeTimeSpanHolder();
            rangeHolder.SetFrom(SmartRangeTimeSpan);
            Assert();
        }

        private void Assert()
        {
            // The buttons are still null until InitializeComponent has built the view. The text
            // shows total seconds, so a span of 1 minute 30 seconds reads "90".
            if (upButton == null) return;
            var timeSpan = rangeHolder.Value.Value;
            var newText = timeSpan.TotalSeconds.ToString();
            isUpdating = true;
            textBox.Text = newText;
            isUpdating = false;
        }

        private void AssertIsEnabled()
        {
            // When the control is disabled, the buttons are hidden instead of greyed out.
            upButton.IsVisible = this.IsEnabled;
            downButton.IsVisible = this.IsEnabled;
        }

        private void AssertDisplayType()
        {
            Assert();
        }
    }
}
