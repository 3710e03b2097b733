using System.Reflection;

namespace Ixsalin.Core
{
    /// <summary>
    /// Mode of the mouse on an image control.
    /// </summary>
    public enum ImageControlMouseMode
    {
        None = 0,
        Drag = 1,
        ZoomBox = 2,
        CustomBox = 3,
        CustomClick = 4,
        SubFrame = 5,
        SubFrameDrag = 6,
    }

    /// <summary>
    /// What mouse positions are relative to.
    /// </summary>
    public enum ImageControlRelativeMouseMode
    {
        Image = 0,
        Control = 1,
    }

    /// <summary>
    /// Comparison result.
    /// </summary>
    public enum InEquality
    {
        LessThan = 0,
        Equal = 1,
        MoreThan = 2,
    }

    /// <summary>
    /// Type of a JSON item.
    /// </summary>
    public enum JSONItemType
    {
        Single = 0,
        Multi = 1,
        Array = 2,
    }

    /// <summary>
    /// Types known to property handling.
    /// </summary>
    public enum KnownType
    {
        /// <summary>
        /// Zero is the default for an unset field, so any value that is not classified reads as
        /// Unknown.
        /// </summary>
        Unknown = 0,
        String = 1,
        Enum = 2,
        /// <summary>
        /// Each nullable form sits right after its plain form. A new pair should keep that layout,
        /// and existing numbers must stay the same if they are stored anywhere.
        /// </summary>
        NullEnum = 3,
        Bool = 4,
        NullBool = 5,
        UShort = 6,
        NullUShort = 7,
        Int = 8,
        NullInt = 9,
        IntPtr = 10,
        Float = 11,
        Double = 12,
        NullDouble = 13,
        DateTime = 14,
        TimeSpan = 15,
        NullDateTime = 16,
        Date = 17,
        NullDate = 18,
        Type = 19,
        Array = 20,
        PublicArray = 21,
        SubClass = 22,
        Struct = 23,
        /// <summary>
        /// From here on the members name interface types rather than plain values. They are kept
        /// distinct so a handler's wrapper can be told apart from the raw type it carries.
        /// </summary>
        IRangeValueControl = 24,
        ISmartHandlerString = 25,
        ISmartHandlerBool = 26,
        ISmartHandlerUShort = 27,
        ISmartHandlerInt = 28,
        ISmartHandlerDouble = 29,
        ISmartHandlerTimeSpan = 30,
        ISmartAction = 31,
        ISmartToggle = 32,
        ISmartRangeInt = 33,
    }

    /// <summary>
    /// Messages for progress information.
    /// </summary>
    public static class ProgressInfoMessages
    {
        /// <summary>
        /// Progress has been updated.
        /// </summary>
        public const int Updated = 201;
    }

    /// <summary>
    /// Mode for settings.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public enum SettingsMode
    {
        /// <summary>
        /// The factory's CreatePreset and ISettingsManagerDetails.Mode both take these values, so
        /// adding a member means each preset factory must handle it.
        /// </summary>
        Finder = 0,
        Camera = 1,
        Video = 2,
        Replay = 3,
    }

    /// <summary>
    /// Type of a settings string.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public enum SettingsStringType
    {
        Normal = 0,
        File = 1,
        Directory = 2,
    }

    /// <summary>
    /// How smart actions are combined.
    /// </summary>
    [Obfuscation(Feature = "renaming", Exclude = true)]
    public enum SmartActionPlusMode
    {
        /// <summary>
        /// All requires every combined action to be performable, while Any needs just one.
        /// </summary>
        All = 0,
        Any = 1,
    }

    /// <summary>
    /// Commands of a smart range.
    /// </summary>
    public enum SmartRangeCommandID
    {
        Forward = 0,
        Back = 1,
        SetValue = 2,
    }

    /// <summary>
    /// Commands of a smart toggle.
    /// </summary>
    public enum SmartToggleCommandID
    {
        On = 0,
        Off = 1,
        Toggle = 2,
    }
}
