/*
 * Runs a camera imaging sequence on its own worker thread, driven by a state value and a single
 * AutoResetEvent. The Start, Pause and Stop commands change the state under a lock and signal the
 * event; the thread wakes, waits the start delay, then walks rows and repeats in sequential or
 * grouped order. Each row moves the filter wheel, applies binning and exposure time, exposes,
 * waits for download and the camera's image event, saves a FITS file and optionally runs a script.
 * Every wait goes through WaitForTask, which sleeps on the same event, so a state change or
 * shutdown cuts a wait short.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Ixsalin.Core;
using Ixsalin.Image;

namespace Dusk.Model.Sequencing
{
    public class DuskSequencer : BaseSimpleUpdatable, IDuskSequencer
    {
        private Thread thread;
        /// <summary>
        /// One wake-up signal shared by the commands, shutdown and every timed wait. A Set releases
        /// whichever single wait is pending.
        /// </summary>
        private AutoResetEvent are;
        /// <summary>
        /// Guards state transitions in StartSequence and SetState, so a check and its change of
        /// state happen together.
        /// </summary>
        private object padlock;

        private ThreadSafeSmartHandler<SequencerState> state;

        /// <summary>
        /// Lifetime flag for the worker loop, cleared only by DoShutdown.
        /// </summary>
        private bool isRunning;
        private IDuskSequenceManager manager;

        private ICamera2 camera;
        private IFilterWheel filterWheel;

        private SequenceRowProgress rowProgress;
        /// <summary>
        /// Set from the camera's image event and cleared after saving, so each row waits for a
        /// fresh image rather than reusing the last one.
        /// </summary>
        private IRawImage currentImage;
        /// <summary>
        /// One-based while a sequence runs and reset to 0 when the run ends; currentRepeat follows
        /// the same rule.
        /// </summary>
        private ThreadSafeSmartHandler<int> currentRowNumber;
        private ThreadSafeSmartHandler<int> currentRepeat;

        public ISmartAction StartCommand
        {
            get;
        }

        public ISmartAction PauseCommand
        {
            get;
        }

        public ISmartAction StopCommand
        {
            get;
        }

        public ISmartHandler<SequencerState> State
        {
            get
            {
                return state;
            }
        }

        public ISmartHandler<SequenceRowState> RowState
        {
            get
            {
                return rowProgress.State;
            }
        }

        public ISmartHandler<int> CurrentRowNumber
        {
            get
            {
                return currentRowNumber;
            }
        }

        public ISmartHandler<int> CurrentRepeat
        {
            get
            {
                return currentRepeat;
            }
        }

        public IIxsalinDirectory ImageSaveLocation
        {
            get
            {
                return manager.CurrentSequence.Value.ImageSaveLocation;
            }
        }

        /// <summary>
        /// StartCommand is enabled only when all three conditions hold: the current sequence has
        /// rows, the camera is connected, and the state is not Running. The row condition is bound
        /// to the Rows of the sequence current at construction. Stop and Pause are enabled only
        /// while Running. The worker thread is started last, after the event and lock exist.
        /// </summary>
        public DuskSequencer(ITimingHelper timing, ICamera2 camera, IFilterWheel filterWheel, IDuskSequenceManager manager)
        {
            currentRowNumber = new ThreadSafeSmartHandler<int>(timing, 0);
            currentRepeat = new ThreadSafeSmartHandler<int>(timing, 0);
            this.camera = camera;
            this.filterWheel = filterWheel;
            state = new ThreadSafeSmartHandler<SequencerState>(timing, SequencerState.Idle);
            this.manager = manager;
            currentImage = null;

            AddListen(camera.ImageGenerated, OnImageGen);

            rowProgress = new SequenceRowProgress(timing);
            //start in idle
            rowProgress.State.Value = SequenceRowState.Idle;
            AddListen(rowProgress.State, () => { });

            var canStartCondition = CreateSmartBoolHandler(manager.CurrentSequence.Value.Rows, i => i.Count > 0);

            var camCondition = CreateSmartBoolHandler(camera.Connection.IsConnected, i => i);
            var idleCondition = CreateSmartBoolHandler(state, i => i != SequencerState.Running);
            StartCommand = new SmartActionPlus(SmartActionPlusMode.All, StartSequence, canStartCondition, camCondition, idleCondition);

            var not = CreateSmartBoolHandler(state, i => i == SequencerState.Running);
            StopCommand = CreateSmartAction(StopSequence, not);

            var pauseNot = CreateSmartBoolHandler(state, i => i == SequencerState.Running);
            PauseCommand = CreateSmartAction(PauseSequence, pauseNot);

            isRunning = true;
            padlock = new object();
            are = new AutoResetEvent(false);
            thread = new Thread(Thread_Start);
            thread.Start();
        }


        /// <summary>
        /// The flag is cleared before signalling, so the woken thread sees false and returns, and
        /// any WaitForTask in progress returns false.
        /// </summary>
        protected override void DoShutdown()
        {
            isRunning = false;
            are.Set();
        }

        /// <summary>
        /// Idle or Paused becomes Running. Running returns without signalling. A Cancelled state is
        /// left unchanged but still signalled, and the thread then finds nothing to run. Signalling
        /// while Paused wakes the wait inside CheckState, which then sees Running and resumes the
        /// sequence.
        /// </summary>
        private void StartSequence()
        {
            lock (padlock)
            {
                switch (state.Value)
                {
                    case SequencerState.Idle:
                    case SequencerState.Paused:
                        state.Value = SequencerState.Running;
                        break;
                    case SequencerState.Running:
                        return;
                }
            }
            are.Set();
        }

        /// <summary>
        /// Aborts the exposure and sets Cancelled. The signal from SetState ends the current wait
        /// with false, and the loops then break on the Cancelled check.
        /// </summary>
        public void StopSequence()
        {
            camera.StopExposure();
            rowProgress.State.Value = SequenceRowState.Idle;
            SetState(SequencerState.Cancelled); 
        }

        public void PauseSequence() { SetState(SequencerState.Paused); }

        /// <summary>
        /// The state check keeps a wake-up caused by Idle or Cancelled, such as the one
        /// SetState(Idle) sends at the end of a run, from starting another run. The start delay's
        /// result is not checked, so a Stop during that delay is caught by the Cancelled checks
        /// inside the loops.
        /// </summary>
        private void Thread_Start()
        {
            while (isRunning)
            {
                are.WaitOne();

                if (isRunning == false)
                    return;

                if (state.Value != SequencerState.Cancelled && state.Value != SequencerState.Idle)
                {
                    rowProgress.State.Value = SequenceRowState.WaitingBeforeStart;
                    WaitForTask(TimeSpan.FromSeconds(manager.CurrentSequence.Value.DelayBeforeStart.Value), () =>
                    {
                        return true;
                    });

                    int totalRepeat = manager.CurrentSequence.Value.TotalRepeats.Value;
                    int numberOfRows = manager.CurrentSequence.Value.Rows.Count;

                    // Sequential runs all rows once per repeat: rows A and B with 3 repeats give A
                    // B A B A B. Grouped, below, gives A A A B B B. isFirst stays true until a row
                    // completes, so rows that return false, such as rows switched off, do not use
                    // up the skipped first delay.
                    if (manager.CurrentSequence.Value.SeqType.Value == SequenceType.Sequential)
                    {
                        bool isFirst = true;
                        for (int repeat = 0; repeat < totalRepeat; repeat++)
                        {
                            if (State.Value == SequencerState.Cancelled)
                                break;
                            currentRepeat.Value = repeat + 1;
                            for (int row = 0; row < numberOfRows; row++)
                            {
                                if (State.Value == SequencerState.Cancelled)
                                    break;

                                currentRowNumber.Value = row + 1;
                                if (ProcessRow(manager.CurrentSequence.Value.Rows[row], isFirst) == true)
                                {
                                    if (isFirst == true)
                                        isFirst = false;
                                }
                            }
                        }
                    }
                    else if (manager.CurrentSequence.Value.SeqType.Value == SequenceType.Grouped)
                    {
                        bool isFirst = true;
                        for (int row = 0; row < numberOfRows; row++)
                        {
                            if (State.Value == SequencerState.Cancelled)
                                break;
                            currentRowNumber.Value = row + 1;
                            for (int repeat = 0; repeat < totalRepeat; repeat++)
                            {
                                if (State.Value == SequencerState.Cancelled)
                                    break;
                                currentRepeat.Value = repeat + 1;
                                if (ProcessRow(manager.CurrentSequence.Value.Rows[row], isFirst) == true)
                                {
                                    if (isFirst == true)
                                        isFirst = false;
                                }
                            }
                        }
                    }

                    // Runs after a completed run and after a cancelled one, returning the
                    // sequencer to Idle and zeroing both counters.
                    SetState(SequencerState.Idle);
                    currentRepeat.Value = 0;
                    currentRowNumber.Value = 0;
                }
            }
        }

        /// <summary>
        /// Returns true only after an image is saved and any script has finished. It returns false
        /// for a row switched off or for any interrupted wait. The delay between exposures comes
        /// before the On check, so a row that is off and not first still waits out the delay.
        /// </summary>
        private bool ProcessRow(IDuskSequenceRow row, bool isFirst)
        {
            rowProgress.State.Value = SequenceRowState.Starting;
            //Set wait
            if (!isFirst)
            {
                rowProgress.State.Value = SequenceRowState.WaitingBetweenExposure;
                if (WaitForTask(TimeSpan.FromSeconds(manager.CurrentSequence.Value.DelayBetweenExposures.Value), () => { return true; }) == false)
                    return false;
            }

            //if row is not on - return
            if (!row.On.Value)
                return false;

            //Set FW change
            rowProgress.State.Value = SequenceRowState.ChangingFilter;
            if (filterWheel.Connection.IsConnected())
            {
                // Row positions count from 1 and the wheel counts from 0, so row position 3
                // targets wheel position 2. The wait then polls until the wheel is in Standby at
                // that position.
                filterWheel.Target.Value = (row.FilterWheel.Value - 1).ClosestInt();
                if (WaitForTask(TimeSpan.FromMilliseconds(1), () => { return filterWheel.State.Value == FilterWheelState.Standby && filterWheel.Position.Value == row.FilterWheel.Value - 1; }) == false)
                    return false;
            }

            //set exposure settings
            rowProgress.State.Value = SequenceRowState.Exposing;
            // Binning is cast to int and applied to both axes; both setters currently always
            // return true.
            if (SetBinning((int)row.Binning.Value) == false || SetExposureTime(row.ExposureTime.Value) == false)
                return false;

            //start the exposure
            camera.StartExposure();

            //wait for expected exposure
            if (WaitForTask(TimeSpan.FromSeconds(row.ExposureTime.Value), () => { return camera.Status.Value == CameraStatus.DownloadingImage; }) == false)
                return false;
             
            //Download the image
            rowProgress.State.Value = SequenceRowState.Downloading;
            // The exposure wait above sleeps for the full exposure time, then polls until the
            // camera reports DownloadingImage. This step then polls until the camera is back in
            // Standby, and the next waits for OnImageGen to supply the image.
            if (WaitForTask(TimeSpan.FromMilliseconds(1), () => { return camera.Status.Value == CameraStatus.Standby; }) == false)
                return false;

            //wait for image
            if (WaitForTask(TimeSpan.FromMilliseconds(1), () => { return currentImage != null; }) == false)
                return false;

            //Save
            rowProgress.State.Value = SequenceRowState.Saving;
            SaveImage(row);

            rowProgress.State.Value = SequenceRowState.Finished;


            // Counts saved images on the row progress, one per completed row pass.
            rowProgress.CurrentRepeat.Value++;

            rowProgress.State.Value = SequenceRowState.Idle;

            // Only the .vbs and .vb extensions run, and the comparison is case-sensitive, so
            // ".VBS" is reported as unknown. The row waits for the process to exit, so the
            // sequence pauses until the script ends. A failure to start is logged and the row
            // still returns true.
            if(!string.IsNullOrWhiteSpace(row.Script))
            {
                string extension = Path.GetExtension(row.Script);
                if(extension == ".vbs" || extension == ".vb")
                {
                    System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo(row.Script);
                    System.Diagnostics.Process proc = new System.Diagnostics.Process();
                    proc.StartInfo = start;
                    try
                    {
                        proc.Start();

                        proc.WaitForExit();
                    }
                    catch (Exception ex)
                    {
                        DebugReporter.WriteMessage("Script Exception: " + ex);
                    }
                    finally
                    {
                        proc.Close();
                    }
                    
                }
                else
                {
                    DebugReporter.WriteMessage("Unknown file extension");
                }
            }

            return true;
        }
         
        /// <summary>
        /// Increments the suffix counter until no file with that name exists, then saves under the
        /// same pattern. Clearing currentImage afterwards makes the next row wait for its own
        /// image.
        /// </summary>
        private void SaveImage(IDuskSequenceRow row)
        {
            int i = 0;
            var image = currentImage.CreateImage();

            // The name is Location\Sequence_Row_SeqN_.fits. When that name exists, a counter is
            // added until a free name is found, e.g. _Seq2_(1).fits.
            string origName = String.Format("{0}\\{1}_{2}_Seq{3}_.fits", manager.CurrentSequence.Value.ImageSaveLocation, manager.CurrentSequence.Value.Name, row.Filename, CurrentRepeat.Value);

            while (File.Exists(origName))
            {
                i++;
                origName = String.Format("{0}\\{1}_{2}_Seq{3}_({4}).fits", manager.CurrentSequence.Value.ImageSaveLocation, manager.CurrentSequence.Value.Name, row.Filename, CurrentRepeat.Value, i);
            }
            image.SaveFITS(String.Format("{0}\\{1}_{2}_Seq{3}_{4}.fits", manager.CurrentSequence.Value.ImageSaveLocation, manager.CurrentSequence.Value.Name, row.Filename, CurrentRepeat.Value, (i == 0) ? string.Empty : string.Format("({0})", i.ToString())));
                currentImage = null;

        }

        /// <summary>
        /// Runs on the camera's event and only stores the reference for the worker thread to pick
        /// up.
        /// </summary>
        private void OnImageGen(IRawImage image) {currentImage = image;}

        /// <summary>
        /// First sleeps up to expectedTime; any signal ends that sleep early. It then checks the
        /// state and polls hasFinished every millisecond. After a pause and resume, the remaining
        /// timed part is not resumed: a delay whose condition is always true ends as soon as Start
        /// is given.
        /// </summary>
        private bool WaitForTask(TimeSpan expectedTime, Func<bool> hasFinished)
        {
            are.WaitOne(expectedTime);
            // Wait at least for the expected time
            if (!CheckState() || !isRunning)
                return false;

            while (!hasFinished())
            {
                // Wait for a while
                are.WaitOne(TimeSpan.FromMilliseconds(1));
                if (!CheckState() || !isRunning)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Paused blocks until any signal, then checks the state again, so a Stop or a shutdown
        /// during a pause returns false and Start continues the sequence.
        /// </summary>
        private bool CheckState()
        {
            switch (state.Value)
            {
                case SequencerState.Idle:
                case SequencerState.Cancelled:
                    return false;
                case SequencerState.Paused:
                    if (!isRunning)
                        return false;
                    are.WaitOne();
                    return CheckState();
                default:
                    return true;
            }
        }

        /// <summary>
        /// Setting the same state again does nothing and sends no signal. Otherwise the state is
        /// changed and listeners are notified under the lock, and the event is signalled after the
        /// lock is released.
        /// </summary>
        private void SetState(SequencerState state)
        {
            lock (padlock)
            {
                if (this.state.Value == state)
                {
                    return;
                }
                this.state.Value = state;
                FireUpdated();
            }
            are.Set();
        }

        private bool SetExposureTime(double value)
        {
            // Row exposure times are in seconds and are converted to a TimeSpan for the camera.
            camera.ExposureTime.Value.Value = TimeSpan.FromSeconds(value);
            return true;
        }

        private bool SetBinning(int value)
        {
            camera.XBin.Value.Value = value;
            camera.YBin.Value.Value = value;
            return true;
        }
    }
}
