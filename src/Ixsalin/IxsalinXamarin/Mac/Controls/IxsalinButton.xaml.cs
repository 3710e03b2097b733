/*
 * A button driven by a bindable ISmartAction. Whenever Action changes, the button wraps it in a
 * command and keeps IsEnabled in step with the action's CanPerform value. The button stays
 * disabled until an action is set.
 */
using System;
using Xamarin.Forms;
using Ixsalin.Core;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
	public partial class IxsalinButton : Button
	{
		public static BindableProperty ActionProperty = BindableProperty.Create(nameof(Action), typeof(ISmartAction), typeof(IxsalinButton), null, BindingMode.TwoWay, propertyChanged: OnActionChanged);

		private ISmartAction action;

		private static void OnActionChanged(BindableObject obj, object oldValue, object newValue)
		{
			var button = obj as IxsalinButton;
			if (button != null)
			{
				button.SetAction(button.Action);
			}
		}

		public ISmartAction Action
		{
			get
			{
				return (ISmartAction)GetValue(ActionProperty);
			}
			set
			{
				SetValue(ActionProperty, value);
			}
		}

		public IxsalinButton()
		{
			InitializeComponent();
			IsEnabled = false;
		}

		private void SetAction(ISmartAction toSet)
		{
			if (action != null)
			{
				// Unsubscribe from the previous action first so that it no longer toggles this
				// button.
				action.CanPerform.Updated -= OnCanPerformChanged;
			}
			action = toSet;
			if (action == null)
			{
				Command = null;
			}
			else
			{
				Command = new SimpleCommand(action);
				action.CanPerform.Updated += OnCanPerformChanged;
			}
			// Sync IsEnabled right away; with a null action the button keeps its last enabled
			// state.
			OnCanPerformChanged();
		}

		private void OnCanPerformChanged()
		{
			if (action == null)
			{
				return;
			}
			IsEnabled = action.CanPerform.Value;
		}
	}
}
