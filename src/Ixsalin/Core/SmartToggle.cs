/*
 * Builds on/off toggles. Each toggle exposes its state, the on and off actions, a Toggle action
 * and a Text label. SmartToggle and ThreadSafeSmartToggle flip state when Toggle runs, then
 * repoint Toggle to the opposite action and switch Text to that action's label. A holder forwards
 * all five members to another toggle that can be swapped. Extension methods run On or Off
 * directly.
 */
using System;
using System.Linq;

namespace Ixsalin.Core
{
    #region simpletoggle
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "renaming")]
    public static class ISmartToggleExtender
    {
        #region public methods
        /// <summary>
        /// On SmartToggle, On returns the raw on action, not the Toggle holder, so this call does
        /// not flip IsOn or change Text.
        /// </summary>
        public static void DoOn(this ISmartToggle toggle)
        {
            toggle.On.Perform();
        }

        public static void DoOff(this ISmartToggle toggle)
        {
            toggle.Off.Perform();
        }
        #endregion
    }

    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "renaming")]
    public class SmartToggle: BaseSimpleUpdatable, ISmartToggle
    {
        //from definition
        ISmartAction onAction;
        string onText;
        ISmartAction offAction;
        string offText;

        SmartHandler<bool> isOn;
        SmartActionHolder toggle;
        SmartHandler<string> text;

        //model
        ISmartHandler<bool> showOn;

        /// <summary>
        /// Both actions are SmartAction.Empty and both labels are the same text, so toggling flips
        /// IsOn but the label never changes.
        /// </summary>
        public SmartToggle(string alwaysOffText): this(SmartAction.Empty, alwaysOffText, SmartAction.Empty, alwaysOffText)
        {
        }

        #region constructors
        public SmartToggle(Action onAction, string onText, Action offAction, string offText) : this(new SmartAction(onAction), onText, new SmartAction(offAction), offText)
        {
        }

        public SmartToggle(Action onAction, string onText, Action offAction, string offText, ISmartHandler<bool> showOn) : this(new SmartAction(onAction), onText, new SmartAction(offAction), offText,showOn)
        {
        }

        /// <summary>
        /// The toggle starts off, with Toggle pointing at onAction and Text showing onText. Text
        /// always shows the label of the action that Toggle will run next.
        /// </summary>
        public SmartToggle(ISmartAction onAction, string onText, ISmartAction offAction, string offText)
        {
            this.onAction = onAction;
            this.onText = onText;
            this.offAction = offAction;
            this.offText = offText;

            isOn = new SmartHandler<bool>(false);
            toggle = new SmartActionHolder(onAction);
            text = new SmartHandler<string>(onText);

            // OnAction is attached to the Toggle holder through the base class so the state and
            // label can be swapped around each toggle.
            AddAction(toggle, OnAction);
        }

        /// <summary>
        /// This overload takes its starting action and label from showOn, not from IsOn, which is
        /// still false.
        /// </summary>
        public SmartToggle(ISmartAction onAction, string onText, ISmartAction offAction, string offText, ISmartHandler<bool> showOn)
        {
            this.onAction = onAction;
            this.onText = onText;
            this.offAction = offAction;
            this.offText = offText;

            isOn = new SmartHandler<bool>(false);
            toggle = new SmartActionHolder(onAction);
            text = new SmartHandler<string>(onText);

            this.showOn = showOn;
            // showOn sets the first state and takes effect again whenever it changes.
            AddListen(showOn, OnShowOnChanged);
            OnShowOnChanged();
        }

        /// <summary>
        /// Only the label for the current state is shown right away: with IsOn true the off label
        /// appears, otherwise the on label.
        /// </summary>
        public void SetText(string onText, string offText)
        {
            this.onText = onText;
            this.offText = offText;

            if (isOn.Value)
            {
                text.Value = offText;
            }
            else
            {
                text.Value = onText;
            }
        }
        #endregion

        #region Action    
        /// <summary>
        /// Flips IsOn and then repoints by the new state. With labels Start and Stop, the first
        /// toggle makes IsOn true, Text Stop and Toggle the off action; a second toggle restores
        /// Start.
        /// </summary>
        void OnAction()
        {
            isOn.Value = !isOn.Value;

            if (isOn.Value)
            {
                toggle.SetAction(offAction);
                text.Value = offText;
            }
            else
            {
                toggle.SetAction(onAction);
                text.Value = onText;
            }

            FireUpdated();
        }

        /// <summary>
        /// showOn true selects the on action and label, false selects the off pair; IsOn itself is
        /// left untouched.
        /// </summary>
        void OnShowOnChanged()
        {
            if (showOn.Value)
            {
                toggle.SetAction(onAction);
                text.Value = onText;
            }
            else
            {
                toggle.SetAction(offAction);
                text.Value = offText;
            }

            FireUpdated();
        }

        /// <summary>
        /// Sets the state directly without flipping, using the same mapping as OnAction. Listeners
        /// are notified even if the state did not change.
        /// </summary>
        public void SetIsOn(bool isOn)
        {
            this.isOn.Value = isOn;

            if (isOn)
            {
                toggle.SetAction(offAction);
                text.Value = offText;
            }
            else
            {
                toggle.SetAction(onAction);
                text.Value = onText;
            }

            FireUpdated();
        }
        #endregion

        #region ISimpleToggle implementation
        public ISmartHandler<bool> IsOn
        {
            get { return isOn; }
        }

        /// <summary>
        /// Returns the raw action given at construction, which stays fixed while Toggle is swapped.
        /// </summary>
        public ISmartAction On
        {
            get { return onAction; }
        }

        public ISmartAction Off
        {
            get { return offAction; }
        }

        public ISmartAction Toggle
        {
            get { return toggle; }
        }

        public ISmartHandler<string> Text
        {
            get { return text; }
        }
        #endregion
    }

    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "renaming")]
    public class SmartToggleHolder: BaseSimpleUpdatable, ISmartToggle
    {
        SmartHandlerHolder<bool> isOn;
        SmartActionHolder on;
        SmartActionHolder off;
        SmartActionHolder toggle;
        SmartHandlerHolder<string> text;

        /// <summary>
        /// A null defaultText becomes an empty string, so Text has a non-null fallback while
        /// nothing is held.
        /// </summary>
        public SmartToggleHolder(string defaultText=null)
        {
            isOn = new SmartHandlerHolder<bool>();
            text = new SmartHandlerHolder<string>(defaultText??string.Empty);
            toggle = new SmartActionHolder();
            on = new SmartActionHolder();
            off = new SmartActionHolder();
        }

        public SmartToggleHolder(ISmartToggle toggle) : this()
        {
            Set(toggle);
        }

        public void Clear()
        {
            Set(null);
        }

        /// <summary>
        /// Null clears all five wrappers; otherwise each is repointed at the matching member of
        /// toggle. Listeners are notified in both cases.
        /// </summary>
        public void Set(ISmartToggle toggle)
        {
            if (toggle == null)
            {
                isOn.Clear();
                on.Clear();
                off.Clear();
                this.toggle.Clear();
                text.Clear();

            }
            else
            {
                isOn.SetHandler(toggle.IsOn);
                on.SetAction(toggle.On);
                off.SetAction(toggle.Off);
                this.toggle.SetAction(toggle.Toggle);
                text.SetHandler(toggle.Text);
            }

            FireUpdated();
        }

        #region ISmartToggle implementation
        public ISmartHandler<bool> IsOn
        {
            get { return isOn; }
        }

        public ISmartAction On
        {
            get { return on; }
        }

        public ISmartAction Off
        {
            get { return off; }
        }

        public ISmartAction Toggle
        {
            get { return toggle; }
        }

        public ISmartHandler<string> Text
        {
            get { return text; }
        }
        #endregion
    }

    /// <summary>
    /// Mirrors SmartToggle's flip logic, but stores its state, Toggle and Text in thread-safe
    /// handlers that each take the timing helper.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, Feature = "renaming")]
    public class ThreadSafeSmartToggle: BaseTimeListener, ISmartToggle
    {
        //from definition
        ISmartAction onAction;
        string onText;
        ISmartAction offAction;
        string offText;

        ThreadSafeSmartHandler<bool> isOn;
        ThreadSafeSmartActionHolder toggle;
        ThreadSafeSmartHandler<string> text;

        #region constructors
        public ThreadSafeSmartToggle(ITimingHelper timing, Action onAction, string onText, Action offAction, string offText) : this(timing, new SmartAction(onAction), onText, new SmartAction(offAction), offText)
        {
        }
        public ThreadSafeSmartToggle(ITimingHelper timing, ISmartAction onAction, string onText, ISmartAction offAction, string offText):base()
        {
            this.onAction = onAction;
            this.onText = onText;
            this.offAction = offAction;
            this.offText = offText;

            isOn = new ThreadSafeSmartHandler<bool>(timing, false);
            // Like SmartToggle, this starts off with Toggle on onAction and Text showing onText.
            toggle = new ThreadSafeSmartActionHolder(timing, onAction);
            text = new ThreadSafeSmartHandler<string>(timing,onText);

            AddAction(toggle, OnAction);
        }
        #endregion

        #region Action    
        void OnAction()
        {
            isOn.Value = !isOn.Value;

            if (isOn.Value)
            {
                toggle.SetAction(offAction);
                text.Value = offText;
            }
            else
            {
                toggle.SetAction(onAction);
                text.Value = onText;
            }

            FireUpdated();
        }

        /// <summary>
        /// Sets the state without flipping and picks the action and label for the next toggle, as
        /// OnAction does.
        /// </summary>
        public void SetIsOn(bool isOn)
        {
            this.isOn.Value = isOn;

            if (isOn)
            {
                toggle.SetAction(offAction);
                text.Value = offText;
            }
            else
            {
                toggle.SetAction(onAction);
                text.Value = onText;
            }

            FireUpdated();
        }
        #endregion

        #region ISimpleToggle implementation
        public ISmartHandler<bool> IsOn
        {
            get { return isOn; }
        }

        public ISmartAction On
        {
            get { return onAction; }
        }

        public ISmartAction Off
        {
            get { return offAction; }
        }

        public ISmartAction Toggle
        {
            get { return toggle; }
        }

        public ISmartHandler<string> Text
        {
            get { return text; }
        }
        #endregion
    }
    #endregion
}
