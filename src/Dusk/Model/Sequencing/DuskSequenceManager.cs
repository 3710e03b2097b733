/*
 * Keeps the list of acquisition sequences and which one is current. It stores each sequence as an
 * XML file named after it in the Settings/Sequences folder under the app data directory. At
 * construction that folder can be loaded, and the first loaded sequence (or a fresh unsaved one)
 * becomes current through the CurrentSequence holder. Creating, saving, deleting and switching all
 * work on that holder. Saving adds the current sequence to the list only when no listed sequence
 * shares its name. The smart actions wrap these methods for the UI, and Save and Set Default are
 * enabled only while the current sequence has rows.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Image;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using System.Xml.Linq;
using System.IO;

namespace Dusk.Model.Sequencing
{
    public partial class DuskSequenceManager : BaseSimpleUpdatable, IDuskSequenceManager
    {
        /// <summary>
        /// Full path of the XML file that stores the default image save location;
        /// SetDefaultImageSaveLocationXML overwrites it.
        /// </summary>
        private string imageSaveLocationSetting;
        /// <summary>
        /// Filter wheel handed to sequences created here; its NmrPosition also sets the position
        /// range of rows loaded from XML.
        /// </summary>
        private IFilterWheel fw;
        /// <summary>
        /// App data directory from Tools.GetDataDir; every settings and sequence path is built by
        /// appending to it.
        /// </summary>
        private readonly string dataDir;
        /// <summary>
        /// Known sequences. The current sequence need not be in this list: a fresh sequence made
        /// when nothing loads, or after the last one is deleted, stays out until it is saved.
        /// </summary>
        private readonly SimpleArray<DuskSequence> sequences;

        /// <summary>
        /// Sequence that was current before the latest SetCurrentSequence(DuskSequence) call; the
        /// string overload does not update it.
        /// </summary>
        public DuskSequence LastSequence { get; set; }
        public ISmartHandler<DuskSequenceHolder> CurrentSequence { get; set; }

        public ISmartAction AddRowAction { get; }
        public ISmartAction SaveSequenceAction { get; }
        public ISmartAction SetImageSaveLocationAction { get; }
        public ISmartAction SetDefaultSequenceAction { get; }
        public ISmartAction ClearRowsAction { get; }
        public ISmartAction NewSequenceAction { get; }

        public IArray<DuskSequence> Sequences { get { return sequences; } }
        internal string ImageSaveLocationSettings { get { return imageSaveLocationSetting; } }

        public DuskSequenceManager(string appName, IFilterWheel filterWheel, bool loadDefaults = true)
        {
            sequences = new SimpleArray<DuskSequence>();

            CurrentSequence = CreateSetableSmartHandler(new DuskSequenceHolder());
            fw = filterWheel;

            dataDir = Tools.GetDataDir(appName, false);
            imageSaveLocationSetting = dataDir + "/Settings/default_image_save_location.xml";

            // With loadDefaults false nothing is read from disk, so a new empty sequence becomes
            // current.
            if (loadDefaults)
            {
                LoadSequences();
            }

            // Load order follows Directory.GetFiles, so the sequence that starts as current is
            // whichever file it returned first.
            if (sequences.Count == 0)
            {
                CurrentSequence.Value.Set(new DuskSequence(fw));
            }
            else
            {
                CurrentSequence.Value.Set(sequences[0]);
            }


            // True while the current sequence has at least one row; only the save and set-default
            // actions depend on it.
            var canClear = CreateSmartBoolHandler(CurrentSequence.Value.Rows, rows => rows.Count > 0);

            // Adding rows, clearing, picking the image location and creating sequences are passed
            // true, unlike save and set-default, which follow canClear.
            AddRowAction = CreateSmartAction(() => CurrentSequence.Value.AddRow(), true);
            SaveSequenceAction = CreateSmartAction(SaveCurrentSequence, canClear);
            SetImageSaveLocationAction = CreateSmartAction(SetImageSaveLocation, true);
            SetDefaultSequenceAction = CreateSmartAction(SetDefaultSequence, canClear);
            ClearRowsAction = CreateSmartAction(ClearRows, true);
            NewSequenceAction = CreateSmartAction(() => CreateNewSequence(), true);
        }

        /// <summary>
        /// Creates a new sequence. The old one is kept, just not selected. 
        /// </summary>
        /// <returns>The created sequence.</returns>
        public IDuskSequence CreateNewSequence(string name = "")
        {
            // Names longer than 15 characters are rejected by returning null, not by throwing;
            // Count() here counts characters through LINQ.
            if (name.Count() > 15) { return null; }

            // The duplicate check is exact and case-sensitive and throws ArgumentException, so
            // callers must handle both null and this exception.
            foreach (DuskSequence seq in Sequences)
            {
                if (name == seq.Name.Value) { throw new ArgumentException("A sequence with the name " + name + " already exists."); }
            }

            DuskSequence tempSeq;

            // A blank or whitespace name uses the constructor that receives the sequence list
            // instead of a name.
            if (string.IsNullOrWhiteSpace(name))
            {
                tempSeq = new DuskSequence(sequences, fw);
            }
            else
            {
                tempSeq = new DuskSequence(name, fw);
            }
            // The new sequence is made current first, so the save below adds it to the list and
            // writes its XML file at once.
            SetCurrentSequence(tempSeq);
            SaveCurrentSequence();

            return tempSeq;
        }

        /// <summary>
        /// Removes the given sequence and its file, then makes the first remaining sequence
        /// current, or a new unsaved one if none remain. This switch happens even when the deleted
        /// sequence was not the current one.
        /// </summary>
        public void DeleteSequence(DuskSequence seq)
        {
            sequences.Remove(seq);
            Tools.DeleteFile(dataDir + "/Settings/Sequences/" + seq.Name.Value + ".xml");

            if (sequences.Count > 0)
            {
                SetCurrentSequence(sequences[0]);
            }
            else
            {
                SetCurrentSequence(new DuskSequence(fw));
            }

            // List listeners are notified only after the current sequence has already switched.
            sequences.FireUpdated();
        }

        public void DeleteCurrentSequence()
        {
            sequences.Remove(CurrentSequence.Value.Value);
            // The file name is read from the current sequence before SetCurrentSequence below
            // replaces it; doing the switch first would delete the wrong file.
            Tools.DeleteFile(dataDir + "/Settings/Sequences/" + CurrentSequence.Value.Value.Name.Value + ".xml");

            if (sequences.Count > 0)
            {
                SetCurrentSequence(sequences[0]);
            }
            else
            {
                SetCurrentSequence(new DuskSequence(fw));
            }

            sequences.FireUpdated();
        }

        public void ClearRows()
        {
            CurrentSequence.Value.ClearRows();
        }

        public void AddMultipleRows(int numRows, double ExposureTime, double Binning, double FilterWheel, int fwNmrPositions)
        {
            CurrentSequence.Value.AddMultipleRows(numRows, ExposureTime, Binning, FilterWheel, fwNmrPositions);
        }


        #region XML stuff
        /// <summary>
        /// A missing Sequences folder leaves the list empty, so the constructor falls back to a new
        /// sequence.
        /// </summary>
        private void LoadSequences()
        {
            string sequencesDir = dataDir + "/Settings/Sequences";
            if (Directory.Exists(sequencesDir))
            {

                foreach (string file in Directory.GetFiles(sequencesDir, "*.xml"))
                {
                    LoadSequenceXML(file);
                }
            }
        }

        private void LoadSequenceXML(string filename)
        {
            try
            {
                // The sequence name comes from the file name, not from anything inside the XML.
                DuskSequence tempSeq = new DuskSequence(Path.GetFileNameWithoutExtension(filename), fw);
                XDocument xmlSeq = XDocument.Load(filename);
                XElement info = xmlSeq.Element("Sequence").Element("Info");

                SequenceType seqType;
                // SequenceType text that doesn't parse leaves seqType at its default value instead
                // of failing the load.
                Enum.TryParse<SequenceType>(info.Element("SequenceType").Value, out seqType);
                tempSeq.SeqType.Value = seqType;

                // Int32.Parse throws on missing or malformed values. The catch below then drops
                // the whole file, because the sequence is only added to the list at the end.
                tempSeq.DelayBeforeStart.Value = Int32.Parse(info.Element("DelayBeforeStart").Value);
                tempSeq.DelayBetweenExposures.Value = Int32.Parse(info.Element("DelayBetweenExposures").Value);
                tempSeq.TotalRepeats.Value = Int32.Parse(info.Element("TotalRepeats").Value);

                tempSeq.ImageSaveLocation.Path.Value = info.Element("ImageSaveLocation").Value;

                // Descendants finds Row elements at any depth, which matches the Rows/Row nesting
                // that SaveSequenceXML writes.
                foreach (XElement row in xmlSeq.Descendants("Row"))
                {
                    int ID = Convert.ToInt32(row.Element("ID").Value);
                    bool On = Convert.ToBoolean(row.Element("On").Value);
                    string Filename = row.Element("Filename").Value;
                    string Script = row.Element("Script").Value;

                    double ExposureTime = Convert.ToDouble(row.Element("ExposureTime").Value);
                    double Binning = Convert.ToDouble(row.Element("Binning").Value);
                    double FilterWheel = Convert.ToDouble(row.Element("FilterWheel").Value);
                    // This constructor keeps the saved ID and raises DuskSequenceRow.IDCounter to
                    // it. The filter range comes from the wheel's current position count, not from
                    // the file.
                    tempSeq.AddRow(new DuskSequenceRow(On, ID, Filename, Script, ExposureTime, Binning, FilterWheel, fw.NmrPosition.Value));
                }
                sequences.Add(tempSeq, true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates the Sequences folder if needed and registers the current sequence when no listed
        /// sequence has its name, then writes its file.
        /// </summary>
        public void SaveCurrentSequence()
        {
            if (!Directory.Exists(dataDir + "/Settings/Sequences"))
            {
                Tools.CreateDirectory(dataDir + "/Settings/Sequences", false);
            }

            // Matching is by name, not reference. A different object with an existing name is not
            // added, but its XML still overwrites that name's file.
            if (sequences.FirstOrDefault(i => i.Name.Value == CurrentSequence.Value.Name.Value) == null)
            {
                sequences.Add(CurrentSequence.Value.Value, true);
            }

            SaveSequenceXML();
        }

        private void SaveSequenceXML()
        {
            // Writes an Info block of sequence settings and a Rows block with one Row per row; the
            // element names must match those LoadSequenceXML reads.
            var xmlSeq = new XDocument(new XElement("Sequence",
                    new XElement("Info",
                        new XElement("SequenceType", CurrentSequence.Value.SeqType.Value),
                        new XElement("DelayBeforeStart", CurrentSequence.Value.DelayBeforeStart.Value),
                        new XElement("DelayBetweenExposures", CurrentSequence.Value.DelayBetweenExposures.Value),
                        new XElement("TotalRepeats", CurrentSequence.Value.TotalRepeats.Value),
                        new XElement("ImageSaveLocation", CurrentSequence.Value.ImageSaveLocation.Path.Value)
                    ),
                    new XElement("Rows", from x in CurrentSequence.Value.Rows
                                         select new XElement("Row",
                                                     new XElement("ID", x.ID.ToString()),
                                                     new XElement("On", x.On.Value.ToString()),
                                                     new XElement("Filename", x.Filename),
                                                     new XElement("Script", x.Script),
                                                     new XElement("ExposureTime", x.ExposureTime.Value.ToString()),
                                                     new XElement("Binning", x.Binning.Value.ToString()),
                                                     new XElement("FilterWheel", x.FilterWheel.Value.ToString())
                                                 )
                                )
                                                     ));

            // Saving replaces any existing file of the same name.
            xmlSeq.Save(dataDir + "/Settings/Sequences/" + CurrentSequence.Value.Name.Value + ".xml");
        }

        public void SetCurrentSequence(DuskSequence sequence)
        {
            LastSequence = CurrentSequence.Value.Value;
            CurrentSequence.Value.Set(sequence);
            // Resets the row ID counter, so rows created after a switch are numbered from 1 again.
            DuskSequenceRow.IDCounter = 0;
        }

        public void SetCurrentSequence(string sequence)
        {
            // Does nothing when the named sequence is already current, and nothing changes if no
            // name matches. Unlike the other overload, it neither sets LastSequence nor resets
            // IDCounter.
            if (CurrentSequence.Value.Value.Name.Value == sequence) { return; }

            foreach (DuskSequence seq in sequences)
            {
                if (sequence == seq.Name.Value)
                {
                    CurrentSequence.Value.Set(seq);
                }
            }
        }

        public IDuskSequence AddSequence()
        {
            // The parameterless DuskSequence constructor is given no filter wheel, unlike the
            // sequences built elsewhere in this class.
            var seq = new DuskSequence();
            sequences.Add(seq, true);
            SetCurrentSequence(sequences.Last);
            return seq;
        }

        public IDuskSequence AddSequence(DuskSequence seq)
        {
            sequences.Add(seq, true);
            SetCurrentSequence(sequences.Last);
            return seq;
        }

        private void SetImageSaveLocation()
        {
            // Opens a panel that can pick only directories. RunModal returns 1 when the user
            // confirms, and any other result leaves the settings untouched.
            var dialog = NSOpenPanel.OpenPanel;
            dialog.CanChooseFiles = false;
            dialog.CanChooseDirectories = true;

            if (dialog.RunModal() == 1)
            {
                var url = dialog.Urls[0];
                if (url != null)
                {
                    // The URL's ToString() text is what gets stored as the path.
                    SetDefaultImageSaveLocation(url.ToString());
                }
            }
        }

        /// <summary>
        /// The path is written to the default-image-location settings file, then the current
        /// sequence's XML is written again.
        /// </summary>
        public void SetDefaultImageSaveLocation(string path)
        {
            SetDefaultImageSaveLocationXML(path);
            // The rewritten sequence file carries the sequence's own ImageSaveLocation.Path, which
            // this method does not change.
            SaveSequenceXML();
        }

        private void SetDefaultImageSaveLocationXML(string path)
        {
            // The settings file holds a single Path element and is overwritten each time.
            var xmlSeq = new XDocument(new XElement("Path", path));
            xmlSeq.Save(imageSaveLocationSetting);
        }
        #endregion
    }
}
