/*
 * Concrete display rows, one class per value type. Each class has two constructors. The
 * fixed-value one formats once. The handler one registers a listener through AddListen that reads
 * the handler's current value and formats it again whenever the listener runs. Bools show as
 * "True"/"False", doubles with two decimals, and TimeSpans as minutes:seconds.
 */
using System;
using Xamarin.Forms;

namespace Ixsalin.Core
{
    public class InfoDisplayItemString : InfoDisplayItemVM
    {
        public InfoDisplayItemString(string title, string value) : base(title)
        {
            SetValue(value);
        }

        public InfoDisplayItemString(string title, ISmartHandler<string> value) : base(title)
        {
            // The lambda reads value.Value each time it runs, so the shown text follows the
            // handler rather than a captured snapshot.
            AddListen(value, () =>
            {
                SetValue(value.Value);
            });
        }
    }

    public class InfoDisplayItemBool : InfoDisplayItemVM
    {
        public InfoDisplayItemBool(string title, bool value) : base(title)
        {
            // Fixed literals, so the text is "True"/"False" whatever bool.ToString would give.
            SetValue(value ? "True" : "False");
        }

        public InfoDisplayItemBool(string title, ISmartHandler<bool> value) : base(title)
        {
            AddListen(value, () =>
            {
                SetValue(value.Value ? "True" : "False");
            });
        }
    }

    public class InfoDisplayItemUShort : InfoDisplayItemVM
    {
        public InfoDisplayItemUShort(string title, ushort value) : base(title)
        {
            SetValue(string.Format("{0}", value));
        }

        public InfoDisplayItemUShort(string title, ISmartHandler<ushort> value) : base(title)
        {
            AddListen(value, () =>
            {
                SetValue(string.Format("{0}", value.Value));
            });
        }
    }

    public class InfoDisplayItemInt : InfoDisplayItemVM
    {
        public InfoDisplayItemInt(string title, int value) : base(title)
        {
            SetValue(string.Format("{0}", value));
        }

        public InfoDisplayItemInt(string title, ISmartHandler<int> value) : base(title)
        {
            AddListen(value, () =>
            {
                SetValue(string.Format("{0}", value.Value));
            });
        }
    }

    public class InfoDisplayItemDouble : InfoDisplayItemVM
    {
        public InfoDisplayItemDouble(string title, double value) : base(title)
        {
            // Two decimals in the current culture, e.g. 3.14159 becomes "3.14".
            SetValue(string.Format("{0:f2}", value));
        }

        public InfoDisplayItemDouble(string title, ISmartHandler<double> value) : base(title)
        {
            AddListen(value, () =>
            {
                SetValue(string.Format("{0:f2}", value.Value));
            });
        }
    }

    public class InfoDisplayItemTimeSpan : InfoDisplayItemVM
    {
        public InfoDisplayItemTimeSpan(string title, TimeSpan value) : base(title)
        {
            // Only the Minutes and Seconds components are shown, so hours and days drop out. For
            // example, 1 h 5 min 7 s shows as "05:07".
            SetValue(string.Format("{0:00}:{1:00}", value.Minutes, value.Seconds));
        }

        public InfoDisplayItemTimeSpan(string title, ISmartHandler<TimeSpan> value) : base(title)
        {
            AddListen(value, () =>
            {
                SetValue(string.Format("{0:00}:{1:00}", value.Value.Minutes, value.Value.Seconds));
            });
        }
    }

    public class InfoDisplayItemSmartHandler : InfoDisplayItemVM
    {
        public InfoDisplayItemSmartHandler(string title, ISmartHandler handler) : base(title)
        {
            AddListen(handler, () =>
            {
                // The text is whatever the handler's ToString returns at the time the listener
                // runs.
                SetValue(handler.ToString());
            });
        }
    }
}
