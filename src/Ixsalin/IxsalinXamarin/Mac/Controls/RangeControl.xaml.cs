/*
 * A Xamarin.Forms view with up and down buttons and a text label that steps a bound range value
 * control and shows its current value. Setting RangeValueControl moves the Updated subscription
 * from the old control to the new one and refreshes at once, and changing DisplayType also
 * triggers a refresh. Assert is the single refresh path: it sets both buttons' enabled state from
 * the control and formats the value for the label.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Ixsalin.Core;
using Ixsalin.Core.Control;
using System.IO;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RangeControl : ContentView
    {
        #region vars

        /// <summary>
        /// Cached copy of the bound control, kept apart from the bindable property so the previous
        /// control can still be unsubscribed after the property changes.
        /// </summary>
        IRangeValueControl rangeValueControl;

		public static readonly BindableProperty RangeValueControlProperty =
            BindableProperty.Create(nameof(RangeValueControl),
                typeof(IRangeValueControl), typeof(RangeControl),
                (object)null,
                BindingMode.OneWay,
                null,
                new BindableProperty.BindingPropertyChangedDelegate((bindable, oldValue, newValue) =>
                {
                    // Only RangeControl instances react, so other bindables are ignored.
                    var ctrl = bindable as RangeControl;
                    if (ctrl != null)
                    {
                        ctrl.AssertRangeValueControl();
                    }
                })
            );

        public IRangeValueControl RangeValueControl
        {
            get { return (IRangeValueControl)GetValue(RangeValueControlProperty); }
            set { SetValue(RangeValueControlProperty, value); }
        }

        public static readonly BindableProperty DisplayTypeProperty =
            BindableProperty.Create(nameof(DisplayType),
                typeof(RangeControlValueDisplayType), typeof(RangeControl),
                RangeControlValueDisplayType.Raw,
                BindingMode.OneWay,
                null,
                new BindableProperty.BindingPropertyChangedDelegate((bindable, oldValue, newValue) =>
                {
                    var ctrl = bindable as RangeControl;
                    if (ctrl != null)
                    {
                        ctrl.AssertDisplayType();
                    }
                })
            );
        
		public RangeControlValueDisplayType DisplayType
        {
            get { return (RangeControlValueDisplayType)GetValue(DisplayTypeProperty); }
            set { SetValue(DisplayTypeProperty, value); }
        }
 
        #endregion

        #region private methods

        /// <summary>
        /// The click only asks the control to move forward; the view is redrawn when the control
        /// raises Updated, not here.
        /// </summary>
        void OnUpButtonClick(object sender, EventArgs e)
        {
            if (rangeValueControl == null) return;
            rangeValueControl.GoForward();
        }

        void OnDownButtonClick(object sender, EventArgs e)
        {
            if (rangeValueControl == null) return;
            rangeValueControl.GoBack();
        }

        void AssertRangeValueControl()
        {
            // Unsubscribing the old control first keeps a replaced control from refreshing this
            // view and prevents a double subscription if the same control is bound again.
            if (rangeValueControl != null)
            {
                rangeValueControl.Updated -= Assert;
            }

            rangeValueControl = RangeValueControl;
            if (rangeValueControl != null)
            {
                rangeValueControl.Updated += Assert;
            }

            // Refreshing immediately makes the buttons and label match the new control, or the
            // empty state, without waiting for an Updated event.
            Assert();
        }

		void AssertDisplayType()
        {
            Assert();
        }

        void Assert()
        {
            if (UpButton == null) return;

            // With no control, both buttons are disabled and the label shows "NA".
            if (rangeValueControl == null)
            {
                UpButton.IsEnabled = false;
                DownButton.IsEnabled = false;
                RangeValue.Text = "NA";
                return;
            }

            UpButton.IsEnabled = rangeValueControl.CanGoForward;
            DownButton.IsEnabled = rangeValueControl.CanGoBack;

            var val = rangeValueControl.Value;

            var str = string.Empty;
            // For example, a value of 3.456 shows as "3.5" with OneDP and "3.46" with TwoDP. A
            // display type not listed here leaves the label empty.
            switch (DisplayType)
            {
                case RangeControlValueDisplayType.Raw:
                    str = val.ToString();
                    break;
                case RangeControlValueDisplayType.Int:
                    str = Equation.ClosestInt(val).ToString();
                    break;
                case RangeControlValueDisplayType.OneDP:
                    str = string.Format("{0:f1}", val);
                    break;
                case RangeControlValueDisplayType.TwoDP:
                    str = string.Format("{0:f2}", val);
                    break;
            }
            RangeValue.Text = str;
        }

		#endregion
	}
}
