/*
 * Connects an image stacker to the settings editor and exposes its stacking options as bindable
 * settings. AstroImageStackerVM hides several stacker settings from the editor and adds three
 * read-only text rows, which it refreshes whenever the stacker's statistics change.
 * ImageStackingSettings reads and writes the stacker's own handlers directly and raises
 * FireUpdated after several of those changes. ImageStackingSettingsDetails carries the same fields
 * as plain values with their starting defaults.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.VM;
using Ixsalin.Image;

namespace Ixsalin.Image
{
	public class AstroImageStackerVM : SettingsVMBase
	{
		private IAstroImageStacker imageStacker;
		private ISettingsEditorTextItem stackInfoItem;
		private ISettingsEditorTextItem rejectInfoItem;
		private ISettingsEditorTextItem notStackedItem;
		public AstroImageStackerVM(IAstroImageStacker imageStacker)
			: base(imageStacker, true) 
		{
			this.imageStacker = imageStacker;

			// Passing false for these properties hides them in this view.
			this.settingsEditor.SetVisibilityFunction<ISetableSmartHandler<bool>>(() => imageStacker.InfiniteStacking, false);
			this.settingsEditor.SetVisibilityFunction<ISmartRangeInt>(() => imageStacker.StackLimit, false);;
			this.settingsEditor.SetVisibilityFunction<ISetableSmartHandler<bool>>(() => imageStacker.AddQToFWHM, false);
			this.settingsEditor.SetVisibilityFunction<ISetableSmartHandler<bool>>(() => imageStacker.AutoResetStack, false);
			this.settingsEditor.SetVisibilityFunction<ISetableSmartHandler<bool>>(() => imageStacker.UseImageAligner, false);
			this.settingsEditor.SetVisibilityFunction<ISetableSmartHandler<DebayerMode>>(() => imageStacker.DebayerMode, false);
			this.settingsEditor.SetVisibilityFunction<ISetableSmartHandler<PixelCombineType>>(() => imageStacker.PixelCombineType, false);
			this.settingsEditor.SetVisibilityFunction<ISetableSmartHandler<ImageCombineFailType>>(() => imageStacker.ImageCombineFailType, false);
			// The FWHM rejection level row is tied to the RejectFWHM handler, so it is shown
			// according to whether FWHM rejection is switched on.
			this.settingsEditor.SetVisibilityFunction(Tools.GetPropertyName<ISmartRangeDouble>(() => imageStacker.FWHMRejectionLevel), imageStacker.RejectFWHM);

			// The initial texts match what OnStatsUpdated produces for an empty stack, so the rows
			// read the same before the first statistics update.
			stackInfoItem = settingsEditor.AddTextItem("StackInfo", "Stack Info", null, "0 (0s)");
			rejectInfoItem = settingsEditor.AddTextItem("RejectInfo", "Rejected", null, "0");
			notStackedItem = settingsEditor.AddTextItem("NotStackedInfo", "Not Stacked", null, "0");

			this.Revert = imageStacker.RemoveImage;
			this.Reset = imageStacker.ResetStacking;

			// Every change to the stacker's Stats reruns OnStatsUpdated.
			this.AddListen(imageStacker.Stats, OnStatsUpdated);
		}

		private void OnStatsUpdated()
		{
			var stats = imageStacker.Stats;
			// Seconds are not rounded: 12 images totalling 90.5 seconds shows as "12 (90.5s)".
			stackInfoItem.Value = string.Format("{0} ({1}s)", stats.NmrImages, stats.TotalStackTime.TotalSeconds);
			rejectInfoItem.Value = stats.NmrRejected.ToString();
			notStackedItem.Value = stats.NmrNotStacked.ToString();
		}

		public ISmartAction Revert { get; private set; }
		public ISmartAction Reset { get; private set; }
	}

	/// <summary>
	/// Image stacking settings
	/// </summary>
	[ObfuscationAttribute(Exclude = true, Feature = "renaming")]
	public class ImageStackingSettings : SettingsBase<IImageStackingSettingsDetails>, IImageStackingSettings, IImageStackingSettingsDetails
	{
		public const int StackLimitMaxDefault = 10;
		private static IArray<double> FWHMRejectionValues;
		private IAstroImageStacker imageStacker;
		private RangeValueControlLinearMinMax stackLimit;
		private RangeValueControlSetValues fwhmRejectionLevel;
		static ImageStackingSettings()
		{
			// Builds the discrete list of selectable FWHM rejection levels: tenths below 10, then
			// half steps from 10.5 to 20.
			var toSet = new SimpleArray<double>();
			for (var i = 0.1; i < 10; i += 0.1)
			{
				// Repeatedly adding 0.1 drifts (the third step is about 0.30000000000000004). The
				// value is therefore scaled by 10, passed through Equation.ClosestInt and scaled
				// back, which snaps it onto the intended tenth.
				toSet.Add(0.1 * Equation.ClosestInt(10 * i), true);
			}
			// 0.5 is exact in binary, so this loop needs no snapping and yields the 20 values
			// 10.5, 11, ... 20.
			for (var i = 10.5; i <= 20; i += 0.5)
			{
				toSet.Add(i, true);
			}
			FWHMRejectionValues = toSet;
		}

		public ImageStackingSettings(IAstroImageStacker imageStacker)
		{
			this.imageStacker = imageStacker;
            // The stack limit slider runs from 0 to StackLimitMaxDefault in steps of 1. It starts
            // at the stacker's current limit and writes changes straight back to that limit.
            stackLimit = new RangeValueControlLinearMinMax(0, StackLimitMaxDefault, 1, imageStacker.StackLimit.Value.Value, RangeValueSetter.CreateInt(imageStacker.StackLimit.Value));
            // The rejection level can only take values from FWHMRejectionValues, and every change
            // goes through AssertRejection.
            fwhmRejectionLevel = new RangeValueControlSetValues(FWHMRejectionValues, 10, RangeValueSetter.CreateDouble(AssertRejection));
		}

		public void ResetStacking()
		{
			imageStacker.ResetStacking.Perform();
		}

		/// <summary>
		/// Pushes the chosen level into the stacker and raises an update; it accepts every value by
		/// returning true.
		/// </summary>
		bool AssertRejection(double value)
		{
			imageStacker.FWHMRejectionLevel.Value.Value = value;
			FireUpdated();
			return true;
		}

		public bool StackImage
		{
			get { return imageStacker.StackImage.Value; }
			set
			{
				imageStacker.StackImage.Value = value;
				FireUpdated();
			}
		}

		public bool InfiniteStacking
		{
			get { return imageStacker.InfiniteStacking.Value; }
			set
			{
				imageStacker.InfiniteStacking.Value = value;
				FireUpdated();
			}
		}

		public PixelCombineType PixelCombineType
		{
			get { return imageStacker.PixelCombineType.Value; }
			// Unlike the neighbouring setters, this one raises no FireUpdated.
			set { imageStacker.PixelCombineType.Value = value; }
		}

		public bool RejectFWHM
		{
			get { return imageStacker.RejectFWHM.Value; }
			set
			{
				imageStacker.RejectFWHM.Value = value;
				FireUpdated();
			}
		}

		public IRangeValueControl StackLimit
        {
            get { return stackLimit; }
        }

        /// <summary>
        /// Both explicit implementations hand out the same range control objects as the public
        /// properties, so the two views share one state.
        /// </summary>
        IRangeDetails IImageStackingSettingsDetails.StackLimit
        {
            get { return stackLimit; }
        }

		public IRangeValueControl FWHMRejectLevel
		{
            get { return fwhmRejectionLevel; }
        }
		IRangeDetails IImageStackingSettingsDetails.FWHMRejectLevel
        {
            get { return fwhmRejectionLevel; }
        }
	}

	/// <summary>
	/// Image stacking settings details
	/// </summary>
	[ObfuscationAttribute(Exclude = true, Feature = "renaming")]
	public class ImageStackingSettingsDetails : SettingsDetailsBase<IImageStackingSettingsDetails>, IImageStackingSettingsDetails
	{
		RangeDetails stackLimit;
		RangeDetails rejectionLevel;
		/// <summary>
		/// Defaults are stacking off, infinite stacking on, stack limit 5, sigma-throw combining
		/// and rejection level 10. AutoRejectImages and RejectFWHM start false, the bool default.
		/// </summary>
		public ImageStackingSettingsDetails()
		{ 
			StackImage = false;
			InfiniteStacking = true;
            stackLimit = new RangeDetails(5);
			this.PixelCombineType = PixelCombineType.SigmaThrow;
			rejectionLevel = new RangeDetails(10);
		}

		public bool StackImage { get; set; }
		public bool InfiniteStacking { get; set; }
        public IRangeDetails StackLimit
        {
            get { return stackLimit; }
        }
		public PixelCombineType PixelCombineType { get; set; }
		public bool AutoRejectImages { get; set; }
		public bool RejectFWHM { get; set; }
		public IRangeDetails FWHMRejectLevel
		{
            get { return rejectionLevel; }
        }
    }
}
