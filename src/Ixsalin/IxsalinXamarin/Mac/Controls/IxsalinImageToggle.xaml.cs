using Xamarin.Forms;
using Ixsalin.Core;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
	public partial class IxsalinImageToggle : ImageButton
	{
		public static BindableProperty ToggleProperty = BindableProperty.Create(nameof(Toggle), typeof(ISmartToggle), typeof(IxsalinImageToggle), null, BindingMode.TwoWay, propertyChanged: OnToggleChanged);
		public static BindableProperty ToggledProperty = BindableProperty.Create(nameof(Toggled), typeof(bool), typeof(IxsalinImageToggle), null, BindingMode.TwoWay, propertyChanged: OnToggledChanged);

		private ISmartToggle toggle;

		private static void OnToggleChanged(BindableObject obj, object oldValue, object newValue)
		{
			IxsalinImageToggle button;
			if ((button = obj as IxsalinImageToggle) != null)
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
			IxsalinImageToggle button;
			if ((button = obj as IxsalinImageToggle) != null)
			{
				button.Toggled = (bool)newValue;
			}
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

		public IxsalinImageToggle()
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
		}
	}
}
