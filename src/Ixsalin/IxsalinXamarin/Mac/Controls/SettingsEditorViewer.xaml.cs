/*
 * Builds a two-column grid of settings rows from an ISettingsEditor, with a title view and a
 * type-specific editor view for each item. Setting the Settings bindable property swaps the
 * subscription to the editor's Updated event and rebuilds the grid. Each later Updated event also
 * rebuilds it, so the grid always starts from scratch rather than being patched. The two style
 * properties are read only while editor views are being created.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Ixsalin.Core;
using Ixsalin.Core.Control;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsEditorViewer : ContentView
    {
        /// <summary>
        /// Editor that currently holds this view's Updated handler. It is kept apart from the
        /// bindable property so the previous editor can still be unsubscribed when Settings
        /// changes.
        /// </summary>
        ISettingsEditor settingsEditor;

        /// <summary>
        /// Changing this property triggers OnSettingsChanged, which resubscribes and rebuilds the
        /// rows.
        /// </summary>
        public static readonly BindableProperty SettingsProperty =
            BindableProperty.Create(nameof(Settings), typeof(ISettingsEditor), typeof(SettingsEditorViewer), null, BindingMode.OneWay, propertyChanged: OnSettingsChanged);

        /// <summary>
        /// Applied to the range control of each SmartRangeInt editor when that editor is created;
        /// changing it later affects only rows built on the next rebuild.
        /// </summary>
        public static readonly BindableProperty SmartRangeIntStyleProperty =
            BindableProperty.Create(nameof(SmartRangeIntStyle), typeof(Style), typeof(SettingsEditorViewer), null, BindingMode.OneWay);

        public static readonly BindableProperty SmartRangeTimeSpanStyleProperty =
            BindableProperty.Create(nameof(SmartRangeTimeSpanStyle), typeof(Style), typeof(SettingsEditorViewer), null, BindingMode.OneWay);

        public ISettingsEditor Settings
        {
            get { return (ISettingsEditor)GetValue(SettingsProperty); }
            set { SetValue(SettingsProperty, value); }
        }

        public Style SmartRangeIntStyle
        {
            get { return (Style)GetValue(SmartRangeIntStyleProperty); }
            set { SetValue(SmartRangeIntStyleProperty, value); }
        }

        public Style SmartRangeTimeSpanStyle
        {
            get { return (Style)GetValue(SmartRangeTimeSpanStyleProperty); }
            set { SetValue(SmartRangeTimeSpanStyleProperty, value); }
        }

        /// <summary>
        /// Static callback for SettingsProperty. It reads the new value back through the Settings
        /// property rather than using newValue.
        /// </summary>
        private static void OnSettingsChanged(BindableObject sender, object oldValue, object newValue)
        {
            var view = sender as SettingsEditorViewer;
            if (view != null)
                view.SetSettingsEditor(view.Settings);
        }

        public SettingsEditorViewer()
        {
            InitializeComponent();
        }

        void SetSettingsEditor(ISettingsEditor value)
        {
            // Detach from the old editor first, so its updates no longer rebuild this view.
            if (settingsEditor != null)
            {
                settingsEditor.Updated -= OnSettingsEditorUpdated;
            }

            settingsEditor = value;

            if (settingsEditor != null)
            {
                settingsEditor.Updated += OnSettingsEditorUpdated;
            }
            // Rebuild immediately, including when the new value is null, which leaves the grid
            // empty.
            AssertItems();
        }

        void OnSettingsEditorUpdated(object sender, EventArgs e)
        {
            AssertItems();
        }

        /// <summary>
        /// Discards every row and recreates one row per editor item. Example: with three items,
        /// rows 0, 1 and 2 are each Auto height, and rows 1 and 2 get a 5-unit top margin.
        /// </summary>
        void AssertItems()
        {
            // Returns without building anything if the named grid from the XAML is not available.
            if (MainGrid == null)
                return;

            // Row definitions are cleared along with the children; otherwise they would pile up
            // across rebuilds.
            MainGrid.Children.Clear();
            MainGrid.RowDefinitions.Clear();

            if (settingsEditor == null)
                return;

            int index = 0;
            // The item count is read once, when the loop starts.
            for(int c = settingsEditor.Items.Count, i = 0; i < c; i++)
            {
                var item = settingsEditor.Items[i];

                var rowDefinition = new RowDefinition();
                rowDefinition.Height = GridLength.Auto;
                MainGrid.RowDefinitions.Add(rowDefinition);

                // The title goes in column 0, with its BindingContext set to the item.
                var title = new SettingsEditorTitleView();
                title.BindingContext = item;
                title.HorizontalOptions = LayoutOptions.Start;
                Grid.SetColumn(title, 0);
                Grid.SetRow(title, index);
                MainGrid.Children.Add(title);

                // Both cells of a row follow the item's IsVisible through VisibilityConverter.
                title.SetBinding(View.IsVisibleProperty,
                    new Binding { Source = item, Path = nameof(item.IsVisible), Converter = new Controls.VisibilityConverter() });

                // The editor goes in column 2 and is pushed toward the end of the cell.
                var editor = ObtainElement(item);
                editor.BindingContext = item;
                editor.HorizontalOptions = LayoutOptions.EndAndExpand;
                Grid.SetColumn(editor, 2);
                Grid.SetRow(editor, index);
                MainGrid.Children.Add(editor);

                editor.SetBinding(View.IsVisibleProperty, 
                    new Binding { Source = item, Path = nameof(item.IsVisible), Converter = new Controls.VisibilityConverter()});

                // Only rows after the first get a top gap, so the first row sits flush with the
                // top.
                if(i > 0)
                {
                    title.Margin = new Thickness(0, 5, 0, 0);
                    editor.Margin = new Thickness(0, 5, 0, 0);
                }

                index++;
            }

        }

        /// <summary>
        /// Maps the item's Type to a new editor view, configuring the few types that need extra
        /// setup.
        /// </summary>
        View ObtainElement(ISettingsEditorItem item)
        {
            switch(item.Type)
            {
                case SettingsEditorItemType.Bool:
                    return new SettingsEditorBoolItemView();
                case SettingsEditorItemType.Text:
                    return new SettingsEditorTextItemView();
                case SettingsEditorItemType.Number:
                    return new SettingsEditorNumberItemView();
                case SettingsEditorItemType.RangeValue:
                    {
                        // DisplayType is copied only when the item implements
                        // ISettingsEditorRangeValueItem; otherwise the view keeps its own default.
                        var v = new SettingsEditorRangeValueItemView();
                        var x = item as ISettingsEditorRangeValueItem;
                        if (x != null)
                            v.DisplayType = x.DisplayType;
                        return v;
                    }
                case SettingsEditorItemType.SmartRangeInt:
                    {
                        var v = new SettingsEditorSmartRangeIntItemView();
                        v.RangeControl.Style = SmartRangeIntStyle;
                        return v;
                    }
                case SettingsEditorItemType.Enum:
                    return new SettingsEditorEnumItemView();
                case SettingsEditorItemType.Choice:
                    return new SettingsEditorChoiceItemView();
                case SettingsEditorItemType.Directory:
                    return new SettingsEditorDirectoryItemView();
                case SettingsEditorItemType.File:
                    return new SettingsEditorFileItemView();
                case SettingsEditorItemType.SmartRangeTimeSpan:
                    {
                        var v = new SettingsEditorSmartRangeTimeSpanItemView();
                        v.RangeControl.Style = SmartRangeTimeSpanStyle;
                        return v;
                    }
                // No style property is applied to SmartRangeDouble views.
                case SettingsEditorItemType.SmartRangeDouble:
                    return new SettingsEditorSmartRangeDoubleItemView();
                default:
                    // An unmapped type throws here, and the exception propagates out of
                    // AssertItems.
                    throw new NotImplementedException("This type hasn't been created yet!");
            }
        }
    }
}
