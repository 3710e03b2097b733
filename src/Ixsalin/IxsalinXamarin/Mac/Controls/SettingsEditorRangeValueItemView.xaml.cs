/*
 * Code-behind for a Xamarin.Forms content view that exposes a display type setting by passing it
 * straight through to RangeControl.
 */
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    public partial class SettingsEditorRangeValueItemView : ContentView
    {
        public SettingsEditorRangeValueItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pass-through with no backing field, so the value lives only on RangeControl.
        /// </summary>
        public Ixsalin.Core.Control.RangeControlValueDisplayType DisplayType
        {
            get => RangeControl.DisplayType;
            set => RangeControl.DisplayType = value;
        }
    }
}
