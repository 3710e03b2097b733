/*
 * Models an ordered list of capture rows, together with sequence-wide delay, repeat, type,
 * exposure-mode and save-location settings, and loads or saves them as XML. Rows are edited
 * through SmartAction commands that act on SelectedRow and find rows by ID rather than by
 * reference. LoadXML fills this existing object from a file and appends the file's rows. SaveXML
 * writes everything into sequenceDir, using a file name built from the sequence name and ID.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Linq;
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class Sequence : ArrayBase<ISequenceRow, SequenceRow>, ISequence
    {
        /// <summary>
        /// Default image folder under the user's Pictures folder, given to every new sequence.
        /// </summary>
        private static readonly string defaultImageSaveLocation = $"{Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)}/Dusk/Images";
        private string sequenceDir;
        /// <summary>
        /// A fresh Guid for each instance; it changes only when LoadXML reads a valid ID.
        /// </summary>
        private SmartHandler<Guid> id;

        public Sequence(string sequenceDir)
            : this(string.Empty, sequenceDir)
        {
        }

        /// <summary>
        /// Both delays draw from the exposure list that includes zero and start at zero.
        /// </summary>
        public Sequence(string name, string sequenceDir)
            : base(null)
        {
            this.sequenceDir = sequenceDir;

            id = new SmartHandler<Guid>(Guid.NewGuid());
            Name = new SmartHandler<string>(name);
            DelayBeforeStart = SmartRangeTimeSpan.CreateList(CameraExposureDefaults.ExposureValuesWithZero);
            DelayBeforeStart.Value!.Value = TimeSpan.FromSeconds(0);
            DelayBetweenExposures = SmartRangeTimeSpan.CreateList(CameraExposureDefaults.ExposureValuesWithZero);
            DelayBetweenExposures.Value!.Value = TimeSpan.FromSeconds(0);
            TotalRepeats = SmartRangeInt.CreateLinear(1, Int32.MaxValue, 1, 1);
            SeqType = new SmartHandler<SequenceType>(SequenceType.Sequential);
            ExposureMode = new SmartHandler<SequenceExposureMode>(SequenceExposureMode.Light);
            ImageSaveLocation = new IxsalinDirectory(defaultImageSaveLocation);
            DefaultImageName = new SmartHandler<string>("Image");

            Save = new SmartAction(() => SaveXML());

            SelectedRow = new SmartHandler<ISequenceRow?>(); // leave as a ? for null test
            AddRow = new SmartAction(() => OnAddRow());
            DeleteSelectedRow = new SmartAction(() => OnDeleteSelectedRow());
            ClearRows = new SmartAction(() => OnClearRows());
            MoveSelectedRowUp = new SmartAction(() => OnMoveSelectedRowUp());
            MoveSelectedRowDown = new SmartAction(() => OnMoveSelectedRowDown());
        }

        /// <summary>
        /// Names the new row from DefaultImageName and its future position; with DefaultImageName
        /// "Image" and 2 existing rows, the new row is "Image_3".
        /// </summary>
        private void OnAddRow()
        {
            Add(new SequenceRow($"{DefaultImageName.Value}_{Count + 1}"));
        }

        /// <summary>
        /// Removes the row whose ID matches the selection; the selection is cleared only if a row
        /// was actually removed.
        /// </summary>
        private void OnDeleteSelectedRow()
        {
            if (SelectedRow.Value == null)
                return;

            if (RemoveFirstOrDefault(row => row.ID.Value == SelectedRow.Value!.ID.Value))
                SelectedRow.ClearValue();
        }

        private void OnClearRows()
        {
            Clear();
        }

        /// <summary>
        /// Moves the row by removing it at the found index and reinserting it one place earlier, so
        /// index 2 becomes 1.
        /// </summary>
        private void OnMoveSelectedRowUp()
        {
            if (SelectedRow.Value == null)
                return;

            var row = Find(SelectedRow.Value!.ID.Value, out var index);
            if (row == null)
                return;

            // The first row has no row above it, so moving it up does nothing.
            if (index <= 0)
                return;
            RemoveAt(index, false);
            Insert(index - 1, row);
        }

        /// <summary>
        /// Same remove-and-reinsert as moving up, but the row goes back in at index + 1.
        /// </summary>
        private void OnMoveSelectedRowDown()
        {
            if (SelectedRow.Value == null)
                return;

            var row = Find(SelectedRow.Value!.ID.Value, out var index);
            if (row == null)
                return;

            RemoveAt(index, false);
            Insert(index + 1, row);
        }

        /// <summary>
        /// Linear scan by ID over the underlying array; returns null with index -1 when no row
        /// matches.
        /// </summary>
        private SequenceRow? Find(Guid id, out Int32 index)
        {
            var count = Count;
            for (var i = 0; i < count; i++)
            {
                var r = SimpleArray[i];
                if (r.ID.Value == id)
                {
                    index = i;
                    return r;
                }
            }
            index = -1;
            return null;
        }

        /// <summary>
        /// Reads with DTD processing prohibited and no XML resolver, so the parser resolves no
        /// external entities. A missing element throws at its ! access and lands in the general
        /// catch. Any fields and rows set before the failure stay set. Loaded rows are added after
        /// any rows already present. An unparsable ID or SequenceType keeps the current value,
        /// while the other fields throw on bad text.
        /// </summary>
        public void LoadXML(string filename)
        {
            // load a sequence from an xml file
            try
            {
                XDocument doc;
                using (var reader = XmlReader.Create(filename, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    doc = XDocument.Load(reader);
                }
                var info = doc.Element("Sequence")!.Element("Info");

                if (Guid.TryParse(info!.Element("ID")!.Value, out var loadedID))
                {
                    id.Value = loadedID;
                }

                Name.Value = info.Element("Name")!.Value;
                if (Enum.TryParse<SequenceType>(info.Element("SequenceType")!.Value, out var resultSequenceMode))
                {
                    SeqType.Value = resultSequenceMode;
                }
                DelayBeforeStart.Value!.Value = TimeSpan.Parse(info.Element("DelayBeforeStart")!.Value);
                DelayBetweenExposures.Value!.Value = TimeSpan.Parse(info.Element("DelayBetweenExposures")!.Value);
                TotalRepeats.Value!.Value = Int32.Parse(info.Element("TotalRepeats")!.Value);
                ImageSaveLocation.Path.Value = info.Element("ImageSaveLocation")!.Value;
                ExposureMode.Value = (SequenceExposureMode)Enum.Parse(typeof(SequenceExposureMode), info.Element("ExposureMode")!.Value);

                foreach (var r in doc.Descendants("Row"))
                {
                    // Row fields are read back from the element names SaveXML writes, and the
                    // saved ID string is passed to the SequenceRow constructor.
                    string id = r.Element("ID")!.Value;
                    bool on = Convert.ToBoolean(r.Element("On")!.Value);
                    string filename2 = r.Element("Filename")!.Value;
                    string script = r.Element("Script")!.Value;
                    TimeSpan exposureTime = TimeSpan.Parse(r.Element("ExposureTime")!.Value);
                    int binning = Convert.ToInt32(r.Element("Binning")!.Value);
                    int fw = Convert.ToInt32(r.Element("FilterWheel")!.Value);
                    Add(new SequenceRow(id, on, filename2, script, exposureTime, binning, fw));
                }
            }
            catch (FileNotFoundException e)
            {
                DebugReporter.WriteMessage($"No file found\n\t{e}");
            }
            catch (Exception e)
            {
                DebugReporter.WriteMessage($"while loading seuqences no root element was found in {filename}\n\t{e}");
            }
        }

        /// <summary>
        /// TimeSpan.ToString writes the invariant constant format that TimeSpan.Parse in LoadXML
        /// reads back. The file goes to sequenceDir as Name_ID.xml; a sequence named M31 is saved
        /// as M31_, then its Guid, then .xml. Because the name is part of the path, renaming a
        /// sequence saves to a new file instead of replacing the old one.
        /// </summary>
        private void SaveXML()
        {
            // save a sequence, to an xml file
            var doc = new XDocument();
            doc.Add(new XElement("Sequence",
                        new XElement("Info",
                            new XElement("ID", ID.Value),
                            new XElement("Name", Name.Value),
                            new XElement("SequenceType", SeqType.Value),
                            new XElement("DelayBeforeStart", DelayBeforeStart.Value!.Value.ToString()),
                            new XElement("DelayBetweenExposures", DelayBetweenExposures.Value!.Value.ToString()),
                            new XElement("TotalRepeats", TotalRepeats.Value!.Value),
                            new XElement("ImageSaveLocation", ImageSaveLocation.Path.Value),
                            new XElement("ExposureMode", ExposureMode.Value.ToString())),
                        new XElement("Rows",
                            from x in Rows
                            select new XElement("Row",
                                new XElement("ID", x.ID.Value.ToString()),
                                new XElement("On", x.On.Value.ToString()),
                                new XElement("Filename", x.Filename.Value),
                                new XElement("Script", x.Script.Value),
                                new XElement("ExposureTime", x.ExposureTime.Value!.Value.ToString()),
                                new XElement("Binning", x.Binning.Value!.Value.ToString()),
                                new XElement("FilterWheel", x.FilterWheel.Value!.Value.ToString()
                                )))));
            doc.Save(Path.Combine(sequenceDir, $"{Name.Value}_{ID.Value}.xml"));
        }

        public override string ToString()
        {
            return Name.Value!;
        }

        public ISmartHandler<Guid> ID => id;
        public ISetableSmartHandler<string> Name { get; private set; }
        public ISmartRangeTimeSpan DelayBeforeStart { get; private set; }
        public ISmartRangeTimeSpan DelayBetweenExposures { get; private set; }
        public ISmartRangeInt TotalRepeats { get; private set; }
        public ISetableSmartHandler<SequenceType> SeqType { get; private set; }
        public ISetableSmartHandler<SequenceExposureMode> ExposureMode { get; private set; }
        public IIxsalinDirectory ImageSaveLocation { get; private set; }
        /// <summary>
        /// Rows is this object itself, exposed through the array interface.
        /// </summary>
        public IArray<ISequenceRow> Rows => this;
        public ISetableSmartHandler<ISequenceRow?> SelectedRow { get; private set; }
        public ISetableSmartHandler<string> DefaultImageName { get; private set; }
        public ISmartAction AddRow { get; private set; }
        public ISmartAction DeleteSelectedRow { get; private set; }
        public ISmartAction ClearRows { get; private set; }
        public ISmartAction MoveSelectedRowUp { get; private set; }
        public ISmartAction MoveSelectedRowDown { get; private set; }
        public ISmartAction Save { get; private set; }
    }
}
