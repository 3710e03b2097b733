/*
 * A content view that lays a label over an image button and runs the bound action's Perform when
 * either one is tapped, provided an action is set. The image shown is EnabledImage or
 * DisabledImage, picked from the action's CanPerform value. A handler on CanPerform.Updated keeps
 * that choice current. The static property-changed callbacks send changes of Action, Text and the
 * two image properties to SetAction, AssertText and AssertStyle.
 */
using System;
using Ixsalin.Core;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
    {
	public class IxsalinButtonImage : ContentView
		{
		public static BindableProperty ActionProperty = 
			BindableProperty.Create("Action", typeof(ISmartAction), typeof(IxsalinButtonImage),
							        propertyChanged: OnActionChanged);

		public ISmartAction Action
		{
			get { return (ISmartAction)GetValue(ActionProperty); }
			set { SetValue(ActionProperty, value); }
		}
		/// <summary>
		/// This copy of the bound Action lets SetAction unsubscribe from the previous action's
		/// CanPerform before it swaps in the new one. The tap handler reads this field, not the
		/// property.
		/// </summary>
		private ISmartAction action;

		public static BindableProperty TextProperty =
			BindableProperty.Create("Text", typeof(string), typeof(IxsalinButtonImage),
									propertyChanged: OnTextChanged);

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		public static BindableProperty EnabledImageProperty =
		BindableProperty.Create("EnabledImage", typeof(string), typeof(IxsalinButtonImage),
								propertyChanged: OnEnabledImageChanged);

		public string EnabledImage
		{
			get { return (string)GetValue(EnabledImageProperty); }
			set { SetValue(EnabledImageProperty, value); }
		}

		public static BindableProperty DisabledImageProperty =
	BindableProperty.Create("DisabledImage", typeof(string), typeof(IxsalinButtonImage),
							propertyChanged: OnDisabledImageChanged);

		public string DisabledImage
		{
			get { return (string)GetValue(DisabledImageProperty); }
			set { SetValue(DisabledImageProperty, value); }
		}

		/// <summary>
		/// Runs after the Action bindable property changes and passes the new value on, so the
		/// CanPerform subscription moves to the new action.
		/// </summary>
		private static void OnActionChanged(BindableObject obj, object oldValue, object newValue)
		{
			IxsalinButtonImage me = (IxsalinButtonImage)obj;
			if (me != null)
			{
				me.SetAction((ISmartAction)newValue);
			}
		}

		private static void OnTextChanged(BindableObject obj, object oldValue, object newValue)
		{
			IxsalinButtonImage me = (IxsalinButtonImage)obj;
			if (me != null)
			{
				me.AssertText();
			}
		}

		private static void OnEnabledImageChanged(BindableObject obj, object oldValue, object newValue)
		{
			IxsalinButtonImage me = (IxsalinButtonImage)obj;
			if (me != null)
			{
				me.AssertStyle();
			}
		}

		private static void OnDisabledImageChanged(BindableObject obj, object oldValue, object newValue)
		{
			IxsalinButtonImage me = (IxsalinButtonImage)obj;
			if (me != null)
			{
				me.AssertStyle();
			}
		}

		private Grid grid;
		private ImageButton imageButton;
		private Label text;

		public IxsalinButtonImage()
		{
			this.grid = new Grid();
			this.imageButton = new ImageButton();
			this.imageButton.HorizontalOptions = LayoutOptions.FillAndExpand;
			this.imageButton.VerticalOptions = LayoutOptions.Center;
			this.imageButton.Aspect = Aspect.Fill;
			this.text = new Label();
			this.text.HorizontalOptions = LayoutOptions.Center;
			this.text.VerticalOptions = LayoutOptions.Center;
			// Neither child gets a row or column, so both sit in the same cell and the label,
			// added second, is drawn over the image.
			this.grid.Children.Add(this.imageButton);
			this.grid.Children.Add(this.text);

			this.Content = this.grid;
			// The one recognizer is added to both the image and the label, so a tap on the text
			// also runs the action.
			var tap = new TapGestureRecognizer();
			tap.Tapped += (sender, e) =>
				{
				if (this.action != null)
					{
					this.action.Perform();
					}
				};
			this.imageButton.GestureRecognizers.Add(tap);
			this.text.GestureRecognizers.Add(tap);
			// This is the first sync. No action exists yet, so AssertStyle shows DisabledImage.
			this.AssertStyle();
			this.AssertText();
		}

		private void SetAction(ISmartAction toSet)
			{
			// The handler is detached from the old action before the field is replaced; otherwise
			// that action's CanPerform updates would keep changing this control's image.
			if (this.action != null)
				{
				this.action.CanPerform.Updated -= AssertStyle;
				}
			this.action = toSet;
			if (this.action != null)
				{
				this.action.CanPerform.Updated += AssertStyle;
				}
			this.AssertStyle();
			this.AssertText();
			}

		/// <summary>
		/// Picks the image source. With no action it uses DisabledImage. Otherwise CanPerform.Value
		/// true gives EnabledImage and false gives DisabledImage. It returns early if imageButton
		/// has not been created.
		/// </summary>
		private void AssertStyle()
			{
			if (this.imageButton == null)
				{
				return;
				}
			if (this.action == null)
				{
				this.imageButton.Source = this.DisabledImage;
				}
			else
				{
				this.imageButton.Source = this.action.CanPerform.Value ? EnabledImage : DisabledImage;
				}
			}

		private void AssertText()
			{
			if (this.text == null)
				{
				return;
				}
			this.text.Text = this.Text;
			}
		}
	}
