/*
 * Drives a capture sequence as a state machine whose Update returns the next state on each step.
 * DoStart builds one progress tracker per row and a flat to-do list in sequential or grouped
 * order, then enters Start; each entry goes through StartRow, an optional filter change,
 * TakeImage, WaitForImage, an optional script and WaitBetweenRow until the list is spent. Images
 * arrive through the camera's ImageGenerated event into rawImage, and pausing only holds Update in
 * place. A nested runner starts VBScript files with cscript on a background thread.
 */
using System;
using System.IO;

using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class Sequencer2 : IxsalinStateMachine<Sequencer2State>, ISequencer2
	{
		private readonly ITimingHelper timing;
		private readonly ICamera2 camera;
		private readonly IFilterWheel filterWheel;
		private readonly ISequence sequence;

		private readonly Progress progress;
		private readonly PublicArray<ISequenceRowProgress, SequenceRowProgress> progressRows;

		private readonly SmartHandler<int> iToDo;
		private readonly SimpleArray<SequenceRowProgress> toDoList;
		private SequenceRowProgress current;
		private IRawImage rawImage;

		private SmartHandler<bool> canRunSequence;
		private SmartHandler<bool> canPauseSequence;
		private bool paused;

		private SequenceScriptRunner scriptRunner;

		private TimeSpan pauseWait;

		public Sequencer2 (
			ITimingHelper timing, ICamera2 camera, IFilterWheel filterWheel, ISequence sequence
		) : base (timing, "Sequencer2")
		{
			this.timing = timing;
			this.camera = camera;
			this.filterWheel = filterWheel;
			this.sequence = sequence;

			progress = new Progress ();
			progressRows = new PublicArray<ISequenceRowProgress, SequenceRowProgress> ();
			iToDo = new SmartHandler<int> (0);
			toDoList = new SimpleArray<SequenceRowProgress> ();
			canRunSequence = new SmartHandler<bool> (false);
			canPauseSequence = new SmartHandler<bool> (false);
			scriptRunner = new SequenceScriptRunner ();
			pauseWait = TimeSpan.FromMilliseconds (100);
			AllowScripting = new SmartHandler<bool> (false);

			StartStopToggle = new SmartToggle (
				new SmartAction (DoStart, canRunSequence), "Start", new SmartAction (DoStop), "Stop");
			PauseToggle = new SmartToggle (
				new SmartAction (PauseSequence, canPauseSequence), "Pause",
				new SmartAction (ResumeSequence, canPauseSequence), "Resume");

			AddListen (camera.ImageGenerated, OnImageGenerated);
			// canRunSequence is re-evaluated whenever the connection or the row list changes, and
			// once now so the start action is enabled correctly from construction.
			AddListen (camera.Connection.IsConnected, AssertCanRunSequence);
			AddListen (sequence.Rows, AssertCanRunSequence);
			AssertCanRunSequence ();

			// A finished run hands the toggles back to Start without acting again. A run refused at
			// its start is Finished before the toggle turns on, and Start fires no callback for it:
			// it is stopped and its progress cancelled here.
			Action finished = () =>
			{
				canPauseSequence.Value = false;
				paused = false;
				((SmartToggle)StartStopToggle).SetIsOn (false);
				((SmartToggle)PauseToggle).SetIsOn (false);
			};
			AddCallback (Sequencer2State.Finished, finished);
			AddListen (StartStopToggle, () =>
			{
				if (StartStopToggle.IsOn.Value && CurrentState.Value == Sequencer2State.Finished)
				{
					progress.Cancel ();
					Stop ();
					finished ();
				}
			});
		}

		private void AssertCanRunSequence ()
		{
			if (!camera.Connection.IsConnected ())
			{
				canRunSequence.Value = false;
				return;
			}
			if (sequence.Rows.Count == 0)
			{
				canRunSequence.Value = false;
				return;
			}
			canRunSequence.Value = true;
		}

		private void OnImageGenerated (IRawImage image)
		{
			rawImage = image;
		}

		// Sequencer StartOff
		private void DoStart ()
		{
			int repeats = sequence.TotalRepeats.Value.Value;
			int size = sequence.Rows.Count;

			progress.Start (0);

			// Reload progress rows
			progressRows.Clear (false);

			for (int i = 0; i < size; i++)
				progressRows.Add (new SequenceRowProgress (sequence.Rows [i], i + 1, repeats, timing, camera));

			progressRows.FireUpdated ();

			iToDo.Value = 0;
			toDoList.Clear ();
			// Sequential queues rows A, B with 2 repeats as A B A B and Grouped as A A B B;
			// AddToDo drops rows that are off, so the list can be empty and the run then completes
			// at its first StartRow.
			switch (sequence.SeqType.Value)
			{
				case SequenceType.Sequential:
					for (int i = 0; i < repeats; i++)
					{
						for (int j = 0; j < size; j++)
							AddToDo (progressRows.SimpleArray [j]);
					}
					break;
				case SequenceType.Grouped:
					for (int i = 0; i < size; i++)
					{
						for (int j = 0; j < repeats; j++)
							AddToDo (progressRows.SimpleArray [i]);
					}
					break;
			}
				
			// Clear last Image
			rawImage = null;

			// Allow pausing
			canPauseSequence.Value = true;

			// rawImage was cleared above so an image left from an earlier run cannot be saved as
			// this run's first capture.
			Start (Sequencer2State.Start);
		}

		private void AddToDo (SequenceRowProgress row)
		{
			if (row.On)
				toDoList.Add (row, true);
		}

		private void DoStop ()
		{
			// Stopping clears pause so a later run does not start held, cancels progress and
			// aborts any exposure before stopping the machine.
			canPauseSequence.Value = false;
			paused = false;
			progress.Cancel ();

			camera.StopExposure ();

			Stop ();
		}

		private bool CheckScripts ()
		{
			// Every to-do row with a script must name an existing file whose extension is exactly
			// .vbs or .vb; the first failure records an error on the runner and aborts the run,
			// and an ArgumentException from a malformed path is reported the same way.
			foreach (var row in toDoList)
			{
				if (!string.IsNullOrWhiteSpace (row.Script))
				{
					try
					{
						if (File.Exists (row.Script))
						{
							var file = Path.GetExtension (row.Script);
							if (file == ".vbs" || file == ".vb")
							{
								// Script Exists
								continue;
							}
							DebugReporter.WriteMessage ("Unknown file extension");
							scriptRunner.Error.SetError (
								"Unknown file extension", 
								$"Row {row.Filename}: Script must be a vb or vbs file. Please Check that the path is formatted correctly.");
							return false;
						}

						DebugReporter.WriteMessage ("Script File doesn't exist");
						scriptRunner.Error.SetError (
							"Script File doesn't exist", 
							$"Row {row.Filename}: Script File doesn't exist. Please Check that the path is formatted correctly.");
						return false;
					}
					catch (ArgumentException e)
					{
						CrashReporter.WriteException ("Scripting argument exception", e);
						scriptRunner.Error.SetError (
							"Starting script thread failed", 
							$"Row {row.Filename}: An error has occured whilst testing the file path of your script.\n Please Check that the path is formatted correctly.");
						return false;
					}
				}
			}
			return true;
		}

		protected override Sequencer2State Update (Sequencer2State state)
		{
			// Do Wait Sequence
			if (this.paused)
			{
				// While paused each step sleeps 100 ms and returns the same state, so the run
				// resumes exactly where it was held.
				this.WaitFor (pauseWait);
				return state;
			}

			switch (state)
			{
				case Sequencer2State.Start:
					// With scripting on, a failed script check goes straight to Finished before
					// any capture.
					if (AllowScripting.Value && !CheckScripts ())
						return Sequencer2State.Finished;
					return Sequencer2State.DelayAtStart;
				case Sequencer2State.DelayAtStart: // Apply Extra Delay Once Off
					WaitFor (sequence.DelayBeforeStart.Value.Value);
					return Sequencer2State.StartRow;
				case Sequencer2State.StartRow:
					// iToDo indexes the next entry; once it reaches the list's count the progress
					// completes and the machine stops.
					if (iToDo >= toDoList.Count)
					{
						progress.Complete ();

						Stop ();
						return Sequencer2State.Finished;
					}

					// The index advances as the entry is taken, so IToDo counts entries started,
					// and WaitBetweenRow reports progress as iToDo of the list's count, e.g. 3 of
					// 8.
					current = toDoList [iToDo.Value++];
					current.StartRow ();

					if (filterWheel.Connection.IsConnected.Value)
						return Sequencer2State.SetFilter;
					return Sequencer2State.TakeImage;
				case Sequencer2State.SetFilter:
					// Filter wheel is offset
					filterWheel.Target.Value = current.FilterWheel - 1;
					return Sequencer2State.WaitForFilter;
				case Sequencer2State.WaitForFilter:
					// Stays in WaitForFilter, re-entering each step, until the wheel is idle at
					// the target; a row filter of 3 waits for position 2.
					if (filterWheel.State.Value != FilterWheelState.Idle)
						return Sequencer2State.WaitForFilter;
					if (filterWheel.Position.Value != current.FilterWheel - 1)
						return Sequencer2State.WaitForFilter;
					return Sequencer2State.TakeImage;
				case Sequencer2State.Dither:
					return Sequencer2State.TakeImage;
				case Sequencer2State.TakeImage: // Take Image
					// Dark mode is set for each capture from the sequence's exposure mode before
					// binning and exposure time, and the step then sleeps for the exposure time
					// before polling for the image.
					this.camera.DarkModeControl.DarkMode.Value = sequence.ExposureMode.Value == SequenceExposureMode.Dark;
					camera.SetBinning (current.Binning);
					camera.ExposureTime.Value.Value = current.ExposureTime;
					camera.StartExposure ();
					WaitFor (current.ExposureTime);
					return Sequencer2State.WaitForImage;
				case Sequencer2State.WaitForImage:
					var image = rawImage;
					if (image == null)
						return Sequencer2State.WaitForImage;

					// Got captured Image
					rawImage = null;
					image.SaveFITS (
						Tools.CreateDirectoryForFile (Path.Combine (sequence.ImageSaveLocation.Path.Value,
							String.Format ("{0}_{1}_{2}_of_{3}.fit", current.Filename, current.RowNumber, current.I + 1, current.N))),
						false
					);

					if (AllowScripting.Value)
						return Sequencer2State.RunScript;
					return Sequencer2State.WaitBetweenRow;
				case Sequencer2State.RunScript:
					// Script validity was checked at start
					scriptRunner.Run (current.Script);
					return Sequencer2State.WaitForScript;
				case Sequencer2State.WaitForScript:
					// IsDone is set by the runner's thread once the script process exits or fails
					// to start, so the machine polls here until then.
					if (!scriptRunner.IsDone)
						return Sequencer2State.WaitForScript;
					return Sequencer2State.WaitBetweenRow;
				case Sequencer2State.WaitBetweenRow: // For settings
					current.EndRow ();
					progress.UpdatePercent (iToDo, toDoList.Count);
					WaitFor (sequence.DelayBetweenExposures.Value.Value);
					return Sequencer2State.StartRow;
			}
			// Any state not handled above, including Finished itself, ends the run.
			return Sequencer2State.Finished;
		}

		public ISmartToggle StartStopToggle
		{
			get;
			private set;
		}

		public ISmartToggle PauseToggle
		{
			get;
			private set;
		}

		public IProgress Progress => progress;

		public IArray<ISequenceRowProgress> RowProgress => progressRows;

		public ISetableSmartHandler<bool> AllowScripting
		{
			get;
			private set;
		}

		public IScriptRunner ScriptRunner => scriptRunner;

		public ISmartHandler<int> IToDo => iToDo;

		public IArray<SequenceRowProgress> ToDoList => toDoList;

		private void PauseSequence ()
		{
			paused = true;
		}

		private void ResumeSequence ()
		{
			paused = false;
		}
	}

	/// <summary>
	/// Each Run call replaces proc and file, and the sequencer reads IsDone to learn when the
	/// background run has ended.
	/// </summary>
	class SequenceScriptRunner : IScriptRunner
	{
		public SequenceScriptRunner ()
		{
			IsDone = false;
			Error = new IxsalinError ();
		}

		private System.Diagnostics.Process proc;
		private string file;

		public void Run (string file)
		{
			this.file = file;
			IsDone = false;

			// Run Script
			if (!string.IsNullOrWhiteSpace (file))
			{
				if (!System.IO.File.Exists (file))
				{
					DebugReporter.WriteMessage ("Script Exception: Script file doesn't exist");
					this.Error.SetError (
						"Script thread failed",
						$"Script {file}:\nAn error has occured whilst trying to run your script. Please Check that the path is formatted correctly and your script is runnable."
					);
					IsDone = true;
					return;
				}

				var fullPath = System.IO.Path.GetFullPath (file);
				var process = new System.Diagnostics.ProcessStartInfo ();
				// cscript runs with //B (batch mode, no prompts) and //Nologo on the full path,
				// from the script's own directory so relative paths inside it resolve there.
				process.FileName = System.IO.Path.GetFileName ("cscript");
				process.WorkingDirectory = System.IO.Path.GetDirectoryName (fullPath);
				process.Arguments = $"//B //Nologo \"{fullPath}\"";
				proc = new System.Diagnostics.Process ();
				proc.StartInfo = process;

				var thread = new System.Threading.Thread (Thread_Main);
				thread.IsBackground = true;
				thread.Start ();
				return;
			}

			// An empty or blank path counts as done at once, with no error.
			IsDone = true;
		}

		private void Thread_Main ()
		{
			try
			{
				proc.Start ();
				proc.WaitForExit ();
			}
			catch (Exception e)
			{
				DebugReporter.WriteMessage ("Script Exception: " + e);
				this.Error.SetError (
					"Script thread failed",
					$"Script {file}:\nAn error has occured whilst trying to run your script. Please Check that the path is formatted correctly and your script is runnable."
				);
			}
			finally
			{
				proc.Close ();
				// IsDone is set in finally so the waiting state machine moves on whether the
				// script ran, failed to start or threw.
				IsDone = true;
			}
		}

		public bool IsDone { get; private set; }

		public IIxsalinError Error { get; private set; }
	}
}
