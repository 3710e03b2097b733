/*
 * Turns a vendor id and product id pair into an IxsalinCameraType, and declares a boolean
 * attribute. GetType first rejects any vendor id other than the two it accepts, then looks up the
 * product id in a switch. Every case but 243 returns the member whose numeric value equals that
 * product id, because the enum values are the same numbers written in hex (57128 is 0xdf28). A
 * pair that fails either check yields Unknown, which is 0.
 */
namespace Ixsalin.Core
{
	using System;

	public class IxsalinStopXMLAttribute : Attribute
	{
		/// <summary>
		/// Set through the named-argument form, as in [IxsalinStopXML(StopXML = true)]; it defaults
		/// to false.
		/// </summary>
		public bool StopXML { get; set; }
	}

	public static class IxsalinCameraTypeHelper
	{
		/// <summary>
		/// The vendor check comes first, so a listed product id under any other vendor id still
		/// gives Unknown. For example, vid 0x20E7 with pid 57137 returns Ixsalin383L, while vid
		/// 0x1234 with the same pid returns Unknown.
		/// </summary>
		public static IxsalinCameraType GetType(int vid, int pid)
		{
			const int IxsalinVendorID = 0x20E7;

			// Either of the two vendor ids passes, and both share the same product table below.
			if (vid != IxsalinVendorID && vid != 0x04b4)
			{
				return IxsalinCameraType.Unknown;
			}

			// Only listed ids map to a member, so an id such as 57129 never turns into an
			// undefined enum value the way a plain cast would.
			switch (pid)
			{
				case 57128: return IxsalinCameraType.IxsalinLargeFormatCamera;
				case 57132: return IxsalinCameraType.Ixsalin314L;
				case 57133: return IxsalinCameraType.Ixsalin314E;
				case 57134: return IxsalinCameraType.IxsalinTitan;
				case 57136: return IxsalinCameraType.Ixsalin320E;
				case 57137: return IxsalinCameraType.Ixsalin383L;
				case 57139: return IxsalinCameraType.Ixsalin420;
				case 57140: return IxsalinCameraType.Ixsalin450;
				case 57141: return IxsalinCameraType.Ixsalin428ex;
				case 57142: return IxsalinCameraType.Ixsalin460ex;
				case 57146: return IxsalinCameraType.Ixsalin490ex;
				case 57147: return IxsalinCameraType.IxsalinT5;
				case 57148: return IxsalinCameraType.IxsalinOne;
				case 57149: return IxsalinCameraType.Ixsalin414ex;
				case 57150: return IxsalinCameraType.Ixsalin4120ex;
				case 57151: return IxsalinCameraType.IxsalinInfinity;
				case 57168: return IxsalinCameraType.Ixsalin16200;
				case 57256: return IxsalinCameraType.ArtemisCCDLF4011000;
				case 57259: return IxsalinCameraType.ArtemisCCDQS50;
				case 57260: return IxsalinCameraType.ArtemisCCDTS14;
				case 57261: return IxsalinCameraType.ArtemisCCDQS14;
				case 57262: return IxsalinCameraType.ArtemisCCDQS03;
				case 57264: return IxsalinCameraType.ArtemisCCDTS20;
				case 57267: return IxsalinCameraType.ArtemisCCDFS20;
				case 57268: return IxsalinCameraType.ArtemisCCDFS50;
				case 57269: return IxsalinCameraType.ArtemisCCDFS28;
				case 57270: return IxsalinCameraType.ArtemisCCDFS60;
				case 57271: return IxsalinCameraType.ArtemisCCDKS11000p;
				case 57272: return IxsalinCameraType.ArtemisCCDFS90;
				case 57275: return IxsalinCameraType.ArtemisCCDVS;
				// Product id 243 maps to the same type as 57280, so either id yields
				// IxsalinFX3Blank.
				case 243:
				case 57280: return IxsalinCameraType.IxsalinFX3Blank;
				case 57281: return IxsalinCameraType.IxsalinHorizon;
				case 57282: return IxsalinCameraType.SonyIMX428;
				case 57283: return IxsalinCameraType.IxsalinHorizon2;
				case 57284: return IxsalinCameraType.SonyIMX249;
				case 57285: return IxsalinCameraType.SonyIMX304;
				case 57286: return IxsalinCameraType.TOPBIOHorizon;
				case 57287: return IxsalinCameraType.SonyIMX428EC;
				case 57288: return IxsalinCameraType.SonyIMX455;
				case 57289: return IxsalinCameraType.TOPBIO12M;
				case 57291: return IxsalinCameraType.SonyIMX249F;
				case 57292: return IxsalinCameraType.TOPBIO7M;
			}
			// Reached for every product id the switch does not list.
			return IxsalinCameraType.Unknown;
		}
	}
}

namespace Ixsalin.Core
{
    /// <summary>
    /// Each value other than Unknown equals a product id that GetType matches, so (int)type gives
    /// that id back; IxsalinFX3Blank gives 57280 even when it was found through 243.
    /// </summary>
    public enum IxsalinCameraType
    {
        Unknown,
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
