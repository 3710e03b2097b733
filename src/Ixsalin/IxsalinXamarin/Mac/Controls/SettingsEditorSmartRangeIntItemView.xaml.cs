/*
 * Code-behind for a Xamarin.Forms content view that exposes its rangeControl field through a
 * read-only RangeControl property.
 */
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    public partial class SettingsEditorSmartRangeIntItemView : ContentView
    {
        public SettingsEditorSmartRangeIntItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With no setter, callers reach the control itself but cannot swap in another instance.
        /// </summary>
        public SmartRangeIntControl RangeControl
        {
            get
            {
                return this.rangeControl;
            }
        }
    }
}
