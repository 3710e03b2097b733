/*
 * Shows a double from a SmartRangeDoubleHolder in the RangeValue label, with up and down buttons
 * that run the holder's GoForward and GoBack actions. Binding SmartRangeDouble copies the given
 * range into the holder and refreshes the text. The holder's Value.Updated event also refreshes
 * it. The two style properties pass their Style to the down (left) and up (right) buttons.
 */
using Ixsalin.Core;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
	public partial class SmartRangeDoubleControl : ContentView
	{
		/// <summary>
		/// The constructor creates this only after InitializeComponent, so a value bound while the
		/// XAML loads reaches AssertSmartRangeDouble first; both places therefore create it when
		/// null and keep an existing one.
		/// </summary>
		SmartRangeDoubleHolder rangeHolder;

		public ISmartRangeDouble SmartRangeDouble
		{
			get { return (ISmartRangeDouble) GetValue(SmartRangeDoubleProperty); }
			set { SetValue(SmartRangeDoubleProperty, value); }
		}
		public static readonly BindableProperty SmartRangeDoubleProperty =
		  BindableProperty.Create("SmartRangeDouble", typeof(ISmartRangeDouble), typeof(SmartRangeDoubleControl), null, BindingMode.OneWay, null, (bindable, oldValue, newValue) =>
		  {
			  var ctrl = bindable as SmartRangeDoubleControl;
			  if (ctrl != null)
				  ctrl.AssertSmartRangeDouble();
		  });

		public Style LeftArrowButtonStyle
		{
			get { return (Style)GetValue(LeftArrowButtonStyleProperty); }
			set { SetValue(LeftArrowButtonStyleProperty, value); }
		}
		public static readonly BindableProperty LeftArrowButtonStyleProperty =
			BindableProperty.Create("LeftArrowButtonStyle", typeof(Style), typeof(SmartRangeDoubleControl), null, BindingMode.OneWay, null, 
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var ctrl = bindable as SmartRangeDoubleControl;
					if (ctrl != null)
						ctrl.SetLeftArrowButtonStyle(ctrl.LeftArrowButtonStyle);
				});

		public Style RightArrowButtonStyle
		{
			get { return (Style)GetValue(RightArrowButtonStyleProperty); }
			set { SetValue(RightArrowButtonStyleProperty, value); }
		}
		public static readonly BindableProperty RightArrowButtonStyleProperty =
			BindableProperty.Create("RightArrowButtonStyle", typeof(Style), typeof(SmartRangeDoubleControl), null, BindingMode.OneWay, null,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var ctrl = bindable as SmartRangeDoubleControl;
					if (ctrl != null)
						ctrl.SetRightArrowButtonStyle(ctrl.RightArrowButtonStyle);
				});

		public SmartRangeDoubleControl()
		{
			InitializeComponent();
			if (rangeHolder == null)
				rangeHolder = new SmartRangeDoubleHolder();

			upButton.Action = rangeHolder.GoForward;
			downButton.Action = rangeHolder.GoBack;

			// Subscribed once, after the button actions are wired, so Assert rewrites the label
			// whenever the holder's value reports an update.
			rangeHolder.Value.Updated += Assert;
			Assert();
			AssertIsEnabled();
		}
		/// <summary>
		/// Called from the constructor alone, so visibility follows IsEnabled and enabled state
		/// follows CanPerform as they stand at construction; later changes are not reapplied here.
		/// </summary>
		void AssertIsEnabled()
		{
			var enabled = IsEnabled;
			upButton.IsVisible = enabled;
			downButton.IsVisible = enabled;
			
			upButton.IsEnabled = rangeHolder.GoForward.CanPerform.Value;
			downButton.IsEnabled = rangeHolder.GoBack.CanPerform.Value;
		}
		void AssertSmartRangeDouble()
		{
			if (rangeHolder == null)
				rangeHolder = new SmartRangeDoubleHolder();
			rangeHolder.SetFrom(SmartRangeDouble);
			Assert();
		}
		void SetLeftArrowButtonStyle(Style style)
		{
			if (downButton != null)
				downButton.Style = style;
		}
		void SetRightArrowButtonStyle(Style style)
		{
			if (upButton != null)
				upButton.Style = style;
		}
		void SetValue(double value)
		{
			if (RangeValue == null)
				return;

			rangeHolder.Value.Value = value;
			RangeValue.Text = value.ToString();
		}
		/// <summary>
		/// Text comes from double.ToString in the current culture, e.g. 2.5 shows as "2.5", or
		/// "2,5" where comma is the decimal separator.
		/// </summary>
		void Assert()
		{
			if (upButton == null)
				return;

			var doubleVal = rangeHolder.Value.Value;

			var text = doubleVal.ToString();

			RangeValue.Text = text;
		}
	}
}
