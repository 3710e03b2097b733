/*
 * Maintains the view model for a sequence editor and runner, keeping bindable collections, texts,
 * progress values and button images in step with a sequence manager and a sequencer. The Update
 * methods reconcile state rather than rebuild it: each compares the current count of sequences or
 * rows against what the view last held and applies one add, remove or reorder step. Text
 * properties are plain auto properties, so each Update…Text method assigns the text and then
 * raises the change by name. The start/stop button is one holder whose target action and image are
 * swapped as the sequencer moves between Idle and Running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixsalin.Core.VM;
using Ixsalin.Core;
using Ixsalin.Image;
using Dusk.Model.Sequencing;
using Dusk.Core.Model;

namespace Dusk.Core.VM
{
    public class DuskSequencerVM : IxsalinWindowVMBase
    {
        /// <summary>
        /// Backs NewSequenceName; UpdateSequences empties it once a new sequence shows up in the
        /// manager, so the entry field is ready for the next name.
        /// </summary>
        public SmartHandler<string> newSequenceName;
        public ISmartRangeInt totalRepeats;

        readonly IDuskSequenceManager manager;
        readonly IDuskSequencer sequencer;

        /// <summary>
        /// Number of rows Data held after the last reconcile. UpdateRows compares it with the
        /// manager's row count to tell an added row from a removed or reordered one, and
        /// UpdateSequence resets it when the whole list is rebuilt.
        /// </summary>
        int lastRowCount;

        public string ComboCurrentSequence
        {
            get { return comboCurrentSequence.Value; }
            set { comboCurrentSequence.Value = value; }
        }

        public string NewSequenceName
        {
            get { return newSequenceName.Value; }
            set { newSequenceName.Value = value; }
        }

        public ObservableCollection<SequenceRowVM> Data
        {
            get;
            set;
        }

        public ObservableCollection<string> ComboSequences
        {
            get;
            private set;
        }

        /// <summary>
        /// These text setters raise no notification themselves; UpdateCurrentSeqText,
        /// UpdateCurrentRowText and UpdateProgressText call FireChange after assigning.
        /// </summary>
        public string CurrentSequenceText
        {
            get;
            set;
        }

        public string CurrentRowText
        {
            get;
            set;
        }

        public string SequencerStateText
        {
            get;
            set;
        }

        public ISmartAction Add
        {
            get;
        }

        public ISmartAction AddCopy
        {
            get;
        }

        public ISmartAction Save
        {
            get;
        }

        public ISmartAction Delete
        {
            get;
        }

        public ISmartAction Clear
        {
            get;
        }

        public ISmartAction Start
        {
            get;
        }

        /// <summary>
        /// Returns the holder rather than a fixed action, because UpdateProgress retargets it to
        /// Start or Stop as the sequencer state changes.
        /// </summary>
        public ISmartAction StartStop
        {
            get { return startStop; }
        }

        public ISmartAction Pause
        {
            get;
        }

        public ISmartAction Stop
        {
            get;
        }

        public ISmartAction NewSequence
        {
            get;
        }

        public ISmartAction SetImageSaveLocation
        {
            get;
        }

        public string ImageSaveLocation
        {
            get
            {
                return sequencer.ImageSaveLocation.GetShortDirName();
            }
        }

        public ISetableSmartHandler<DuskSequence> CurrentSequence
        {
            get;
            private set;
        }

        public List<SequenceType> SequenceTypes
        {
            get;
            set;
        }
        public ISmartRangeInt TotalRepeats
        {
            get
            {
                return totalRepeats;
            }
        }

        public ISetableSmartHandler<SequenceType> SelectedSequenceType
        {
            get;
            set;
        }

        public ISmartRangeInt DelayBeforeStart
        {
            get;
        }

        public ISmartRangeInt DelayBetweenExposures
        {
            get;
        }

        /// <summary>
        /// Advances the shared counter i only for sequential sequences, and IncreaseGroupedProgress
        /// does the same only for grouped ones. The post-increment reports the old value, so with
        /// maxProgress 4 successive calls report 0, 0.25, 0.5 and 0.75.
        /// </summary>
        private void IncreaseSeqProgress()
        {
            if(CurrentSequence.Value.SeqType.Value == SequenceType.Sequential)
                UpdateStruct(ref currentProgress, (i++ / (double)maxProgress), "CurrentProgress");
        }
        private void IncreaseGroupedProgress()
        {
            if (CurrentSequence.Value.SeqType.Value == SequenceType.Grouped)
                UpdateStruct(ref currentProgress, (i++ / (double)maxProgress), "CurrentProgress");
        }

        /// <summary>
        /// Progress step counter shared by both Increase methods; it is reset to 0 when the
        /// sequencer returns to Idle.
        /// </summary>
        int i;

        /// <summary>
        /// Idle resets progress to 0 of 1 and points the button at Start. Running points it at
        /// Stop. Any other state leaves progress and the button as they were.
        /// </summary>
        private void UpdateProgress()
        {
            switch (sequencer.State.Value)
            {
                case SequencerState.Idle:
                    UpdateStruct(ref currentProgress, 0, "CurrentProgress");
                    UpdateStruct(ref maxProgress, 1, "MaxProgress");

                    i = 0;
                    startStop.SetAction(Start);
                    StartStopImage = ButtonImageManager.GetButton(ButtonType.ExposureStart);
                    break;
                case SequencerState.Running:
                    startStop.SetAction(Stop);
                    StartStopImage = ButtonImageManager.GetButton(ButtonType.ExposureStop);
                    break;
            }
        }

        SmartHandler<string> comboCurrentSequence;

        Ixsalin.Image.IFilterWheel fw;

        void UpdateProgressText()
        {
            SequencerStateText = sequencer.RowState.Value.ToString();
            FireChange("SequencerStateText");
        }

        /// <summary>
        /// Limits each row's filter wheel range to 1 through the wheel's position count, then
        /// restores the row's saved position only when it still fits. For example, a saved 6 on a
        /// 5-position wheel is not reapplied. FireUpdated is raised for every row either way.
        /// </summary>
        private void UpdateFWs()
        {
            foreach (var item in Data)
            {
                item.Row.FilterWheel.SetMinMax(1, fw.NmrPosition.Value);
                if(item.Row.SavedFWValue <= fw.NmrPosition.Value)
                    item.Row.FilterWheel.SetValue(item.Row.SavedFWValue);
                item.Row.FilterWheel.FireUpdated();
            }
        }

        /// <summary>
        /// Handles one change per call. When the manager has more sequences, its last one is
        /// appended and selected. When it has fewer, the first combo entry with no matching manager
        /// name is removed and the first remaining entry is selected. The loop breaks right after
        /// Remove, because changing an ObservableCollection during its own foreach throws on the
        /// next step.
        /// </summary>
        private void UpdateSequences()
        {
            if (manager.Sequences.Count > ComboSequences.Count)
            {
                ComboSequences.Add(manager.Sequences.Last.Name.Value);
                newSequenceName.Value = string.Empty;
                comboCurrentSequence.Value = ComboSequences.Last();
            }
            else if (manager.Sequences.Count < ComboSequences.Count)
            {
                foreach (var item in ComboSequences)
                {
                    bool b = false;
                    foreach (var current in manager.Sequences)
                    {
                        if (item == current.Name.Value)
                        {
                            b = true;
                            break;
                        }
                    }
                    if (b == false)
                    {
                        ComboSequences.Remove(item);
                        if (ComboSequences.Count <= 0)
                            break;
                        ComboCurrentSequence = ComboSequences[0];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A switch of sequence is checked first, so a different sequence is rebuilt in full rather
        /// than diffed against the old rows. After that, a larger count appends the manager's last
        /// row, and a smaller count removes the entry whose ID matches LastIdDeleted.
        /// </summary>
        private void UpdateRows()
        {
            if (manager.CurrentSequence.Value.Value != manager.LastSequence)
            {
                manager.LastSequence = manager.CurrentSequence.Value.Value;
                UpdateSequence();
                UpdateCurrentRowText();
            }
            else if (lastRowCount < manager.CurrentSequence.Value.Rows.Count)
            {
                Data.Add(new SequenceRowVM(manager.CurrentSequence.Value.Rows.Last, manager.CurrentSequence.Value, ButtonImageManager));
                UpdateCurrentRowText();
            }
            else if (lastRowCount > manager.CurrentSequence.Value.Rows.Count)
            {
                Data.Remove(Data.First(x => { return x.Row.ID == manager.CurrentSequence.Value.LastIdDeleted.Value; }));
                UpdateCurrentRowText();
            }
            else if (lastRowCount == manager.CurrentSequence.Value.Rows.Count)
            {
                // With equal counts, entries are brought into order by swapping a mismatched
                // position with the next one. For example, manager [A,C,B] against Data [A,B,C]
                // mismatches at 1, swaps 1 and 2, and gives [A,C,B].
                for (int i = 0; i < manager.CurrentSequence.Value.Rows.Count; i++)
                {
                    if (manager.CurrentSequence.Value.Rows[i] != Data[i].Row)
                    {
                        Data.Swap(i, i + 1);
                    }

                }
            }
            // Recorded after every branch, so the next call diffs against the rows now shown.
            lastRowCount = manager.CurrentSequence.Value.Rows.Count;
        }

        /// <summary>
        /// Rebuilds Data from scratch and counts lastRowCount up with it. SelectedSequenceType is
        /// then replaced with the sequence's own SeqType handler, so the type selector edits that
        /// sequence directly.
        /// </summary>
        private void UpdateSequence()
        {
            Data.Clear();
            lastRowCount = 0;
            foreach (var item in manager.CurrentSequence.Value.Rows)
            {
                Data.Add(new SequenceRowVM(item, manager.CurrentSequence.Value, ButtonImageManager));
                lastRowCount++;
            }
            UpdateCurrentRowText();
            UpdateCurrentSeqText();
            SelectedSequenceType = manager.CurrentSequence.Value.SeqType;
        }

        private void UpdateCurrentSeqText()
        {
            // Produces, for example, "Sequence 2 of 5" from the sequencer's current repeat and the
            // sequence's total repeats.
            CurrentSequenceText = string.Format("Sequence {0} of {1}", sequencer.CurrentRepeat.Value, CurrentSequence.Value.TotalRepeats.Value);
            FireChange("CurrentSequenceText");
        }

        private void UpdateTotalSeq()
        {
            // Copies the sequence's repeat total into the bound range value, then refreshes the
            // repeat text that shows it.
            TotalRepeats.Value.Value = CurrentSequence.Value.TotalRepeats.Value;
            UpdateCurrentSeqText();
        }

        private void UpdateCurrentRowText()
        {
            // The total comes from Data.Count, so the text is refreshed after every row add or
            // remove. For example, "Row 3 of 7".
            CurrentRowText = string.Format("Row {0} of {1}", sequencer.CurrentRowNumber.Value, Data.Count);
            FireChange("CurrentRowText");
        }

        /// <summary>
        /// Offers two type choices. SelectedSequenceType starts as a separate handler seeded from
        /// the current sequence, and its listener writes each selection back into the sequence's
        /// SeqType.
        /// </summary>
        private void SetSequenceTypes()
        {
            SequenceTypes = new List<SequenceType>();
            SequenceTypes.Add(SequenceType.Sequential);
            SequenceTypes.Add(SequenceType.Grouped);

            SelectedSequenceType = new SmartHandler<SequenceType>(CurrentSequence.Value.SeqType.Value);
            AddListen(SelectedSequenceType, () =>
            {
                CurrentSequence.Value.SeqType.Value = SelectedSequenceType.Value;
            });
        }


        /// <summary>
        /// These setters only assign the field; updates the view should see go through UpdateStruct
        /// with the property name.
        /// </summary>
        public double MaxProgress
        {
            get
            {
                return maxProgress;
            }
            set
            {
                maxProgress = value;
            }
        }
        double maxProgress;
        public double CurrentProgress
        {
            get
            {
                return currentProgress;
            }
            set
            {
                currentProgress = value;
            }
        }
        double currentProgress;

        SmartActionHolder startStop;

        /// <summary>
        /// Each button has a normal and a Down image handler, exposed through read-only properties
        /// with private setters.
        /// </summary>
        SmartHandler<object> startStopImage;
        SmartHandler<object> saveImage;
        SmartHandler<object> saveImageDown;

        SmartHandler<object> binImage;
        SmartHandler<object> binImageDown;

        SmartHandler<object> addImage;
        SmartHandler<object> addImageDown;

        SmartHandler<object> addCopyImage;
        SmartHandler<object> addCopyImageDown;

        public object StartStopImage
        {
            get { return startStopImage.Value; }
            private set { startStopImage.Value = value; }
        }

        public object SaveImage
        {
            get { return saveImage.Value; }
            private set { saveImage.Value = value; }
        }

        public object AddImage
        {
            get { return addImage.Value; }
            private set { addImage.Value = value; }
        }

        public object AddCopyImage
        {
            get { return addCopyImage.Value; }
            private set { addCopyImage.Value = value; }
        }

        public object BinImage
        {
            get { return binImage.Value; }
            private set { binImage.Value = value; }
        }

        public object SaveImageDown
        {
            get { return saveImageDown.Value; }
            private set { saveImageDown.Value = value; }
        }

        public object AddImageDown
        {
            get { return addImageDown.Value; }
            private set { addImageDown.Value = value; }
        }

        public object AddCopyImageDown
        {
            get { return addCopyImageDown.Value; }
            private set { addCopyImageDown.Value = value; }
        }

        public object BinImageDown
        {
            get { return binImageDown.Value; }
            private set { binImageDown.Value = value; }
        }

        IAdvancedSettings advSettings;

        public bool ShowScripting
        {
            get
            {
                return advSettings.ShowScripting.Value;
            }
        }

        public IButtonImageManager ButtonImageManager
        {
            get;
        }

        public ButtonType LAI
        {
            get;
        }

        public ButtonType RAI
        {
            get;
        }
    }

    public static class ListExtend
    {
        /// <summary>
        /// Exchanges two entries by indexer assignment, which on an ObservableCollection raises two
        /// replace notifications. Either index out of range throws before the collection is
        /// changed.
        /// </summary>
        public static void Swap<T>(this ObservableCollection<T> collection, int id1, int id2)
        {
            T temp = collection[id1];
            collection[id1] = collection[id2];
            collection[id2] = temp;
        }
    }
}
