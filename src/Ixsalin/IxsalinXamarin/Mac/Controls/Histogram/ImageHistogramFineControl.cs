/*
 * Lets the user edit one of three levels (black, gray or white) of a bound pixel stretcher through
 * one shared range control, with three toggles choosing the level. The bindable PixelStretcher
 * property feeds a PixelStretcherHolder. Whenever that holder reports new values, or a toggle
 * picks a new level, the range holder is refreshed from the selected level. SetLevel reloads the
 * range holder from the level, while AssertValue copies only the current value.
 */
using Xamarin.Forms;
using Ixsalin.Image;
using Ixsalin.Core;

namespace Ixsalin.IxsalinXamarin.Mac.Controls.Histogram
{
	public partial class ImageHistogramFineControl : ContentView
	{
		public static readonly BindableProperty PixelStretcherProperty = BindableProperty.Create(nameof(PixelStretcher), typeof(IPixelStretcher), typeof(ImageHistogramFineControl), default(ImageHistogramFineControl), BindingMode.TwoWay,
			propertyChanged: OnPixelStretcherChanged);


		public Ixsalin.Image.IPixelStretcher PixelStretcher
		{
			get { return (Ixsalin.Image.IPixelStretcher)GetValue(PixelStretcherProperty); }
			set { SetValue(PixelStretcherProperty, value); }
		}

		/// <summary>
		/// Runs when the bound value changes: hands the property's current value to the holder,
		/// then refreshes the displayed value.
		/// </summary>
		static void OnPixelStretcherChanged(BindableObject obj, object oldVal, object newVal)
		{
			ImageHistogramFineControl control = obj as ImageHistogramFineControl;

			if (control != null)
			{
				control.SetPixelStretcher(control.PixelStretcher);
			}

		}

		enum LevelMode
		{  Black, Gray, White	}

		LevelMode levelMode;

		Ixsalin.Core.SmartToggle goBlack;
		Ixsalin.Core.SmartToggle goWhite;
		Ixsalin.Core.SmartToggle goGray;
		Ixsalin.Core.SmartRangeIntHolder smartRangeHolder;

		/// <summary>
		/// Holder around the bound stretcher; its ValuesUpdated event drives AssertValue so the
		/// range follows edits made elsewhere.
		/// </summary>
		Ixsalin.Image.PixelStretcherHolder pixelStretcher;

		public ImageHistogramFineControl()
		{
			InitializeComponent();

			smartRangeHolder = new SmartRangeIntHolder();
			pixelStretcher = new PixelStretcherHolder();
			// Subscribed before any stretcher is set, so every later update refreshes the range.
			pixelStretcher.ValuesUpdated.Updated += (i) => {OnPixelStretcherUpdated();};
			rangeControl.SmartRangeInt = smartRangeHolder;

			this.goBlack = new SmartToggle(new Ixsalin.Core.SmartAction( ()=> { SetLevel(LevelMode.Black); }), string.Empty, SmartAction.Empty, string.Empty);
			this.goGray = new SmartToggle(new Ixsalin.Core.SmartAction(() => { SetLevel(LevelMode.Gray); }), string.Empty, SmartAction.Empty, string.Empty);
			this.goWhite = new SmartToggle(new Ixsalin.Core.SmartAction(() => { SetLevel(LevelMode.White); }), string.Empty, SmartAction.Empty, string.Empty);

			black.Toggle = goBlack;
			gray.Toggle = goGray;
			white.Toggle = goWhite;
			// Black is the starting level; this call must follow creation of all three toggles,
			// since SetLevel switches each of them.
			SetLevel(LevelMode.Black);

		}

		private void SetPixelStretcher(IPixelStretcher value)
		{
			pixelStretcher.Set(value);
			AssertValue();
		}

		void OnPixelStretcherUpdated()
		{

			AssertValue();
		}

		/// <summary>
		/// Copies the selected level's current value into the range holder; returns early while the
		/// named black view is null.
		/// </summary>
		void AssertValue()
		{
			if (pixelStretcher == null) return;
			if (black == null) return;

			switch (this.levelMode)
			{
				case LevelMode.Black:
					this.smartRangeHolder.Value.Value = this.pixelStretcher.Black.Value.Value;

					break;
				case LevelMode.White:
					this.smartRangeHolder.Value.Value = this.pixelStretcher.White.Value.Value;
					break;
				case LevelMode.Gray:
					this.smartRangeHolder.Value.Value = this.pixelStretcher.Gray.Value.Value;
					break;
			}

		}

		void SetLevel(LevelMode mode)
		{
			if (black == null) return;

			levelMode = mode;

			// Exactly one toggle ends up on, the one matching mode.
			goBlack.SetIsOn(mode == LevelMode.Black);
			goWhite.SetIsOn(mode == LevelMode.White);
			goGray.SetIsOn(mode == LevelMode.Gray);

			if (pixelStretcher != null)
			{
				// SetFrom loads the range holder from the chosen level before AssertValue copies
				// its value.
				switch (mode)
				{
					case LevelMode.Black:
						this.smartRangeHolder.SetFrom(this.pixelStretcher.Black); break;
					case LevelMode.Gray:
						this.smartRangeHolder.SetFrom(this.pixelStretcher.Gray); break;
					case LevelMode.White:
						this.smartRangeHolder.SetFrom(this.pixelStretcher.White); break;
				}
			}

			

			AssertValue();
		}
	}
}
