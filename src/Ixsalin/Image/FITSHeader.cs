using System;
using System.Linq;
using System.IO;
using Ixsalin.Core;


namespace Ixsalin.Image
{
    /// <summary>
    /// A FITS header.
    /// </summary>
    public class FITSHeader : IFITSHeader
    {
        #region Constants
        /// <summary>
        /// The END keyword plus 77 blanks makes one 80-character card.
        /// </summary>
        private static string EndString
        {
            get
            {
                return string.Format("{0}{1}", "END", FITSHeaderItem.CreateBlank(77));
            }
        }

        private const int BZeroDefault = 32768;
        private const int BScaleDefault = 1;

        private const string FSimple = "SIMPLE";

        private const string FBitPix = "BITPIX";

        private const string FNAxis = "NAXIS";

        private const string FNAxis1 = "NAXIS1";

        private const string FNAxis2 = "NAXIS2";

        private const string FNAxis3 = "NAXIS3";

        private const string FBScale = "BSCALE";

        private const string FBZero = "BZERO";

        private const string FXPixSize = "XPIXSZ";

        private const string FYPixSize = "YPIXSZ";

        private const string FXBinning = "XBINNING";

        private const string FYBinning = "YBINNING";

        private const string FExposure = "EXPTIME";

        private const string FIsColour = "ISCOLOUR";

        private const string FDateObs = "DATE-OBS";

        private const string FBayOffX = "BAYOFFX";

        private const string FBayOffY = "BAYOFFY";

        private const string FGain = "GAIN";

        private const string FOffset = "OFFSET";

        private const string FFilter = "FILTER";

        private const string FSetTemp = "SET-TEMP";

        private const string FCCDTemp = "CCD-TEMP";
        #endregion


        #region Variables
        private FITSHeaderItemBool isSimple;
        private FITSHeaderItemInt nDataBits;
        private FITSHeaderItemInt nAxes;
        private FITSHeaderItemInt width;
        private FITSHeaderItemInt height;
        private FITSHeaderItemInt up;
        private FITSHeaderItemDouble bScale;
        private FITSHeaderItemDouble bZero;
        private FITSHeaderItemDouble xPixSize;
        private FITSHeaderItemDouble yPixSize;
        private FITSHeaderItemInt xBin;
        private FITSHeaderItemInt yBin;
        private FITSHeaderItemDouble exposure;
        private FITSHeaderItemBool isColour;
        private FITSHeaderItemDateTime dateObs;
        private FITSHeaderItemInt bayOffX;
        private FITSHeaderItemInt bayOffY;
        private FITSHeaderItemUShortNull gain;
        private FITSHeaderItemUShortNull offset;
        private FITSHeaderItemUShortNull filter;
        private FITSHeaderItemDoubleNull setTemp;
        private FITSHeaderItemDoubleNull ccdTemp;


        /// <summary>
        /// The order of the adds is the write order, with SIMPLE, BITPIX and NAXIS first.
        /// </summary>
        private SimpleArray<IFITSHeaderItemIO> standardHeaders;
        private SimpleArray<IFITSHeaderItemIO> otherItems;
        #endregion


        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public FITSHeader()
        {
            standardHeaders = new SimpleArray<IFITSHeaderItemIO>();

            isSimple = standardHeaders.Add(new FITSHeaderItemBool(FSimple, true));
            // Defaults to 16 bits per value; the details constructor switches to 8 when is8Bit is
            // set.
            nDataBits = standardHeaders.Add(new FITSHeaderItemInt(FBitPix, 16));
            nAxes = standardHeaders.Add(new FITSHeaderItemInt(FNAxis, 2));
            width = standardHeaders.Add(new FITSHeaderItemInt(FNAxis1));
            height = standardHeaders.Add(new FITSHeaderItemInt(FNAxis2));
            up = standardHeaders.Add(new FITSHeaderItemInt(FNAxis3));
            bScale = standardHeaders.Add(new FITSHeaderItemDouble(FBScale, BScaleDefault));
            // BZERO defaults to 0 for reading. The details constructor sets 32768 for 16-bit data,
            // the usual FITS offset for storing unsigned 16-bit data as signed.
            bZero = standardHeaders.Add(new FITSHeaderItemDouble(FBZero, 0));
            xPixSize = standardHeaders.Add(new FITSHeaderItemDouble(FXPixSize));
            yPixSize = standardHeaders.Add(new FITSHeaderItemDouble(FYPixSize));
            xBin = standardHeaders.Add(new FITSHeaderItemInt(FXBinning, 1));
            yBin = standardHeaders.Add(new FITSHeaderItemInt(FYBinning, 1));
            exposure = standardHeaders.Add(new FITSHeaderItemDouble(FExposure, 0));
            isColour = standardHeaders.Add(new FITSHeaderItemBool(FIsColour));
            dateObs = standardHeaders.Add(new FITSHeaderItemDateTime(FDateObs));
            bayOffX = standardHeaders.Add(new FITSHeaderItemInt(FBayOffX));
            bayOffY = standardHeaders.Add(new FITSHeaderItemInt(FBayOffY));
            gain = standardHeaders.Add(new FITSHeaderItemUShortNull(FGain));
            offset = standardHeaders.Add(new FITSHeaderItemUShortNull(FOffset));
            filter = standardHeaders.Add(new FITSHeaderItemUShortNull(FFilter));
            setTemp = standardHeaders.Add(new FITSHeaderItemDoubleNull(FSetTemp));
            ccdTemp = standardHeaders.Add(new FITSHeaderItemDoubleNull(FCCDTemp));

            otherItems = new SimpleArray<IFITSHeaderItemIO>();
        }

        /// <summary>
        /// A constructor to create a FITSHeader from the given details.
        /// </summary>
        public FITSHeader(IImageDetails details, bool? imageIsColour, bool is8Bit = false)
            : this()
        {
            if (is8Bit == true)
            {
                nDataBits.ActualValue = 8;
            }
            nAxes.ActualValue = 2;
            width.ActualValue = details.Width;
            height.ActualValue = details.Height;

            xPixSize.ActualValue = details.XPixelMicrons;
            yPixSize.ActualValue = details.YPixelMicrons;
            xBin.ActualValue = details.XBin;
            yBin.ActualValue = details.YBin;
            exposure.ActualValue = details.ExposureTime.TotalSeconds;
            dateObs.ActualValue = details.DateObs;
            bayOffX.ActualValue = details.XBayerOffset;
            bayOffY.ActualValue = details.YBayerOffset;
            gain.ActualValue = details.Gain;
            offset.ActualValue = details.Offset;
            filter.ActualValue = details.Filter;
            setTemp.ActualValue = details.SetTemp;
            ccdTemp.ActualValue = details.CCDTemp;
            // Colour is left unset when null, so HasColourValue stays false.
            if (imageIsColour.HasValue)
            {
                isColour.ActualValue = imageIsColour.Value;
            }

            // Written 16-bit images carry BZERO 32768, 8-bit ones 0, and both BSCALE 1.
            bZero.ActualValue = is8Bit ? 0 : 32768;
            bScale.ActualValue = 1;
        }
        #endregion


        #region TryAddLine
        /// <summary>
        /// Tries to add a new line to the FITSHeader.
        /// </summary>
        public FITSHeaderAddStatus TryAddLine(string line)
        {
            // FITS header cards are exactly 80 characters. Any other length is rejected without
            // changing the header.
            if (line.Length != 80)
            {
                return FITSHeaderAddStatus.Error;
            }

            //keyword is stored from 0 to 7
            string keyword = line.Substring(0, 8);
            // Any keyword starting with END ends the header.
            if (keyword.StartsWith("END"))
            {
                return FITSHeaderAddStatus.End;
            }

            //value (if present) is stored from 10 to 80
            string value = line.Substring(10, 70);

            //comment is stored after the first '/' in the value
            string comment = string.Empty;

            //if index 8 == '=', then there is a value in this column
            bool hasValue = false;
            // The value indicator "= " in columns 9 and 10 marks a card that carries a value.
            if (line[8] == '=' && line[9] == ' ')
            {
                hasValue = true;
            }

            //if the '/' index is > 0, then the rest of the value string is the comment
            int slash = value.IndexOf('/');
            // A slash at position 0 is not treated as the start of a comment.
            if (slash > 0)
            {
                comment = value.Substring(slash + 1);
                value = value.Substring(0, slash - 1);
            }
            AddItem(new FITSHeaderItem(keyword, hasValue, value, comment));

            return FITSHeaderAddStatus.Added;
        }
        #endregion


        /// <summary>
        /// Adds a new item to this header.
        /// </summary>
        private void AddItem(FITSHeaderItem item)
        {
            //check existing names
            switch (item.Keyword)
            {
                // Recognised keywords update their typed fields and are not kept in otherItems.
                // Unrecognised ones fall through to otherItems.
                case FSimple:
                    isSimple.TryReadFrom(item.Value);
                    return;
                case FBitPix:
                    nDataBits.TryReadFrom(item.Value);
                    return;
                case FNAxis:
                    nAxes.TryReadFrom(item.Value);
                    return;
                case FNAxis1:
                    width.TryReadFrom(item.Value);
                    return;
                case FNAxis2:
                    height.TryReadFrom(item.Value);
                    return;
                case FNAxis3:
                    up.TryReadFrom(item.Value);
                    return;
                case FXBinning:
                    xBin.TryReadFrom(item.Value);
                    return;
                case FYBinning:
                    yBin.TryReadFrom(item.Value);
                    return;
                case FBScale:
                    bScale.TryReadFrom(item.Value);
                    return;
                case FBZero:
                    bZero.TryReadFrom(item.Value);
                    return;
                case FXPixSize:
                    xPixSize.TryReadFrom(item.Value);
                    return;
                case FYPixSize:
                    yPixSize.TryReadFrom(item.Value);
                    return;
                case FExposure:
                    exposure.TryReadFrom(item.Value);
                    return;
                case FIsColour:
                    isColour.TryReadFrom(item.Value);
                    return;
                case FDateObs:
                    dateObs.TryReadFrom(item.Value);
                    return;
                case FBayOffX:
                    bayOffX.TryReadFrom(item.Value);
                    return;
                case FBayOffY:
                    bayOffY.TryReadFrom(item.Value);
                    return;
                case FGain:
                    gain.TryReadFrom(item.Value);
                    return;
                case FOffset:
                    offset.TryReadFrom(item.Value);
                    return;
                case FFilter:
                    filter.TryReadFrom(item.Value);
                    return;
                case FSetTemp:
                    setTemp.TryReadFrom(item.Value);
                    return;
                case FCCDTemp:
                    ccdTemp.TryReadFrom(item.Value);
                    return;
            }

            otherItems.Add(item);
        }


        #region WriteTo
        /// <summary>
        /// Writes the FITSHeader to the end of the given StreamWriter.
        /// </summary>
        public void WriteTo(StreamWriter writer)
        {
            // Starts at 1 to count the END card.
            int count = 1;
            foreach (var temp in standardHeaders)
            {
                if (temp.HasValue)
                {
                    string keyword = FITSHeaderItem.GetKeywordString(temp.Keyword);
                    string str = temp.GetValueString();
                    writer.Write("{0}{1}", keyword, str);
                    count++;
                }
            }
            foreach (var temp in otherItems)
            {
                if (temp.HasValue)
                {
                    string keyword = FITSHeaderItem.GetKeywordString(temp.Keyword);
                    string str = temp.GetValueString();
                    writer.Write("{0}{1}", keyword, str);
                    count++;
                }
            }
            writer.Write(EndString);

            // Pads the header to a multiple of 2880 bytes (36 cards). Example: count 10 gives one
            // block, 2880 - 800 = 2080 blanks.
            int twoBlocks = ((count + 35) / 36) * 2880;
            int size = count * 80;
            int nmrBlank = twoBlocks - size;
            writer.Write(FITSHeaderItem.CreateBlank(nmrBlank));
            writer.Flush();
        }

        /// <summary>
        /// Adds a custom header item with the given title and value.
        /// </summary>
        public void AddHeader(string title, string value)
        {
            // Custom items are written after all standard items.
            this.otherItems.Add(new FITSHeaderItemString(title, value));
        }
        #endregion


        #region Properties
        /// <summary>
        /// Set or get the IsSimple property.
        /// </summary>
        public bool IsSimple
        {
            get { return isSimple.ActualValue; }
            set { isSimple.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the NmrDataBits property.
        /// </summary>
        public int NmrDataBits
        {
            get { return nDataBits.ActualValue; }
            set { nDataBits.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the NmrAxes property.
        /// </summary>
        public int NmrAxes
        {
            get { return nAxes.ActualValue; }
            set { nAxes.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the Width property.
        /// </summary>
        public int Width
        {
            get { return width.ActualValue; }
            set { width.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the Height property.
        /// </summary>
        public int Height
        {
            get { return height.ActualValue; }
            set { height.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the Up property.
        /// </summary>
        public int Up
        {
            get { return up.ActualValue; }
            set { up.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the BScale property.
        /// </summary>
        public double BScale
        {
            get { return bScale.ActualValue; }
            set { bScale.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the BZero property.
        /// </summary>
        public double BZero
        {
            get { return bZero.ActualValue; }
            set { bZero.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the XPixSize property.
        /// </summary>
        public double XPixSize
        {
            get { return xPixSize.ActualValue; }
            set { xPixSize.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the YPixSize property.
        /// </summary>
        public double YPixSize
        {
            get { return yPixSize.ActualValue; }
            set { yPixSize.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the XBinning property.
        /// </summary>
        public int XBinning
        {
            get { return xBin.ActualValue; }
            set { xBin.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the YBinning property.
        /// </summary>
        public int YBinning
        {
            get { return yBin.ActualValue; }
            set { yBin.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the ExposureSecs property.
        /// </summary>
        public double ExposureSecs
        {
            get { return exposure.ActualValue; }
            set { exposure.ActualValue = value; }
        }

        /// <summary>
        /// Gets whether the header holds a colour value.
        /// </summary>
        public bool HasColourValue
        {
            // Tells an unset flag apart from an explicit false.
            get { return isColour.HasValue; }
        }

        /// <summary>
        /// Set or get the IsColour property.
        /// </summary>
        public bool IsColour
        {
            get { return isColour.ActualValue; }
            set { isColour.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the DateObs property.
        /// </summary>
        public DateTime DateObs
        {
            get { return dateObs.ActualValue; }
            set { dateObs.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the BayOffX property.
        /// </summary>
        public int BayOffX
        {
            get { return bayOffX.ActualValue; }
            set { bayOffX.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the BayOffY property.
        /// </summary>
        public int BayOffY
        {
            get { return bayOffY.ActualValue; }
            set { bayOffY.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the Gain property.
        /// </summary>
        public ushort? Gain
        {
            get { return gain.ActualValue; }
            set { gain.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the Offset property.
        /// </summary>
        public ushort? Offset
        {
            get { return offset.ActualValue; }
            set { offset.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the Filter property.
        /// </summary>
        public ushort? Filter
        {
            get { return filter.ActualValue; }
            set { filter.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the SetTemp property.
        /// </summary>
        public double? SetTemp
        {
            get { return setTemp.ActualValue; }
            set { setTemp.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the CCDTemp property.
        /// </summary>
        public double? CCDTemp
        {
            get { return ccdTemp.ActualValue; }
            set { ccdTemp.ActualValue = value; }
        }

        /// <summary>
        /// Set or get the OtherItems property.
        /// </summary>
        public IArray<IFITSHeaderItemIO> OtherItems
        {
            get { return otherItems; }
        }
        #endregion
    }
}
