/*
 * Presents a filter wheel as a position choice list and a state label. Whenever the wheel's
 * position count changes, the list is rebuilt with one entry per slot and the wheel's current
 * position is selected. Choosing an entry sends its zero-based index to the wheel as the target. A
 * change of HasFilterWheel is raised whenever the connection status changes.
 */
using Ixsalin.Core;
using Ixsalin.Core.VM;
using Ixsalin.Core.Control;

namespace Ixsalin.Image
{
    public class FilterWheelVM : VMBaseCore
    {
        IFilterWheel filterWheel;

        class FilterWheelInfo
        {
            public FilterWheelInfo(int i)
            {
                I = i;
            }

            public int I { get; private set; }

            /// <summary>
            /// Shows one-based numbers: index 0 reads "Filter 1".
            /// </summary>
            public override string ToString()
            {
                return string.Format("Filter {0}", I + 1);
            }
        }

        Choices<FilterWheelInfo> choices;
        SimpleArray<FilterWheelInfo> filters;

        public FilterWheelVM(IFilterWheel filterWheel) : base(null)
        {
            this.filterWheel = filterWheel;

            filters = new SimpleArray<FilterWheelInfo>();
            choices = new Choices<FilterWheelInfo>();
            
            Settings = new SettingsEditor(null, false);

            Settings.AddChoiceItem("Position", "Position", null, choices, true, true);
            Settings.AddLabelItem<FilterWheelState>("State", "State", filterWheel.State);

            AddListen(filterWheel.NmrPosition, () =>
            {
                OnAssertFW();
            }, false);

            AddListen(choices.Selected, () =>
            {
                OnSelectedChange();
            }, false);

            AddFireChange(filterWheel.Connection.Status, () => HasFilterWheel);
        }

        void OnSelectedChange()
        {
            // A null selection, as set when the wheel reports zero positions, sends no target.
            if (choices.Selected.Value != null)
            {
                filterWheel.Target.Value = choices.Selected.Value.Item.I;
            }
        }

        void OnAssertFW()
        {
            // Cleared and refilled each time, so the list never keeps entries beyond the new
            // count.
            filters.ClearAndFire(false);

            int count = filterWheel.NmrPosition.Value;

            for (int i = 0; i < count; i++)
            {
                filters.Add(new FilterWheelInfo(i), false);
            }
            choices.SetFrom(filters);

            if (count == 0)
            {
                choices.Selected.Value = null;
                return;
            }

            int pos = filterWheel.Position.Value;

            // An out-of-range position falls back to the first slot: with 5 slots and position 7,
            // "Filter 1" is selected.
            if (pos >= count)
            {
                pos = 0;
            }

            choices.SetSelectedItem(filters[pos]);
        }

        public SettingsEditor Settings { get; private set; }

        public bool HasFilterWheel
        {
            get
            {
                return filterWheel.Connection.IsConnected();
            }
        }
    }
}
