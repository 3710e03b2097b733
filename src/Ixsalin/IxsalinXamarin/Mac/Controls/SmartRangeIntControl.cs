/*
 * Shows an integer in an editable text field, with up and down arrow buttons that step it. A
 * private SmartRangeIntHolder does the work: the arrows run its GoForward and GoBack actions,
 * Assert writes changes to its Value into the text, and typed text is parsed back into Value.
 * Binding SmartRangeInt copies the range into the holder with SetFrom. The two style properties
 * restyle the arrows.
 */
using System;
using Ixsalin.Core;
using Foundation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Element = Xamarin.Forms.Element;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SmartRangeIntControl : ContentView
	{
		/// <summary>
		/// Created by whichever runs first, the constructor or a SmartRangeInt change raised during
		/// InitializeComponent, so both places check for null.
		/// </summary>
		SmartRangeIntHolder rangeHolder;

		public static readonly BindableProperty SmartRangeIntProperty =
			BindableProperty.Create("SmartRangeInt",
				typeof(ISmartRangeInt),
				typeof(SmartRangeIntControl),
				null,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var propSender = bindable as SmartRangeIntControl;
					if (propSender != null)
					{
						propSender.AssertSmartRangeInt();
					}
				}
			);

		public ISmartRangeInt SmartRangeInt
		{
			get { return (ISmartRangeInt)GetValue(SmartRangeIntProperty); }
			set { SetValue(SmartRangeIntProperty, value); }
		}

		public static readonly BindableProperty LeftArrowButtonStyleProperty =
			BindableProperty.Create("LeftArrowButtonStyle",
				typeof(Style),
				typeof(SmartRangeIntControl),
				null,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var propSender = bindable as SmartRangeIntControl;
					if (propSender != null)
					{
						propSender.SetLeftArrowButtonStyle(propSender.LeftArrowButtonStyle);
					}
				}
			);

		public Style LeftArrowButtonStyle
		{
			get { return (Style)GetValue(LeftArrowButtonStyleProperty); }
			set { SetValue(LeftArrowButtonStyleProperty, value); }
		} 
		public static readonly BindableProperty RightArrowButtonStyleProperty =
			BindableProperty.Create("RightArrowButtonStyle",
				typeof(Style),
				typeof(SmartRangeIntControl),
				null,
				propertyChanged: (bindable, oldValue, newValue) =>
				{
					var propSender = bindable as SmartRangeIntControl;
					if (propSender != null)
					{
						propSender.SetRightArrowButtonStyle(propSender.RightArrowButtonStyle);
					}
				}
			);

		public Style RightArrowButtonStyle
		{
			get { return (Style)GetValue(RightArrowButtonStyleProperty); }
			set { SetValue(RightArrowButtonStyleProperty, value); }
		}

		public SmartRangeIntControl()
		{
			InitializeComponent();
			if (rangeHolder == null)
			{
				rangeHolder = new SmartRangeIntHolder();
			}

			upButton.Action = rangeHolder.GoForward;
			downButton.Action = rangeHolder.GoBack;
			rangeHolder.Value.Updated += Assert;
			// The arrows follow whether the bound range can step; setting a range raises these too.
			rangeHolder.GoForward.CanPerform.Updated += AssertIsEnabled;
			rangeHolder.GoBack.CanPerform.Updated += AssertIsEnabled;
			// Syncs the text and the buttons once, because the Updated handlers only fire on later
			// changes.
			Assert();
			AssertIsEnabled();
		}
		void AssertIsEnabled()
		{
			// The control's own IsEnabled hides or shows both arrows, while each arrow's IsEnabled
			// tracks whether its step can currently be performed.
			var visibility = IsEnabled;
			upButton.IsVisible = visibility;
			downButton.IsVisible = visibility;
			upButton.IsEnabled = rangeHolder.GoForward.CanPerform.Value;
			downButton.IsEnabled = rangeHolder.GoBack.CanPerform.Value;
		}
		void AssertSmartRangeInt()
		{
			if (rangeHolder == null)
			{
				rangeHolder = new SmartRangeIntHolder();
			}

			rangeHolder.SetFrom(SmartRangeInt);
			Assert();
		}
		void SetLeftArrowButtonStyle(Style style)
		{
			if (downButton != null)
			{
				downButton.Style = style;
			}
		}
		void SetRightArrowButtonStyle(Style style)
		{
			if (upButton != null)
			{
				upButton.Style = style;
			}
		}

		/// <summary>
		/// Writes the holder value and the text together, and does nothing until the RangeValue
		/// entry exists.
		/// </summary>
		void SetValue(int value)
		{
			if (RangeValue == null)
			{
				return;
			}
			rangeHolder.Value.Value = value;
			RangeValue.Text = value.ToString();
		}

		void HandleTextChanged(object sender, TextChangedEventArgs e)
		{
			// Text that does not parse as an int, such as an empty field or a lone minus sign,
			// leaves the value unchanged.
			if (int.TryParse(RangeValue.Text, out int value))
			{
				// Skipping an equal value avoids writing back the number that Assert has just put
				// into the text.
				if (rangeHolder.Value.Value == value)
				{
					return;
				}
				rangeHolder.Value.Value = value;
			}
		}

		void Assert()
		{
			// A null upButton means the XAML elements are not created yet, so RangeValue cannot be
			// written either.
			if (upButton == null)
			{
				return;
			}

			var val = rangeHolder.Value.Value;
			var txt = val.ToString();

			RangeValue.Text = txt;
		}
	}
}
