namespace Ixsalin.Core
{
    /// <summary>
    /// Camera model codes. Unknown is zero and the rest are explicit, so reordering members keeps
    /// their values.
    /// </summary>
    public enum IxsalinCameraType
    {
        Unknown,
        /// <summary>
        /// Explicit values follow a device code range and are compared against numbers reported by
        /// the hardware.
        /// </summary>
        IxsalinLargeFormatCamera = 0xdf28,
        Ixsalin314L = 0xdf2c,
        Ixsalin314E = 0xdf2d,
        IxsalinTitan = 0xdf2e,
        Ixsalin320E = 0xdf30,
        Ixsalin383L = 0xdf31,
        Ixsalin420 = 0xdf33,
        Ixsalin450 = 0xdf34,
        Ixsalin428ex = 0xdf35,
        Ixsalin460ex = 0xdf36,
        Ixsalin490ex = 0xdf3a,
        IxsalinT5 = 0xdf3b,
        IxsalinOne = 0xdf3c,
        Ixsalin414ex = 0xdf3d,
        Ixsalin4120ex = 0xdf3e,
        IxsalinInfinity = 0xdf3f,
        Ixsalin16200 = 0xdf50,
        ArtemisCCDLF4011000 = 0xdfa8,
        ArtemisCCDQS50 = 0xdfab,
        ArtemisCCDTS14 = 0xdfac,
        ArtemisCCDQS14 = 0xdfad,
        ArtemisCCDQS03 = 0xdfae,
        ArtemisCCDTS20 = 0xdfb0,
        ArtemisCCDFS20 = 0xdfb3,
        ArtemisCCDFS50 = 0xdfb4,
        ArtemisCCDFS28 = 0xdfb5,
        ArtemisCCDFS60 = 0xdfb6,
        ArtemisCCDKS11000p = 0xdfb7,
        ArtemisCCDFS90 = 0xdfb8,
        ArtemisCCDVS = 0xdfbb,
        /// <summary>
        /// Later entries keep ascending codes; gaps such as 0xdfca are left unassigned.
        /// </summary>
        IxsalinFX3Blank = 0xdfc0,
        IxsalinHorizon = 0xdfc1,
        SonyIMX428 = 0xdfc2,
        IxsalinHorizon2 = 0xdfc3,
        SonyIMX249 = 0xdfc4,
        SonyIMX304 = 0xdfc5,
        TOPBIOHorizon = 0xdfc6,
        SonyIMX428EC = 0xdfc7,
        SonyIMX455 = 0xdfc8,
        TOPBIO12M = 0xdfc9,
        SonyIMX249F = 0xdfcb,
        TOPBIO7M = 0xdfcc,
    }
}
