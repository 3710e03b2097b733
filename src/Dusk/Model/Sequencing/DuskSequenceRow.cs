/*
 * One row of a sequence: an on/off flag, exposure time, binning and filter-wheel position
 * controls, an output file name and a script. Exposure and binning pick from fixed value tables
 * built once by the static constructor. The filter-wheel control is a linear range starting at 1
 * and sized by a position count. A static IDCounter hands out row IDs: constructors that create
 * rows pre-increment it, while the settings-file constructor keeps the stored ID and only raises
 * the counter to it.
 */
using Ixsalin.Core;

namespace Dusk.Model.Sequencing
{
    public class DuskSequenceRow : IDuskSequenceRow
    {
        /// <summary>
        /// Base exposure table of 48 values, from 0.001 up to 120.
        /// </summary>
        private static IArray<double> exposureValues;
        /// <summary>
        /// Table used by every row's exposure control: the 48 base values followed by 69 longer
        /// ones up to 3600, 117 in all.
        /// </summary>
        private static IArray<double> longExposureValues;
        private static IArray<double> binningValues;
        private RangeValueControlLinearMinMax filterWheel;

        public int ID { get; }
        public string Filename { get; set; }

        public ISetableSmartHandler<bool> On { get; set; }
        public IRangeValueControl Binning { get; }
        public IRangeValueControl ExposureTime { get; }
        public RangeValueControlLinearMinMax FilterWheel { get { return filterWheel; } }
        /// <summary>
        /// Filter value as read from a settings file; it is 0 for rows built by the other
        /// constructors.
        /// </summary>
        public double SavedFWValue { get; }
        public string Script { get; set; }

        /// <summary>
        /// Last ID handed out; DuskSequenceManager.SetCurrentSequence resets it to 0.
        /// </summary>
        internal static int IDCounter;

        static DuskSequenceRow()
        {
            var exVals = new SimpleArray<double>();
            exVals.Add(0.001);
            exVals.Add(0.005);
            exVals.Add(0.01);
            exVals.Add(0.05);
            exVals.Add(0.1);
            exVals.Add(0.5);
            exVals.Add(1);
            // Running value shared by all the loops below, so each loop continues from where the
            // one before it ended.
            double count = 1;

            // 18 steps of 0.5 give 1.5 to 10. Then 10 steps of 1 give 11 to 20, 6 steps of 5 give
            // 25 to 50, and 7 steps of 10 give 60 to 120.
            for(int i = 0; i < 18; i++)
            {
                count = count + 0.5;
                exVals.Add(count);
            }

            for (int i = 0; i < 10; i++)
            {
                count = count + 1;
                exVals.Add(count);
            }

            for (int i = 0; i < 6; i++)
            {
                count = count + 5;
                exVals.Add(count);
            }

            for (int i = 0; i < 7; i++)
            {
                count = count + 10;
                exVals.Add(count);
            }
            exposureValues = exVals;

            SimpleArray<double> longExposureVals = new SimpleArray<double>();
            // Copied, not shared, so extending the long table leaves exposureValues unchanged.
            foreach (var value in exposureValues)
            {
                longExposureVals.Add(value);
            }
            // count still holds 120, so 9 steps of 20 give 140 to 300, 10 of 30 give 330 to 600,
            // and 50 of 60 give 660 to 3600.
            for (int i = 0; i < 9; i++)
            {
                count = count + 20;
                longExposureVals.Add(count);
            }
            for (int i = 0; i < 10; i++)
            {
                count = count + 30;
                longExposureVals.Add(count);
            }
            for (int i = 0; i < 50; i++)
            {
                count = count + 60;
                longExposureVals.Add(count);
            }

            longExposureValues = longExposureVals;

            binningValues = new RawArray<double>(new double[] { 1, 2, 4, 8 });
        }


        /// <summary>
        /// creates a Sequence row with default values
        /// </summary>
        /// <param name="fwNmrPositions"> Number of filterWheel positions </param>
        public DuskSequenceRow(int fwNmrPositions)
        {
            // Pre-increment: after a reset to 0, the first row gets ID 1 and the default file name
            // Image_1.
            ID = IDCounter = IDCounter + 1;


            On = new SmartHandler<bool>(true);
            // Defaults are exposure value 1, binning 4 and filter position 1.
            ExposureTime = new RangeValueControlSetValues(longExposureValues, 1);
            Binning = new RangeValueControlSetValues(binningValues, 4);
            filterWheel = new RangeValueControlLinearMinMax(1, fwNmrPositions, 1, 1);
            SavedFWValue = 0;
            Filename = string.Format("Image_{0}", ID);
            Script = string.Empty;

        }

        /// <summary>
        /// creates a sequence row from settings file
        /// </summary>
        public DuskSequenceRow(bool On, int ID, string Filename, string script, double ExposureTime, double Binning, double FilterWheel, int fwNmrPositions)
        {
            this.ID = ID;
            this.On = new SmartHandler<bool>(On);
            this.ExposureTime = new RangeValueControlSetValues(longExposureValues, ExposureTime);
            this.Binning = new RangeValueControlSetValues(binningValues, Binning);
            filterWheel = new RangeValueControlLinearMinMax(1, fwNmrPositions, 1, FilterWheel);
            // The raw filter value from the file is kept apart from the control, whose range is
            // built from fwNmrPositions.
            SavedFWValue = FilterWheel;
            this.Filename = Filename;
            this.Script = script;

            // Only raises the counter. Loading rows with IDs 3 and then 7 leaves it at 7, so the
            // next new row gets 8.
            if (ID > IDCounter) { IDCounter = ID; }
        }

        /// <summary>
        /// clone constructor
        /// </summary>
        /// <param name="row">DuskSequencerow to clone</param>
        public DuskSequenceRow(DuskSequenceRow row, int fwMax)
        {
            // A clone gets a new ID and file name rather than the source's; on/off, exposure,
            // binning, filter position and script are copied.
            ID = IDCounter = IDCounter + 1;

            On = new SmartHandler<bool>(row.On.Value);
            ExposureTime = new RangeValueControlSetValues(longExposureValues, row.ExposureTime.Value);
            Binning = new RangeValueControlSetValues(binningValues, row.Binning.Value);
            filterWheel = new RangeValueControlLinearMinMax(1, fwMax, 1, row.FilterWheel.Value);

            SavedFWValue = 0;
            Script = row.Script;
            Filename = string.Format("Image_{0}", ID);

        }

        /// <summary>
        /// creates a filled sequence row for the add multiple rows feature
        /// </summary>
        public DuskSequenceRow(bool On, double ExposureTime, double Binning, double FilterWheel, int fwNmrPositions)
        {
            // Script is not assigned in this constructor, so it stays null.
            ID = IDCounter = IDCounter + 1;

            this.On = new SmartHandler<bool>(On);

            this.ExposureTime = new RangeValueControlSetValues(longExposureValues, ExposureTime);
            this.Binning = new RangeValueControlSetValues(binningValues, Binning);

            filterWheel = new RangeValueControlLinearMinMax(1, fwNmrPositions, 1, FilterWheel);
            SavedFWValue = 0;

            Filename = string.Format("Image_{0}", ID);
        }
        

        /// <summary>
        /// creates a new sequence row with the default values
        /// </summary>
        public DuskSequenceRow(bool on)
        {
            ID = IDCounter = IDCounter + 1;

            On = new SmartHandler<bool>(on);
            ExposureTime = new RangeValueControlSetValues(longExposureValues, 0.01);
            Binning = new RangeValueControlSetValues(binningValues, 4);
            // The filter range is fixed at 5 positions here rather than taken from a count, and
            // exposure starts at 0.01.
            filterWheel = new RangeValueControlLinearMinMax(1, 5, 1, 1);

            SavedFWValue = 0;

            Filename = string.Format("Image_{0}", ID);
        }

        public void UpdateFW(int max)
        {
            // Resizes the filter-wheel range to start at 1 and end at max; the other row settings
            // are untouched.
            filterWheel.SetMinMax(1, max, -1, true);
        }
    }
}
