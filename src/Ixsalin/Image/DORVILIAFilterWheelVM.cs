using Ixsalin.Core;
using System.Linq.Expressions;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    /// <summary>
    /// View model for DORVILIA filter wheel.
    /// </summary>
    public class DORVILIAFilterWheelVM : VMBaseCore
    {
        /// <summary>
        /// The filter wheel.
        /// </summary>
        private IFilterWheel filterWheel;

        /// <summary>
        /// The choices.
        /// </summary>
        private Choices<FilterWheelInfo> choices;

        /// <summary>
        /// The filters.
        /// </summary>
        private SimpleArray<FilterWheelInfo> filters;

        /// <summary>
        /// Initializes a new instance of the <see cref="DORVILIAFilterWheelVM"/> class.
        /// </summary>
        /// <param name="filterWheel">The filter wheel.</param>
        public DORVILIAFilterWheelVM(IFilterWheel filterWheel)
            : base(null)
        {
            this.filterWheel = filterWheel;
            this.filters = new SimpleArray<FilterWheelInfo>();
            this.choices = new Choices<FilterWheelInfo>();
            this.Settings = new SettingsEditor(null, false);
            this.Settings.AddChoiceItem<FilterWheelInfo>("Position", "Position", null, this.choices, true, true);
            this.Settings.AddLabelItem<FilterWheelState>("State", "State", this.filterWheel.State);
            // The list of choices is rebuilt whenever the position count changes.
            this.AddListen(this.filterWheel.NmrPosition, this.OnAssertFW, true);
            this.AddListen(this.choices.Selected, this.OnSelectedChange, true);
            this.AddFireChange(this.filterWheel.Connection.Status, () => this.HasFilterWheel);
        }

        /// <summary>
        /// Gets the settings.
        /// </summary>
        public SettingsEditor Settings { get; private set; }

        /// <summary>
        /// Gets a value indicating whether has filter wheel.
        /// </summary>
        public bool HasFilterWheel
        {
            get
            {
                return this.filterWheel.Connection.IsConnected();
            }
        }

        /// <summary>
        /// Called when selected change.
        /// </summary>
        private void OnSelectedChange()
        {
            if (this.choices.Selected.Value != null)
            {
                // Target is the zero-based index, while the choice shows it plus one.
                this.filterWheel.Target.Value = choices.Selected.Value.Item.I;
            }
        }

        /// <summary>
        /// Called when assert fw.
        /// </summary>
        private void OnAssertFW()
        {
            // All choices are rebuilt from the count; a count of 0 leaves nothing selected.
            this.filters.ClearAndFire(false);
            var count = this.filterWheel.NmrPosition.Value;
            for (int i = 0; i < count; i++)
            {
                this.filters.Add(new FilterWheelInfo(i), false);
            }

            this.choices.SetFrom(this.filters);
            if (count == 0)
            {
                this.choices.Selected.Value = null;
            }
            else
            {
                var position = filterWheel.Position.Value;
                // A position outside the range, such as -1 while the wheel is moving, falls back
                // to the first slot.
                if (position < 0 || position >= count)
                {
                    position = 0;
                }

                this.choices.SetSelectedItem(this.filters[position]);
            }
        }

        /// <summary>
        /// FilterWheelInfo class.
        /// </summary>
        private class FilterWheelInfo
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="FilterWheelInfo"/> class.
            /// </summary>
            /// <param name="i">index</param>
            public FilterWheelInfo(int i)
            {
                this.I = i;
            }

            /// <summary>
            /// Gets the i.
            /// </summary>
            public int I { get; private set; }

            /// <summary>
            /// To string.
            /// </summary>
            /// <returns>string.</returns>
            public override string ToString()
            {
                // Shown numbering starts at 1, so index 0 appears as 1.
                return string.Format("{0}", this.I + 1);
            }
        }
    }
}
