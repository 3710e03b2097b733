/*
 * Declares a pixel-mask contract and the enums for DORVILIA camera settings and states; none of
 * them has behaviour. The six settings enums carry Description attributes that give each member
 * display text separate from its identifier, while the other four (camera state, trigger mode,
 * trigger polarity and guide direction) have none. Every enum member has an explicit number, so
 * reordering the source lines changes no stored or cast value.
 */
using System.ComponentModel;
using Ixsalin.Core;

namespace Ixsalin.Core.DORVILIA
{
    public interface IQSIPixelMask
    {
        ISmartRangeInt X { get; }

        ISmartRangeInt Y { get; }
    }

    public enum DORVILIA_ReadoutSpeed
    {
        /// <summary>
        /// DescriptionAttribute text is read through reflection on the member's field, so renaming
        /// a member leaves its text unchanged, and editing the text leaves the numeric value
        /// unchanged.
        /// </summary>
        [Description("High Quality")]
        DORVILIA_READOUT_HIGH_QUALITY = 0,
        [Description("Fast Readout")]
        DORVILIA_READOUT_FAST = 1
    }

    public enum DORVILIA_GainMode
    {
        [Description("High Gain")]
        DORVILIA_GainMode_HIGH = 0,
        [Description("Low Gain")]
        DORVILIA_GainMode_LOW = 1
    }

    public enum DORVILIA_FanMode
    {
        [Description("Off")]
        DORVILIA_FAN_OFF = 0,
        [Description("Quiet")]
        DORVILIA_FAN_QUIET = 1,
        [Description("Full Speed")]
        DORVILIA_FAN_FULL = 2
    }

    public enum DORVILIA_ShutterPriority
    {
        [Description("Mechanical")]
        DORVILIA_ShutterPriority_MECHANICAL = 0,
        [Description("Electronic")]
        DORVILIA_ShutterPriority_ELECTRONIC = 1
    }

    /// <summary>
    /// Values rise from NONE at 0 to VERY_AGGRESSIVE at 4 in listed order, so numeric comparison
    /// orders the flush levels as listed.
    /// </summary>
    public enum DORVILIA_PreExposureFlush
    {
        [Description("None")]
        DORVILIA_FLUSH_NONE = 0,
        [Description("Modest")]
        DORVILIA_FLUSH_MODEST = 1,
        [Description("Normal")]
        DORVILIA_FLUSH_NORMAL = 2,
        [Description("Aggresive")]
        DORVILIA_FLUSH_AGGRESSIVE = 3,
        [Description("Very Aggresive")]
        DORVILIA_FLUSH_VERY_AGGRESSIVE = 4
    }

    public enum DORVILIA_AntiBloom
    {
        [Description("Norma;")]
        DORVILIA_AntiBloom_NORMAL = 0,
        [Description("High")]
        DORVILIA_AntiBloom_HIGH = 1
    }

    /// <summary>
    /// A default-initialised field of this type reads as IDLE (0); ERROR is the last value, 5.
    /// </summary>
    public enum DORVILIA_CameraState
    {
        DORVILIA_CAMERA_IDLE = 0,
        DORVILIA_CAMERA_WAITING = 1,
        DORVILIA_CAMERA_EXPOSING = 2,
        DORVILIA_CAMERA_READING = 3,
        DORVILIA_CAMERA_DOWNLOADING = 4,
        DORVILIA_CAMERA_ERROR = 5
    }

    /// <summary>
    /// No member has the value 0, yet a default-initialised field of this enum holds 0, which
    /// matches neither name; a cast from an int such as 5 also gives an unnamed value.
    /// </summary>
    public enum DORVILIA_TriggerMode
    {
        DORVILIA_TRIGGER_SHORT_WAIT = 4,
        DORVILIA_TRIGGER_LONG_WAIT = 6
    }

    public enum DORVILIA_TriggerPolarity
    {
        DORVILIA_TRIGGER_HIGH_TO_LOW = 0,
        DORVILIA_TRIGGER_LOW_TO_HIGH = 1
    }

    /// <summary>
    /// Numbers and order match GuideDirection in Ixsalin.Image (North 0, South 1, East 2, West 3),
    /// so a plain cast keeps the direction: DORVILIA_GUIDE_EAST, 2, becomes GuideDirection.East.
    /// </summary>
    public enum DORVILIA_GuideDirection
    {
        DORVILIA_GUIDE_NORTH = 0,
        DORVILIA_GUIDE_SOUTH = 1,
        DORVILIA_GUIDE_EAST = 2,
        DORVILIA_GUIDE_WEST = 3
    }

}
