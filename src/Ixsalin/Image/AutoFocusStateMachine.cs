/*
 * Sweeps the focuser across a span centred on its current position, takes one exposure at each
 * step, and records each focuser position with the HFRCalculator value of its image. The points
 * are then fitted with FocusVCurveCalculator. Start(x, y, w, h) fixes the sweep and hands control
 * to the base state machine. Its Update cycles move the focuser, wait for it to stop, expose, and
 * wait for a frame pushed in through SetLatestImage. The stop that ends a run moves the focuser to
 * the fitted position, or back to where it began if the fit fails.
 */
using System;
using Ixsalin.Core;

namespace Ixsalin.Image
{
	public class AutoFocusStateMachine : IxsalinStateMachine<AutoFocusStateMachine.AutoFocusStateMachineState>
	{
		public enum AutoFocusStateMachineState
		{
			// start state
			Start,
			WaitingForPosition,
			TakingImage,
			WaitingForImage,
			Finished
		}

		private IFocuser focuser;
		private ICamera2 camera;

		/// <summary>
		/// Focuser position at Start. OnStop moves back here unless CalculateResults has replaced
		/// it with the fitted best position.
		/// </summary>
		private int initialPosition;
		private int startPosition;
		private double dPosition;
		private int nImage;
		private string saveDir;
		private string testDir;

		private SmartHandler<int> centralPosition;
		private Progress progress;
		/// <summary>
		/// Set only while the state is WaitingForImage and cleared by ProcessImage, so a non-null
		/// value means a frame for the current position is waiting.
		/// </summary>
		private IImage latestImage;

		private SmartHandler<double> hfr;

		private HFRCalculator hfrCalculator;

		private SimpleArray<IFocusVCurveInfo> vCurveInfo;
		private FocusVCurveCalculator vCurveCalculator;

		private const int WindowSize = 20;

		public AutoFocusStateMachine(ITimingHelper timing, IFocuser focuser, ICamera2 camera,
		                             string saveDir, IIxsalinMemoryMappedFileFactory mmfFactory) : base(timing, "AutoFocusStateMachine")
		{
			this.focuser = focuser;
			this.camera = camera;
			this.saveDir = saveDir;
			
			this.startPosition = 0;
			this.dPosition = 0;
			this.nImage = 0;
			this.latestImage = null;
			this.hfrCalculator = new HFRCalculator(mmfFactory);

			this.vCurveInfo = new SimpleArray<IFocusVCurveInfo>();
			this.vCurveCalculator = new FocusVCurveCalculator();
			
			this.progress = new Progress();
			this.centralPosition = new SmartHandler<int>(0);
			this.hfr = new SmartHandler<double>(0.0);
			this.Range = SmartRangeInt.CreateLinear(0, 10000, 100, 25);
			this.NmrPosition = SmartRangeInt.CreateLinear(0, 100, 50, 1);
		}

		/// <summary>
		/// Frames arriving in any other state are dropped, so only a frame that comes after the
		/// exposure started in WaitingForPosition is paired with a position.
		/// </summary>
		public void SetLatestImage(IImage image)
		{
			if(CurrentState.Value != AutoFocusStateMachineState.WaitingForImage) {
				return;
			}

			latestImage = image;
		}

		public void Start(int x, int y, int w, int h)
		{
			camera.SetSubFrame(x, y, w, h);
			
			this.vCurveInfo.Clear();
			this.vCurveCalculator.Reset();
			progress.Start(0);
			
			nImage = NmrPosition.Value.Value;
						
			// The sweep starts half the range below the current position. At 5000 with Range 100
			// and 50 images, startPosition is 4950 and dPosition is 2.
			startPosition = (int) Equation.ClosestInt(focuser.Position.Value - 0.5 * Range.Value.Value);
			dPosition = (1.0 * Range.Value.Value) / nImage;
			
			initialPosition = focuser.Position.Value;
			centralPosition.Value = initialPosition;
			
			Start(AutoFocusStateMachineState.Start);
		}

		protected override void OnStop()
		{
			SetPosition(initialPosition);
		}
		
		protected override AutoFocusStateMachineState Update(AutoFocusStateMachineState state)
		{
			switch(state) {
				case AutoFocusStateMachineState.Start:
					testDir = Tools.GetDirectoryNameNow(saveDir, @"AutoFocusData\AutoFocusData");
					Tools.CreateDirectory(testDir, false);

					SetPosition(startPosition);
					return AutoFocusStateMachineState.WaitingForPosition;

				case AutoFocusStateMachineState.WaitingForPosition:
					if(focuser.IsMoving.Value) {
						return AutoFocusStateMachineState.WaitingForPosition;
					}

					camera.StartExposure();
					return AutoFocusStateMachineState.WaitingForImage;

				case AutoFocusStateMachineState.WaitingForImage:
					if(latestImage == null) {
						return AutoFocusStateMachineState.WaitingForImage;
					}

					ProcessImage();

					// The positions visited are startPosition + k * dPosition for k from 0 to
					// nImage - 1. In the example above these are 4950, 4952 ... 5048.
					int nImagesSoFar = vCurveInfo.Count;
					if(nImagesSoFar >= nImage) {
						progress.Complete();
						CalculateResults();
						return AutoFocusStateMachineState.Finished;
					}
					
					// With 10 of 50 images done, this reports 20 percent.
					progress.UpdatePercent((double) Equation.ClosestInt(100.0 * (nImagesSoFar/(double) nImage)));
					
					SetPosition(Equation.ClosestInt(startPosition + nImagesSoFar * dPosition));
					return AutoFocusStateMachineState.WaitingForPosition;

				case AutoFocusStateMachineState.Finished:
					// Stop runs OnStop, which makes the final focuser move.
					Stop();
					return AutoFocusStateMachineState.Finished;

				default:
					throw new Exception("AutoFocusStateMachine - Update - State Not Valid");
			}
		}
		
		private void ProcessImage()
		{
			IImage img = latestImage;
			latestImage = null;

			// The position is read back from the focuser rather than taken from the requested
			// target.
			int position = focuser.Position.Value;

			double hfr = hfrCalculator.CalculateForStarImage(img);

			vCurveInfo.Add(new FocusVCurveInfo(position, hfr), true);
		}

		private void CalculateResults()
		{
			double result;
			if(vCurveCalculator.TryCalculateResult(vCurveInfo, out result)) {
				// The stop that follows Finished makes the one move, here to the best position.
				initialPosition = Equation.ClosestInt(result);
				hfr.Value = vCurveInfo.Last.Value;
			}
			else {
				hfr.Value = 0;
			}
		}

		private void SetPosition(int position)
		{
			focuser.TargetPosition.Value.Value = position;
			focuser.SetPosition.Perform();
		}
		
		public ISmartHandler<int> CentralPosition { get { return centralPosition; } }
		public ISmartRangeInt Range { get; private set; }
		public ISmartRangeInt NmrPosition { get; private set; }

		public IProgress Progress { get { return progress; } }
		public IArray<IFocusVCurveInfo> FocusVCurvePoints { get { return vCurveInfo; } }
		public IFocusVCurveParams VCurveResult { get { return vCurveCalculator.Result; } }

		public ISmartHandler<double> HFR { get { return hfr; } }
	}
}
