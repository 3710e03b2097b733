/*
 * Runs a capture sequence on a dedicated background thread that sleeps on an AutoResetEvent until
 * StartSequence or a state change signals it. Each pass waits the start delay, then walks the rows
 * in sequential or grouped order; for each row it moves the filter wheel, sets binning and
 * exposure, exposes, waits for the image handed over by the camera's ImageGenerated event, saves
 * it as FITS and optionally runs a script. State changes go through padlock and set the event,
 * which also cuts short the current timed wait.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class Sequencer : BaseSimpleUpdatable, ISequencer
	{
		public Sequencer (
			ITimingHelper timing, ISequenceManager manager, ICamera2 camera, IFilterWheel filterWheel
		)
		{
			this.manager = manager;
			this.camera = camera;
			this.filterWheel = filterWheel;

			this.currentRowNumber = new ThreadSafeSmartHandler<int> (timing, 0);
			this.currentRepeat = new ThreadSafeSmartHandler<int> (timing, 0);
			this.state = new ThreadSafeSmartHandler<SequencerState> (timing, SequencerState.Idle);
			this.rowState = new ThreadSafeSmartHandler<SequenceRowState> (
				timing, SequenceRowState.Idle
			);
			this.currentRowRepeat = new ThreadSafeSmartHandler<int> (timing, 0);
			this.AllowScripting = new SmartHandler<bool> (false);

			this.currentImage = null;

			// Setup Events
			AddListen (camera.ImageGenerated, OnImageGen);

			// Setup Toggle
			var rowsExist = CreateSmartBoolHandler (
				manager.Sequence.Rows, i => i.Count > 0
			);
			var isConnected = CreateSmartBoolHandler (
				camera.Connection.IsConnected, i => i
			);
			var notRunning = CreateSmartBoolHandler (
				this.state, i => i != SequencerState.Running
			);
				
			// Start is offered only when the sequence has rows, the camera is connected and the
			// sequencer is not running; stop is offered only while it is running.
			var smart1 = new SmartActionPlus (
				SmartActionPlusMode.All,
				() => StartSequence (),
				rowsExist,
				isConnected,
				notRunning
			);
			var running = CreateSmartBoolHandler (
				this.state, i => i == SequencerState.Running
			);
			SmartAction smart2 = new SmartAction (
				() => StopSequence (),
				running
			);
			this.ToggleSequencer = new ThreadSafeSmartToggle (timing, smart1, string.Empty, smart2, string.Empty);

			// Setup Threaded Resources
			this.isRunning = true;
			this.padlock = new object ();
			this.are = new AutoResetEvent (false);
			this.thread = new Thread (Thread_Start) { IsBackground = true };
			this.thread.Start ();
		}

		private readonly Thread thread;
		private readonly AutoResetEvent are;
		private readonly object padlock;
		private readonly ThreadSafeSmartHandler<SequencerState> state;
		private readonly ThreadSafeSmartHandler<SequenceRowState> rowState;
		private readonly ThreadSafeSmartHandler<int> currentRowRepeat;

		private bool isRunning;
		private ISequenceManager manager;
		private ICamera2 camera;
		private IFilterWheel filterWheel;
		private IRawImage currentImage;
		private ThreadSafeSmartHandler<int> currentRowNumber;
		private ThreadSafeSmartHandler<int> currentRepeat;

		// Create Methods
		protected override void DoShutdown ()
		{
			// Clearing isRunning and then setting the event wakes the thread so it leaves its loop
			// instead of blocking forever.
			this.isRunning = false;
			this.are.Set ();
		}

		// Sequence State Methods
		private void StartSequence ()
		{
			// The check and the switch to Running happen under padlock so two starts cannot both
			// pass; a repeated start while Running returns without signalling the thread.
			lock (padlock)
			{
				switch (state.Value)
				{
					case SequencerState.Running:
						return;
					case SequencerState.Idle:
					case SequencerState.Paused:
					case SequencerState.Cancelled:
						state.Value = SequencerState.Running;
						break;
				}
			}

			are.Set ();
		}

		public void StopSequence ()
		{
			camera.StopExposure ();
			rowState.Value = SequenceRowState.Idle;

			SetState (SequencerState.Cancelled);
		}

		private bool CheckState ()
		{
			// Idle or Cancelled returns false to abort the row; Paused blocks on the event until
			// another signal arrives and then rechecks; any other state, such as Running,
			// continues.
			switch (state.Value)
			{
				case SequencerState.Idle:
				case SequencerState.Cancelled: return false;
				case SequencerState.Paused:
					are.WaitOne ();
					return CheckState (); // Recheck state after we have left paused
			}
			return true;
		}

		private bool WaitForTask (TimeSpan expectedTime, Func<bool> hasFinished)
		{
			// The first wait lasts up to expectedTime but ends early if the event is set; after
			// it, hasFinished is polled every millisecond, and leaving the running states or a
			// shutdown returns false.
			are.WaitOne (expectedTime);
			if (!CheckState () || !isRunning)
				return false;

			while (!hasFinished ())
			{
				are.WaitOne (TimeSpan.FromMilliseconds (1));
				if (!CheckState () || !isRunning)
					return false;
			}
			return true;
		}

		private bool ProcessRow (ISequenceRow row, bool isFirst)
		{
			this.rowState.Value = SequenceRowState.Starting;

			// Wait between settings
			if (!isFirst)
			{
				rowState.Value = SequenceRowState.WaitingBetweenExposure;
				if (!WaitForTask (manager.Sequence.DelayBetweenExposures.Value.Value, () => { return true; }))
					return false;
			}

			// A row that is off returns false after the between-exposure delay, so the caller does
			// not count it as the first capture.
			if (!row.On.Value)
				return false;

			// Changing FilterWheel
			rowState.Value = SequenceRowState.ChangingFilter;
			if (filterWheel.Connection.IsConnected ())
			{
				// Offset by 1
				filterWheel.Target.Value = Equation.ClosestInt (row.FilterWheel.Value.Value - 1);
				// A row filter value of 3 targets wheel position 2; the wait ends once the wheel
				// is idle at that position.
				if (!WaitForTask (TimeSpan.FromMilliseconds (1), () =>
				{ return filterWheel.State.Value == FilterWheelState.Idle && filterWheel.Position.Value == row.FilterWheel.Value.Value - 1; }))
					return false;
			}

			// Taking the exposure
			rowState.Value = SequenceRowState.Exposing;
			if (!SetBinning (row.Binning.Value.Value) || !SetExposureTime (row.ExposureTime.Value.Value))
				return false;
			camera.StartExposure ();

			// Waits the exposure time, then polls until the camera reports downloading; the next
			// two waits need standby and then an image stored by OnImageGen before saving.
			if (!WaitForTask (row.ExposureTime.Value.Value, () =>
			{ return camera.Status.Value == CameraStatus.DownloadingImage; }))
				return false;

			// Downloading
			rowState.Value = SequenceRowState.Downloading;
			if (!WaitForTask (TimeSpan.FromMilliseconds (1), () =>
			{ return camera.Status.Value == CameraStatus.Standby; }))
				return false;

			if (!WaitForTask (TimeSpan.FromMilliseconds (1), () =>
			{ return this.currentImage != null; }))
				return false;

			// Saving
			rowState.Value = SequenceRowState.Saving;
			SaveImage (row);
			rowState.Value = SequenceRowState.Finished;

			// Ending
			this.currentRowRepeat.Value++;
			rowState.Value = SequenceRowState.Idle;
			// A script runs only after the image is saved; .vbs and .vb paths are started directly
			// and waited on, with start failures logged, and any other extension is only logged.
			if (!string.IsNullOrWhiteSpace (row.Script.Value))
			{
				var file = Path.GetExtension (row.Script.Value);
				if (file == ".vbs" || file == ".vb")
				{
					var process = new ProcessStartInfo (row.Script.Value);
					var proc = new Process ();
					proc.StartInfo = process;
					try
					{
						proc.Start ();
						proc.WaitForExit ();
					}
					catch (Exception e)
					{
						DebugReporter.WriteMessage ("Script Exception: " + e); 
					}
					finally
					{
						proc.Close ();
					}
					return true;
				}

				DebugReporter.WriteMessage ("Unknown file extension"); 
			}

			return true;
		}

		private void Thread_Start ()
		{
			while (isRunning)
			{
				are.WaitOne ();
				if (!isRunning)
					break;

				// Only non-Idle, non-Cancelled states start a pass; the signal sent when
				// StopSequence sets Cancelled just loops back to waiting.
				if (state.Value != SequencerState.Cancelled && state.Value != SequencerState.Idle)
				{
					var xBin = camera.XBin.Value.Value;

					// Start Timer
					rowState.Value = SequenceRowState.WaitingBeforeStart;
					WaitForTask (manager.Sequence.DelayBeforeStart.Value.Value, () => true);
					var repeats = manager.Sequence.TotalRepeats.Value.Value;
					var rowcount = manager.Sequence.Rows.Count;
					// Sequential runs every row once per repeat (rows A, B with 2 repeats: A B A
					// B); Grouped runs each row through all its repeats before the next (A A B B).
					switch (manager.Sequence.SeqType.Value)
					{
						case SequenceType.Sequential:
							bool isFirstCap = true;
							for (int repeat = 0; repeat < repeats; repeat++)
							{
								if (State.Value == SequencerState.Cancelled)
									break;

								currentRepeat.Value = repeat + 1;

								for (int row = 0; row < rowcount; row++)
								{
									if (State.Value == SequencerState.Cancelled)
										break;

									currentRowNumber.Value = row + 1;
									// isFirstCap clears only after a row completes, so the
									// between-exposure delay is skipped until one image has been
									// taken.
									if (ProcessRow (manager.Sequence.Rows [row], isFirstCap))
									{
										if (isFirstCap)
											isFirstCap = false;
									}
								}
							}
							break;
						case SequenceType.Grouped:
							bool isFirst = true;
							for (int row = 0; row < rowcount; row++)
							{
								if (State.Value == SequencerState.Cancelled)
									break;

								currentRowNumber.Value = row + 1;

								for (int repeat = 0; repeat < repeats; repeat++)
								{
									if (State.Value == SequencerState.Cancelled)
										break;

									currentRepeat.Value = repeat + 1;
									if (ProcessRow (manager.Sequence.Rows [row], isFirst))
									{
										if (isFirst)
											isFirst = false;
									}
								}
							}
							break;
					}

					// Only a pass still Running at its end turns the toggle off and returns to
					// Idle; a cancelled pass keeps the Cancelled state.
					if (State.Value == SequencerState.Running)
					{
						// Sequencer completed succesfully ending
						this.ToggleSequencer.DoOff ();
						this.SetState (SequencerState.Idle);
					}

					currentRepeat.Value = 0;
					currentRowNumber.Value = 0;
				}
			}
		}

		private void SaveImage (ISequenceRow row)
		{
			int j = 0;
			var image = this.currentImage.CreateImage (null, null);
			// With location /img, sequence name S and row filename L, the first try is
			// /img/S_L_Filter{filter}_Repeat{repeat}.fit; while that exists j rises and _(1), _(2)
			// and so on are placed before .fit.
			var key = string.Format (
				"{0}/{1}_{2}_Filter{3}_Repeat{4}.fit",
				this.manager.Sequence.ImageSaveLocation.Path.Value,
				this.manager.Sequence.Name.Value,
				row.Filename.Value,
				row.FilterWheel.Value,
				this.CurrentRepeat.Value
			);
			while (File.Exists (key))
			{
				++j;
				key = string.Format (
					"{0}/{1}_{2}_Filter{3}_Repeat{4}_({5}).fit",
					this.manager.Sequence.ImageSaveLocation.Path.Value,
					this.manager.Sequence.Name.Value,
					row.Filename.Value,
					row.FilterWheel.Value,
					this.CurrentRepeat.Value,
					j
				);
			}

			// The path is rebuilt from the same values and the final j, leaving the suffix off
			// when j is 0, so it matches key.
			image.SaveFITS (
				$"{this.manager.Sequence.ImageSaveLocation.Path.Value}/{this.manager.Sequence.Name.Value}_{row.Filename.Value}_Filter{row.FilterWheel.Value}_Repeat{this.CurrentRepeat.Value}{(j == 0 ? string.Empty : $"_({j})")}.fit"
			);
			// Clearing currentImage makes the next row wait for a fresh image from OnImageGen.
			this.currentImage = null;
		}

		private void OnImageGen (IRawImage image)
		{
			this.currentImage = image;
		}

		private void SetState (SequencerState state)
		{
			lock (padlock)
			{
				// Setting the current state again is ignored and neither fires Updated nor signals
				// the thread.
				if (this.state.Value == state)
					return;

				this.state.Value = state;
				FireUpdated ();
			}
			are.Set ();
		}

		// General Camera Methods
		private bool SetExposureTime (TimeSpan value)
		{
			this.camera.ExposureTime.Value.Value = value;
			return true;
		}

		private bool SetBinning (int value)
		{
			this.camera.XBin.Value.Value = Convert.ToInt32 (value);
			this.camera.YBin.Value.Value = Convert.ToInt32 (value);
			return true;
		}

		public ISmartToggle ToggleSequencer
		{
			get;
			private set;
		}

		public ISmartHandler<SequencerState> State
		{
			get { return this.state; }
		}

		public ISmartHandler<int> CurrentRepeat
		{
			get { return this.currentRepeat; }
		}

		public ISmartHandler<int> CurrentRowNumber
		{
			get { return this.currentRowNumber; }
		}

		public ISmartHandler<SequenceRowState> RowState
		{
			get { return this.rowState; }
		}

		public ISetableSmartHandler<bool> AllowScripting
		{
			get;
			private set;
		}
	}
}
