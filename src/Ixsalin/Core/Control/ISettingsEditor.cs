using System;
using System.Collections.ObjectModel;

namespace Ixsalin.Core.Control
{
    /// <summary>
    /// Editor of a collection of settings.
    /// </summary>
    public interface ISettingsEditor
    {
        /// <summary>
        /// Items being edited.
        /// </summary>
        IArray<ISettingsEditorItem> Items { get; }

        /// <summary>
        /// Raised when it is updated.
        /// </summary>
        event EventHandler Updated;

        /// <summary>
        /// Shared column size of the titles.
        /// </summary>
        string TitleSharedColumnSize { get; }

        /// <summary>
        /// Shared column size of the values.
        /// </summary>
        string ValueSharedColumnSize { get; }
    }

    /// <summary>
    /// An item in a settings editor.
    /// </summary>
    public interface ISettingsEditorItem
    {
        /// <summary>
        /// ID of the item.
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Type of the item.
        /// </summary>
        SettingsEditorItemType Type { get; }

        /// <summary>
        /// Title of the item.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Whether the item can be edited.
        /// </summary>
        bool CanEdit { get; set; }

        /// <summary>
        /// Whether the item is visible.
        /// </summary>
        bool IsVisible { get; set; }
    }

    /// <summary>
    /// Binding of a settings editor item.
    /// </summary>
    public interface ISettingsEditorItemBinding
    {
        /// <summary>
        /// Refresh the value.
        /// </summary>
        void RefreshValue();
    }

    /// <summary>
    /// Manages a settings editor item.
    /// </summary>
    public interface ISettingsEditorItemManager : ISettingsEditorItem
    {
        /// <summary>
        /// Shuts down the item.
        /// </summary>
        void Shutdown();
    }

    /// <summary>
    /// Boolean settings item.
    /// </summary>
    public interface ISettingsEditorBoolItem : ISettingsEditorItemManager
    {
        /// <summary>
        /// Each item interface adds only its typed Value. ID, Type, Title, CanEdit and IsVisible
        /// come from ISettingsEditorItem, and Type should match the interface the item implements.
        /// </summary>
        bool Value { get; set; }
    }

    /// <summary>
    /// Choice settings item.
    /// </summary>
    public interface ISettingsEditorChoiceItem<T> : ISettingsEditorItemManager where T : class
    {
        /// <summary>
        /// The value is expected to be one of Choices. T is limited to reference types, so an item
        /// may hold no choice at all.
        /// </summary>
        IChoice<T> Value { get; set; }

        /// <summary>
        /// This is an ObservableCollection, so views bound to it see choices being added or removed
        /// without a separate Updated event.
        /// </summary>
        ObservableCollection<IChoice<T>> Choices { get; }
    }

    /// <summary>
    /// Directory settings item.
    /// </summary>
    public interface ISettingsEditorDirectoryItem : ISettingsEditorItemManager
    {
        string Value { get; set; }
    }

    /// <summary>
    /// Enum settings item.
    /// </summary>
    public interface ISettingsEditorEnumItem<T> : ISettingsEditorItemManager where T : struct
    {
        T Value { get; set; }

        /// <summary>
        /// Options lists the values a view may offer, and Value is expected to be among them.
        /// </summary>
        IArray<T> Options { get; }
    }

    /// <summary>
    /// File settings item.
    /// </summary>
    public interface ISettingsEditorFileItem : ISettingsEditorItemManager
    {
        string Value { get; set; }
    }

    /// <summary>
    /// Number settings item.
    /// </summary>
    public interface ISettingsEditorNumberItem : ISettingsEditorItemManager
    {
        /// <summary>
        /// Min, Max and Increment can each change while the item is shown. Their own events let a
        /// view rebind its limits without rebuilding the item.
        /// </summary>
        double Value { get; set; }

        double Min { get; set; }

        double Max { get; set; }

        double Increment { get; set; }

        event EventHandler MinChanged;

        event EventHandler MaxChanged;

        event EventHandler IncrementChanged;
    }

    /// <summary>
    /// Range value settings item.
    /// </summary>
    public interface ISettingsEditorRangeValueItem : ISettingsEditorItemManager
    {
        double Value { get; set; }

        /// <summary>
        /// DisplayType only changes how the value is shown, not the double that is stored.
        /// </summary>
        RangeControlValueDisplayType DisplayType { get; set; }
    }

    /// <summary>
    /// Simple enum settings item.
    /// </summary>
    public interface ISettingsEditorSimpleEnumItem : ISettingsEditorItemManager
    {
        /// <summary>
        /// This item holds values as the Enum base type rather than a generic T, so one view can
        /// serve any enum type chosen at runtime.
        /// </summary>
        Enum Value { get; set; }

        IArray<Enum> Options { get; }
    }

    /// <summary>
    /// Double smart range settings item.
    /// </summary>
    public interface ISettingsEditorSmartRangeDoubleValueItem : ISettingsEditorItemManager
    {
        /// <summary>
        /// These range items expose the whole smart range, so limits and value are read and set
        /// through it and not through the item.
        /// </summary>
        ISmartRangeDouble Range { get; }
    }

    /// <summary>
    /// Int smart range settings item.
    /// </summary>
    public interface ISettingsEditorSmartRangeIntValueItem : ISettingsEditorItemManager
    {
        ISmartRangeInt Range { get; }
    }

    /// <summary>
    /// Time span smart range settings item.
    /// </summary>
    public interface ISettingsEditorSmartRangeTimeSpanValueItem : ISettingsEditorItemManager
    {
        ISmartRangeTimeSpan Range { get; }
    }

    /// <summary>
    /// Text settings item.
    /// </summary>
    public interface ISettingsEditorTextItem : ISettingsEditorItemManager
    {
        string Value { get; set; }
    }

    /// <summary>
    /// Asserts visibility.
    /// </summary>
    public interface IVisibilityAsserter
    {
        /// <summary>
        /// This runs the visibility check on request and returns nothing, so any result shows only
        /// through the items' IsVisible.
        /// </summary>
        void Perform();
    }

    /// <summary>
    /// How range values are displayed.
    /// </summary>
    public enum RangeControlValueDisplayType
    {
        /// <summary>
        /// Raw shows the value unformatted, while the others round to an integer or to one or two
        /// decimal places when shown.
        /// </summary>
        Raw = 0,
        Int = 1,
        OneDP = 2,
        TwoDP = 3,
    }

    /// <summary>
    /// Type of a settings editor item.
    /// </summary>
    public enum SettingsEditorItemType
    {
        /// <summary>
        /// This value is reported by ISettingsEditorItem.Type, and views pick which control to
        /// build from it.
        /// </summary>
        Bool = 0,
        Text = 1,
        Number = 2,
        RangeValue = 3,
        SmartRangeInt = 4,
        SmartRangeDouble = 5,
        SmartRangeTimeSpan = 6,
        Enum = 7,
        Choice = 8,
        Directory = 9,
        File = 10,
    }
}
