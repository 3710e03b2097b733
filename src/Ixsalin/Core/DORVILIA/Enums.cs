/*
 * Integer codes for camera and sensor descriptors: AddressesEnum gives the address of each
 * descriptor, and each other enum lists the values one of those descriptors can take. Every value
 * enum reserves 0 for NotImplemented, 1 for NotSpecified and 255 for NotInitialized, so a check
 * for an unset or unsupported descriptor can use the same three numbers whichever enum it reads.
 * Conversions to and from these codes go by the numbers, so changing a number breaks existing
 * data.
 */
namespace Ixsalin.Core.DORVILIA
{
    /// <summary>
    /// Declaration order is not address order: the Feature entries run upward from 318 to 323,
    /// while the descriptor entries run downward from 568 at Family to 553 at CcdSensorBackThinned.
    /// </summary>
    public enum AddressesEnum
    {
        FeatureLength = 318,
        FeatureHsbrm = 319,
        FeaturePivEnable = 320,
        FeaturePivConstraints = 321,
        FeatureShutterLock = 322,
        FeatureExtTrigger = 323,
        Family = 568,
        Origination = 567,
        HardwareType = 566,
        CoolingConfiguration = 565,
        ChamberWindowConfiguration = 564,
        ShutterConfiguration = 563,
        FilterWheelConfiguration = 562,
        CcdSensorManufacturer = 561,
        CcdSensorManufacturerPartNumber = 560,
        CcdSensorType = 559,
        CcdSensorColorMask = 558,
        CcdSensorMicrolens = 557,
        CcdSensorBlueEnhanced = 556,
        CcdSensorCoverGlass = 555,
        CcdSensorClass = 554,
        CcdSensorBackThinned = 553,
    }

    /// <summary>
    /// Only the three shared codes and NotApplicable are named here, so any other stored value
    /// casts to an unnamed member and Enum.IsDefined returns false for it.
    /// </summary>
    public enum CcdSensorBackThinnedEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        NotApplicable = 2,
        NotInitialized = 255,
    }

    public enum CcdSensorBlueEnhancedEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        No = 2,
        Yes = 3,
        NotInitialized = 255,
    }

    public enum CcdSensorClassEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        NotApplicable = 2,
        TruesenseClass1 = 3,
        TruesenseClass2 = 4,
        TruesenseEngineering = 5,
        NotInitialized = 255,
    }

    public enum CcdSensorColorMaskEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        None = 2,
        BayerNormal = 3,
        TruesenseNormal = 4,
        NotInitialized = 255,
    }

    public enum CcdSensorCoverGlassEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        AntiReflectiveGlass = 2,
        ClearGlass = 3,
        NoGlass = 4,
        NotInitialized = 255,
    }

    public enum CcdSensorManufacturerEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        Truesense = 2,
        Sony = 3,
        NotInitialized = 255,
    }

    /// <summary>
    /// Part numbers are grouped in blocks of ten, such as 10 to 13, 20, 30 to 31, 40 to 43 and 50
    /// to 52, and gaps are left between blocks. KAF_16200 sits at 42 and 43 within the 40 block
    /// rather than in a block of its own.
    /// </summary>
    public enum CcdSensorManufacturerPartNumberEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        KAF_0402_ABA_CD_B1 = 10,
        KAF_0402_ABA_CD_B2 = 11,
        KAF_0402_ABA_CP_B1 = 12,
        KAF_0402_ABA_CP_B2 = 13,
        KAF_1603_ABA_CD_B2 = 20,
        KAF_3200_ABA_CD_B2 = 30,
        KAF_3200_ABA_CP_B2 = 31,
        KAF_8300_AXC_CD_AA = 40,
        KAF_8300_CXB_CB_AA = 41,
        KAF_16200_ABA_CD_B2 = 42,
        KAF_16200_ABA_CD_B1 = 43,
        KAI_2020_ABA_CD_BA = 50,
        KAI_2020_ABA_CR_BA = 51,
        KAI_2020_CBA_CD_BA = 52,
        KAI_04022_ABA_CD_BA = 60,
        KAI_04022_ABA_CR_BA = 61,
        KAI_04022_CBA_CD_BA = 62,
        ICX674ALG = 70,
        ICX674AQG = 71,
        ICX694ALG = 72,
        ICX694AQG = 73,
        ICX814ALG = 74,
        ICX814AQG = 75,
        ICX834ALG = 76,
        ICX834AQG = 77,
        ICX695ALG = 78,
        ICX815ALG = 79,
        /// <summary>
        /// SeeExtensionTable at 254 lies outside every numbered block and below the shared 255
        /// code.
        /// </summary>
        SeeExtensionTable = 254,
        NotInitialized = 255,
    }

    public enum CcdSensorMicrolensEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        None = 2,
        Yes = 3,
        NotInitialized = 255,
    }

    /// <summary>
    /// Unlike the part numbers, sensor types are numbered one after another from 2 to 14, with
    /// KAF_16200 added last at 14.
    /// </summary>
    public enum CcdSensorTypeEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        KAF_0402 = 2,
        KAF_1603 = 3,
        KAF_3200 = 4,
        KAF_8300 = 5,
        KAI_2020 = 6,
        KAI_04022 = 7,
        ICX674 = 8,
        ICX694 = 9,
        ICX814 = 10,
        ICX834 = 11,
        ICX695 = 12,
        ICX815 = 13,
        KAF_16200 = 14,
        NotInitialized = 255,
    }

    public enum ChamberWindowConfigurationEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        EO_B270_32951_25mmDia_MgF2 = 2,
        EO_B270_45254_30mmDia_MgF2 = 3,
        EO_1WaveFS_45812_25mmDia_UV_AR = 4,
        EO_1WaveFS_84475_25mmDia_UV_VIS = 5,
        EO_1WaveFS_49643_25mmDia_NIR_VIS = 6,
        EO_1WaveFS_45813_30mmDia_UV_AR = 7,
        EO_1WaveFS_84477_30mmDia_UV_VIS = 8,
        EO_1WaveFS_49645_30mmDia_NIR_VIS = 9,
        NotInitialized = 255,
    }

    public enum CoolingConfigurationEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        Standard500 = 2,
        Enhanced500 = 3,
        Standard600 = 4,
        VeralightCorona = 5,
        NotInitialized = 255,
    }

    public enum FamilyEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        Series500 = 2,
        Corona = 3,
        Series600 = 4,
        ResearchSpec600 = 5,
        Series700 = 6,
        eSeries = 7,
        NotInitialized = 255,
    }

    public enum FilterWheelConfigurationEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        NoFilterWheel = 2,
        DorviliaStandardFilterWheel = 3,
        NotInitialized = 255,
    }

    /// <summary>
    /// No member is named for 11, so a stored 11 casts to an unnamed value.
    /// </summary>
    public enum HardwareTypeEnum
    {
        NotImplemented = 0,
        NotSpecified = 1,
        Unused2 = 2,
        Unused3 = 3,
        Unused4 = 4,
        Unused5 = 5,
        /// <summary>
        /// Version05 and Unused5 both equal 5, so they compare equal, Enum.Parse gives the same
        /// value for either name, and Enum.GetName or ToString on 5 may return either name.
        /// </summary>
        Version05 = 5,
        Version06 = 6,
        Version07 = 7,
        Version08 = 8,
        Version09 = 9,
        Version10 = 10,
        Version12 = 12,
        NotInitialized = 255,
    }
}
