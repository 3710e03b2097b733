using Xamarin.Forms;
using Ixsalin.Core;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
	public partial class IxsalinToggleImage : ImageButton
	{
		public static BindableProperty ToggleProperty = BindableProperty.Create(nameof(Toggle), typeof(ISmartToggle), typeof(IxsalinToggleImage), null, BindingMode.TwoWay, propertyChanged: OnToggleChanged);
		public static BindableProperty ToggledProperty = BindableProperty.Create(nameof(Toggled), typeof(bool), typeof(IxsalinToggleImage), null, BindingMode.TwoWay, propertyChanged: OnToggledChanged);
		public static BindableProperty OnImageProperty = BindableProperty.Create(nameof(OnImage), typeof(string), typeof(IxsalinToggleImage), null, propertyChanged: OnImageChanged);
		public static BindableProperty OffImageProperty = BindableProperty.Create(nameof(OffImage), typeof(string), typeof(IxsalinToggleImage), null, propertyChanged: OnImageChanged);
		public static BindableProperty DisabledImageProperty = BindableProperty.Create(nameof(DisabledImage), typeof(string), typeof(IxsalinToggleImage), null, propertyChanged: OnImageChanged);

		private ISmartToggle toggle;

		private static void OnToggleChanged(BindableObject obj, object oldValue, object newValue)
		{
			IxsalinToggleImage button;
			if ((button = obj as IxsalinToggleImage) != null)
			{
				button.SetAction(button.Toggle);
			}
		}

		public ISmartToggle Toggle
		{
			get
			{
				return (ISmartToggle)GetValue(ToggleProperty);
			}
			set
			{
				SetValue(ToggleProperty, value);
			}
		}

		private static void OnToggledChanged(BindableObject obj, object oldValue, object newValue)
		{
			IxsalinToggleImage button;
			if ((button = obj as IxsalinToggleImage) != null)
			{
				button.Toggled = (bool)newValue;
				button.AssertImage();
			}
		}

		private static void OnImageChanged(BindableObject obj, object oldValue, object newValue)
		{
			IxsalinToggleImage button;
			if ((button = obj as IxsalinToggleImage) != null)
			{
				button.AssertImage();
			}
		}

		public string OnImage
		{
			get
			{
				return (string)GetValue(OnImageProperty);
			}
			set
			{
				SetValue(OnImageProperty, value);
			}
		}

		public string OffImage
		{
			get
			{
				return (string)GetValue(OffImageProperty);
			}
			set
			{
				SetValue(OffImageProperty, value);
			}
		}

		public string DisabledImage
		{
			get
			{
				return (string)GetValue(DisabledImageProperty);
			}
			set
			{
				SetValue(DisabledImageProperty, value);
			}
		}

		/// <summary>
		/// Shows DisabledImage while disabled, otherwise OnImage or OffImage as the bound toggle is
		/// on or off (as Toggled says while no toggle is bound).
		/// </summary>
		private void AssertImage()
		{
			bool isOn = toggle == null ? Toggled : toggle.IsOn.Value;
			Source = !IsEnabled ? DisabledImage : (isOn ? OnImage : OffImage);
		}

		public bool Toggled
		{
			get
			{
				return (bool)GetValue(ToggledProperty);
			}
			set
			{
				SetValue(ToggledProperty, value);
			}
		}

		public IxsalinToggleImage()
		{
			InitializeComponent();
			// Starts disabled and untoggled until a toggle with CanPerform true is bound.
			IsEnabled = false;
			Toggled = false;
		}

		private void SetAction(ISmartToggle toSet)
		{
			if (toggle != null)
			{
				// Detach from the previous toggle so its CanPerform stops driving IsEnabled.
				toggle.Toggle.CanPerform.Updated -= OnCanPerformChanged;
				toggle.IsOn.Updated -= AssertImage;
			}
			toggle = toSet;
			if (toggle == null)
			{
				Command = null;
			}
			else
			{
				// Toggled is flipped locally after Perform, not read from the toggle. It therefore
				// only tracks clicks made through this button.
				Command = new SimpleCommand(() => 
				{
					toggle.Toggle.Perform();
					Toggled = !Toggled;
				});
				toggle.Toggle.CanPerform.Updated += OnCanPerformChanged;
				toggle.IsOn.Updated += AssertImage;
			}
			// Sets the enabled state straight away from the newly bound toggle.
			OnCanPerformChanged();
		}

		private void OnCanPerformChanged()
		{
			if (toggle == null)
			{
				return;
			}
			IsEnabled = toggle.Toggle.CanPerform.Value;
			AssertImage();
		}
	}
}
