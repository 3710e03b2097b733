/*
 * Wraps an ISmartAction as this image button's command and keeps IsEnabled in step with the
 * action's CanPerform value. Assigning Action runs OnActionChanged, which calls SetAction.
 * SetAction unhooks the old action, installs a SimpleCommand over the new one, subscribes to its
 * updates and syncs the enabled state right away.
 */
using Ixsalin.Core;
using System;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    public partial class IxsalinImageButton : ImageButton
    {

        /// <summary>
        /// The action currently subscribed to, kept so SetAction can unhook it before a replacement
        /// is installed.
        /// </summary>
        ISmartAction action;

        public static BindableProperty ActionProperty = BindableProperty.Create(nameof(Action), typeof(ISmartAction), typeof(IxsalinImageButton), default(ISmartAction), BindingMode.OneWayToSource, null, OnActionChanged, null, null, null);
        public ISmartAction Action { get => (ISmartAction)GetValue(ActionProperty); set => SetValue(ActionProperty, value); }
        private static void OnActionChanged(BindableObject obj, object oldValue, object newValue)
        {
            if (obj is IxsalinImageButton ixsalinImageButton)
            {
                ixsalinImageButton.SetAction(ixsalinImageButton.Action);
            }
        }
        private void SetAction(ISmartAction toSet)
        {
            // Detach first so a replaced action's later updates no longer change this button.
            if (action != null) action.CanPerform.Updated -= OnCanPerformChanged;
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
            // Syncs now instead of waiting for the next Updated event; with a null action the
            // handler returns early and IsEnabled keeps its last value.
            OnCanPerformChanged();
        }

        private void OnCanPerformChanged()
        {
            if (action == null) return;
            IsEnabled = action.CanPerform.Value;
        }

        public IxsalinImageButton()
        {
            InitializeComponent();
            // Disabled until an action arrives whose CanPerform is true.
            IsEnabled = false;
        }
    }
}
