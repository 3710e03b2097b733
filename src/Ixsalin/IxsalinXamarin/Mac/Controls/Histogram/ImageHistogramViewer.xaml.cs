/*
 * Shows an image's histogram as curves on a SkiaSharp canvas, with draggable black, gray and white
 * markers that edit a pixel stretcher and a colour adjuster that edits per-channel colour-balance
 * offsets. Setting the ImageHistogram bindable property rewires every settable holder to the
 * histogram's sources, after which updates arrive as events. New images come through imageFF, are
 * skipped if their ID matches the last one drawn, and are reduced to histograms that feed
 * ColourLine curves scaled by axisHelper. Marker drags write rounded values back into the
 * stretcher, and stretcher changes move the markers, so the two stay in step. Touch input is
 * turned into canvas coordinates and routed either to the adjuster or to the markers, and every
 * state change ends by invalidating the canvases so the paint handlers redraw.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using SkiaSharp.Views.Forms;

using Ixsalin.Image;
using Ixsalin.Image.Control;
using Ixsalin.Core;
using System.Collections.Generic;

using Ixsalin.IxsalinXamarin.Mac.Extensions;

namespace Ixsalin.IxsalinXamarin.Mac.Controls.Histogram
{
    public partial class ImageHistogramViewer : ContentView
    {
        /// <summary>
        /// ID of the last image drawn; -1 means none, so the next non-null image is always redrawn.
        /// </summary>
        int prevImageID;
        /// <summary>
        /// Path of the stretch curve, built in gradientLineAxisHelper space, where Y runs from 0 to
        /// 65535.
        /// </summary>
        SKPath gradientLine;

        /// <summary>
        /// Markers for the stretcher's black, white and gray levels; their bounds keep black below
        /// gray and gray below white.
        /// </summary>
        MovableLine blackLine;
        MovableLine whiteLine;
        MovableLine grayLine;

        /// <summary>
        /// Histogram curves; monoLine is used for mono images, the other three for colour images.
        /// </summary>
        ColourLine monoLine;
        ColourLine redLine;
        ColourLine greenLine;
        ColourLine blueLine;

        ColourAdjuster colourAdjuster;
        /// <summary>
        /// axisHelper maps histogram values to screen points; gradientLineAxisHelper shares the X
        /// range but keeps Y fixed at 0..65535 for the stretch curve.
        /// </summary>
        AxisHelper axisHelper;
        AxisHelper gradientLineAxisHelper;

        /// <summary>
        /// Holds the current image and raises Updated with each new one, which drives
        /// AssertHistogram.
        /// </summary>
        SmartFireAndForgetHolder<IPreFilteredImage> imageFF;
        PixelStretcherHolder pixelStretcher;
        IColourBalance colourBalance;


        IImageHistogramViewerControl imageHistogramControl;

        /// <summary>
        /// Settable holders: each keeps a default value until SetImageHistogram attaches the
        /// histogram's handler, and raises Updated on change.
        /// </summary>
        SmartSettableHandlerHolder<HistogramAxisType> xAxisType;
        SmartSettableHandlerHolder<HistogramAxisType> yAxisType;
        
        SmartSettableHandlerHolder<double> xMin;
        SmartSettableHandlerHolder<double> xMax;

        SmartSettableHandlerHolder<ImageHistogramMouseButtonMode> mouseMode;

        SmartSettableHandlerHolder<ImageHistogramNormalTickType> normalTickType;

        /// <summary>
        /// Filled by AddTick and painted by OnAxisCanvasBlit; DrawTicks clears both before
        /// rebuilding them.
        /// </summary>
        List<Line> tickLines;
        List<Tuple<string, SKPoint, SKPaint>> tickText;

        public ImageHistogramViewerControlView histControlView;

        public static readonly BindableProperty ImageHistogramProperty = BindableProperty.Create(nameof(ImageHistogram), typeof(IImageHistogram), typeof(ImageHistogramViewer), default(IImageHistogram), propertyChanged: OnImageHistogramChanged);
        public IImageHistogram ImageHistogram
        {
            get => (IImageHistogram)GetValue(ImageHistogramProperty);
            set => SetValue(ImageHistogramProperty, value);
        }

        /// <summary>
        /// Any new ImageHistogram value is passed straight to SetImageHistogram, which rebinds
        /// every source.
        /// </summary>
        static void OnImageHistogramChanged(BindableObject obj, object oldVal, object newVal)
        {
            var viewer = obj as ImageHistogramViewer;
            if (viewer != null)
                viewer.SetImageHistogram(viewer.ImageHistogram);
        }


        public ImageHistogramViewer()
        {
            InitializeComponent();
            imageFF = new SmartFireAndForgetHolder<IPreFilteredImage>();
            imageFF.Updated += AssertHistogram;

            pixelStretcher = new PixelStretcherHolder(new Ixsalin.Image.PixelStretcher());
            pixelStretcher.ValuesUpdated.Updated += (i) => OnPixelStretcherUpdated();
            colourBalance = null;

            imageHistogramControl = null;

            // Both axes start logarithmic until a histogram supplies its own axis types.
            xAxisType = new SmartSettableHandlerHolder<HistogramAxisType>(HistogramAxisType.Log);
            xAxisType.Updated += AssertAxes;

            yAxisType = new SmartSettableHandlerHolder<HistogramAxisType>(HistogramAxisType.Log);
            yAxisType.Updated += AssertAxes;

            xMin = new SmartSettableHandlerHolder<double>(PixelStretcher.BlackLevelDefault);
            xMin.Updated += AssertXAxes;

            xMax = new SmartSettableHandlerHolder<double>(PixelStretcher.WhiteLevelDefault);
            xMax.Updated += AssertXAxes;

            mouseMode = new SmartSettableHandlerHolder<ImageHistogramMouseButtonMode>(ImageHistogramMouseButtonMode.Default);
            
            normalTickType = new SmartSettableHandlerHolder<ImageHistogramNormalTickType>(ImageHistogramNormalTickType.Default);


            axisHelper = new AxisHelper();
            axisHelper.SetValues(xMin, xMax, 0, 100);
            tickLines = new List<Line>();
            tickText = new List<Tuple<string, SKPoint, SKPaint>>();


            pixelStretcher = new PixelStretcherHolder();
            pixelStretcher.ValuesUpdated.Updated += (i) => OnPixelStretcherUpdated();

            axisHelper = new AxisHelper();
            axisHelper.SetValues(xMin, xMax, 0, 100); // these values will be updated when things are refreshed
            gradientLineAxisHelper = new AxisHelper();
            // The gradient helper's Y range is 0..65535 so the stretch curve spans the full plot
            // height whatever the bucket counts are.
            gradientLineAxisHelper.SetValues(xMin, xMax, 0, 65535);

            gradientLine = new SKPath();

            // The curves take the X range holders so AssertXAxes can later replace the range.
            monoLine = new ColourLine(new SKColor(255, 255, 255), axisHelper, xMin, xMax);
            redLine = new ColourLine(new SKColor(255, 0, 0), axisHelper, xMin, xMax);
            blueLine = new ColourLine(new SKColor(0, 0, 255), axisHelper, xMin, xMax);
            greenLine = new ColourLine(new SKColor(0, 255, 0), axisHelper, xMin, xMax);

            // Black starts one step above xMin and white one step below xMax, so with an X range
            // of 0..100 they begin at 1 and 99.
            blackLine = new MovableLine(MainGrid, new SKColor(0, 0, 0), (int)xMin + 1, axisHelper);
            blackLine.BoundLow = (int)xMin;
            blackLine.BoundHigh = (int)xMax - 1;
            blackLine.CurrentPositionChanged += OnBlackLineCurrentPositionChanged;

            whiteLine = new MovableLine(MainGrid, new SKColor(255, 255, 255), (int)xMax - 1, axisHelper);
            whiteLine.BoundLow = (int)xMin;
            whiteLine.BoundHigh = (int)xMax - 1;
            whiteLine.CurrentPositionChanged += OnWhiteLineCurrentPositionChanged;

            // Gray starts at the midpoint of the X range, truncated: 0..100 gives 50. Its bounds
            // come from the black and white positions set just above, so those two must be created
            // first.
            grayLine = new MovableLine(MainGrid, new SKColor(139, 69, 19), (int)(xMin + 0.5 * (xMax - xMin)), axisHelper);
            grayLine.BoundLow = blackLine.CurrentPosition;
            grayLine.BoundHigh = whiteLine.CurrentPosition;
            grayLine.CurrentPositionChanged += OnGrayLineCurrentPositionChanged;

            colourAdjuster = new ColourAdjuster(MainGrid, axisHelper);
            colourAdjuster.ValueUpdated += OnColourAdjusterValueUpdated;


            // At this point the grid may not have been laid out yet; OnSizeChanged sets the real
            // size later.
            axisHelper.SetWidthAndHeight(MainGrid.Width, MainGrid.Height);
            gradientLineAxisHelper.SetWidthAndHeight(MainGrid.Width, MainGrid.Height);

            // Any change to a stretcher level rebuilds the gradient line and invalidates the
            // surfaces, leaving the curves in place.
            pixelStretcher.Black.Value.Updated += Value_Updated;
            pixelStretcher.White.Value.Updated += Value_Updated;
            pixelStretcher.Gray.Value.Updated += Value_Updated;

            // Runs the full refresh once by hand, because the earlier Updated subscriptions may
            // have fired while the markers were still null and been ignored by the guards.
            AssertAxes();
            AssertValues();
            Redraw(null);
            DrawTicks();

            MainCanvas.InvalidateSurface();

            // Subscribed last, so a resize never sees half-built markers.
            SizeChanged += OnSizeChanged;
        }

        void Value_Updated()
        {
            UpdateGradientLine();
            InvalidateSurfaces();
        }

        /// <summary>
        /// Expects a non-null histogram, because every member is read from it. Holders are rebound
        /// before the Assert calls, so the refresh reads the new sources.
        /// </summary>
        void SetImageHistogram(IImageHistogram histogram)
        {
            imageFF.Set(histogram.Image);
            pixelStretcher.Set(histogram.PixelStretcher);
            colourBalance = histogram.ColourBalance;
            imageHistogramControl = histogram.ImageHistogramControl;
            xAxisType.SetHandler(histogram.XAxisType);
            yAxisType.SetHandler(histogram.YAxisType);
            xMin.SetHandler(histogram.XMin);
            xMax.SetHandler(histogram.XMax);
            mouseMode.SetHandler(histogram.MouseMode);
            normalTickType.SetHandler(histogram.NormalTickType);

            // Passing null resets prevImageID and empties the curves; the image itself comes
            // through imageFF's Updated event.
            AssertHistogram(null);
            AssertColourBalance();
            UpdateGradientLine();
            AssertHistogramMode();
        }

        /// <summary>
        /// Keeps white and gray at least one step above black, then writes black back into the
        /// stretcher rounded to the nearest ushort.
        /// </summary>
        void OnBlackLineCurrentPositionChanged(object sender, EventArgs e)
        {
            whiteLine.BoundLow = blackLine.CurrentPosition + 1;
            grayLine.BoundLow = blackLine.CurrentPosition + 1;
            if (pixelStretcher != null)
                pixelStretcher.Black.Value.Value = Equation.ClosestUShort(blackLine.CurrentPosition);

            UpdateGradientLine();
        }

        /// <summary>
        /// Mirror of the black handler: black and gray are held at least one step below white.
        /// </summary>
        void OnWhiteLineCurrentPositionChanged(object sender, EventArgs e)
        {
            blackLine.BoundHigh = whiteLine.CurrentPosition - 1;
            grayLine.BoundHigh = whiteLine.CurrentPosition - 1;
            if (pixelStretcher != null)
                pixelStretcher.White.Value.Value = Equation.ClosestUShort(whiteLine.CurrentPosition);

            UpdateGradientLine();
        }

        void OnGrayLineCurrentPositionChanged(object sender, EventArgs e)
        {
            if (pixelStretcher != null)
                pixelStretcher.Gray.Value.Value = Equation.ClosestUShort(grayLine.CurrentPosition);

            UpdateGradientLine();
        }

        /// <summary>
        /// Stretcher values have changed from outside, so the markers follow them and the curve is
        /// rebuilt.
        /// </summary>
        void OnPixelStretcherUpdated()
        {
            AssertValues();
            UpdateGradientLine();
        }

        void AssertValues()
        {
            // this is called BEFORE the blackLine, etc. are initialised
            // therefore we have to check - esp on iOS
            if (blackLine == null) return;

            blackLine.SetCurrentPosition(pixelStretcher.Black.Value.Value);
            whiteLine.SetCurrentPosition(pixelStretcher.White.Value.Value);
            grayLine.SetCurrentPosition(pixelStretcher.Gray.Value.Value);

            // Black and white keep a two-step gap and gray a one-step gap, so gray always has a
            // free slot between them. With black 100 and white 1000, black may rise to 998, white
            // may fall to 102 and gray stays within 101..999.
            blackLine.BoundHigh = pixelStretcher.White.Value.Value - 2;
            grayLine.BoundHigh = pixelStretcher.White.Value.Value - 1;

            whiteLine.BoundLow = pixelStretcher.Black.Value.Value + 2;
            grayLine.BoundLow = pixelStretcher.Black.Value.Value + 1;
        }

        void AssertHistogramMode()
        {
            // this is called BEFORE the blackLine, etc. are initialised
            // therefore we have to check - esp on iOS
            if (colourAdjuster == null) return;

            // Reads imageHistogramControl without a null check, so this requires SetImageHistogram
            // to have run first.
            if (imageHistogramControl.Mode.Value == ImageHistogramViewerMode.BlackWhite)
            {
                // The black and white mode hides the adjuster, which hands mouse input back to the
                // black, gray and white markers in OnTouchEffectAction.
                colourAdjuster.Visibility = false;
            }
            else
            {
                // Loads the active channel's current offset into the adjuster so dragging starts
                // from the stored value.
                colourAdjuster.Visibility = true;
                if (imageHistogramControl.Mode.Value == ImageHistogramViewerMode.Red)
                {
                    colourAdjuster.Value = colourBalance.RedOffset.Value.Value;
                }
                else if (imageHistogramControl.Mode.Value == ImageHistogramViewerMode.Green)
                {
                    colourAdjuster.Value = colourBalance.GreenOffset.Value.Value;
                }
                else if (imageHistogramControl.Mode.Value == ImageHistogramViewerMode.Blue)
                {
                    colourAdjuster.Value = colourBalance.BlueOffset.Value.Value;
                }
            }

            InvalidateSurfaces();
        }

        /// <summary>
        /// Writes the adjuster value into whichever channel is active. In BlackWhite mode no branch
        /// matches and nothing is stored.
        /// </summary>
        void OnColourAdjusterValueUpdated(object sender, EventArgs e)
        {
            if (imageHistogramControl.Mode.Value == ImageHistogramViewerMode.Red)
            {
                colourBalance.RedOffset.Value.Value = colourAdjuster.Value;
            }
            else if (imageHistogramControl.Mode.Value == ImageHistogramViewerMode.Green)
            {
                colourBalance.GreenOffset.Value.Value = colourAdjuster.Value;
            }
            else if (imageHistogramControl.Mode.Value == ImageHistogramViewerMode.Blue)
            {
                colourBalance.BlueOffset.Value.Value = colourAdjuster.Value;
            }
            InvalidateSurfaces();
        }

        void AssertHistogram(IPreFilteredImage image)
        {
            Redraw(image);
        }

        /// <summary>
        /// Rebuilds everything that depends on the image, or only clears it when the image is null.
        /// Re-sending the same image ID does nothing, which keeps repeated updates cheap.
        /// </summary>
        void Redraw(IPreFilteredImage preFilteredImage)
        {
            if (AxisCanvas == null) return;

            if (preFilteredImage == null)
            {
                prevImageID = -1;
            }
            else
            {
                if (prevImageID == preFilteredImage.ID)
                    return; // do nothing
                else
                    prevImageID = preFilteredImage.ID;
            }

            UpdateGradientLine();
            tickLines.Clear();
            tickText.Clear();
            DrawTicks();

            var imageNullable = preFilteredImage?.Image;

            // All four curves are emptied first, so switching from a colour image to a mono one
            // leaves no stale channel curves.
            monoLine.SetHistogram(null);
            redLine.SetHistogram(null);
            greenLine.SetHistogram(null);
            blueLine.SetHistogram(null);

            // Returns before invalidating, so the emptied curves show on the next repaint.
            if (imageNullable == null)
            {
                return;
            }

            // Image types other than Mono and Colour draw no curve, but the surfaces are still
            // invalidated below.
            switch (imageNullable.Type)
            {
                case ImageType.Mono:
                    DrawMonoImage(imageNullable as IMonoImage);
                    break;
                case ImageType.Colour:
                    DrawColourImage(imageNullable as IColourImage);
                    break;
            }
            
            InvalidateSurfaces();
        }

        void DrawMonoImage(IMonoImage monoImage)
        {
            if (monoImage == null) return;

            IHistogram histogram = null;
            Ixsalin.Core.Performance.App.TimeAction(IxsalinImagePerformanceSections.ImageHistogramViewerRedrawDrawImageCalcHisto, () =>
            {
                // Without a control, the histogram uses a 0.1 margin and keeps zero values; with
                // one, the control decides the margin and whether zero is ignored.
                if (imageHistogramControl == null)
                {
                    histogram = monoImage.Pixels.ReducedHistogram(.1, false);
                }
                else
                {
                    if (imageHistogramControl.UseHistogramMargin)
                        histogram = monoImage.Pixels.ReducedHistogram(.1, imageHistogramControl.IgnoreZero);
                    else
                        histogram = monoImage.Pixels.ReducedHistogram(0, imageHistogramControl.IgnoreZero);
                }
            });

            // The Y axis runs up to the tallest bucket, so the highest peak touches the top of the
            // plot.
            axisHelper.SetYValues(0, histogram.MaxBucketValue());
            gradientLineAxisHelper.SetYValues(0, 65535);
            Ixsalin.Core.Performance.App.TimeAction(IxsalinImagePerformanceSections.ImageHistogramViewerRedrawDrawImageSetHisto, () =>
            {
                monoLine.SetHistogram(histogram);
            });
        }

        void DrawColourImage(IColourImage colourImage)
        {
            AssertColourImage(colourImage);
        }

        void AssertColourImage(IColourImage colourImage)
        {
            if (colourImage == null) return;

            redLine.Clear();
            blueLine.Clear();
            greenLine.Clear();

            AssertColourBalance();

            // Colour channels always use the 0.1 margin; IgnoreZero is not applied to them.
            IHistogram redHistogram = colourImage.RedPixels.ReducedHistogram(.1);
            IHistogram blueHistogram = colourImage.BluePixels.ReducedHistogram(.1);
            IHistogram greenHistogram = colourImage.GreenPixels.ReducedHistogram(.1);

            var redMax = redHistogram.MaxBucketValue();
            var blueMax = blueHistogram.MaxBucketValue();
            var greenMax = greenHistogram.MaxBucketValue();

            // All three channels share one Y scale, the largest of their peaks: maxima of 500,
            // 1200 and 800 give 0..1200, so the channels can be compared by height.
            var YMax = Equation.Max(redMax, blueMax);
            YMax = Equation.Max(YMax, greenMax);
            axisHelper.SetYValues(0, YMax);
            gradientLineAxisHelper.SetYValues(0, 65535);

            redLine.SetHistogram(redHistogram);
            blueLine.SetHistogram(blueHistogram);
            greenLine.SetHistogram(greenHistogram);

            InvalidateSurfaces();
        }

        /// <summary>
        /// Copies each channel's offset and stretch from the colour balance onto its curve; it does
        /// nothing until a histogram has supplied a balance.
        /// </summary>
        void AssertColourBalance()
        {
            if (colourBalance == null) return;

            redLine.Offset = colourBalance.RedOffset.Value.Value;
            redLine.Stretch = colourBalance.RedStretch.Value.Value;
            blueLine.Offset = colourBalance.BlueOffset.Value.Value;
            blueLine.Stretch = colourBalance.BlueStretch.Value.Value;
            greenLine.Offset = colourBalance.GreenOffset.Value.Value;
            greenLine.Stretch = colourBalance.GreenStretch.Value.Value;

            InvalidateSurfaces();
        }

        void AssertAxes()
        {
            // this is called BEFORE the blackLine, etc. are initialised
            // therefore we have to check - esp on iOS
            if (axisHelper == null) return;

            // The gradient helper only takes the X axis type, because its Y axis stays linear
            // 0..65535.
            axisHelper.SetXAxisType(xAxisType);
            axisHelper.SetYAxisType(yAxisType);
            gradientLineAxisHelper.SetXAxisType(xAxisType);

            // this is called BEFORE the blackLine, etc. are initialised
            // therefore we have to check - esp on iOS
            if (blackLine == null) return;

            blackLine.Refresh();
            whiteLine.Refresh();
            grayLine.Refresh();

            DrawTicks();
            InvalidateSurfaces();
        }

        /// <summary>
        /// Pushes the current X range into every curve and into axisHelper, then rebuilds the ticks
        /// at the new positions.
        /// </summary>
        void AssertXAxes()
        {
            monoLine.XMin = xMin;
            monoLine.XMax = xMax;
            redLine.XMin = xMin;
            redLine.XMax = xMax;
            greenLine.XMin = xMin;
            greenLine.XMax = xMax;
            blueLine.XMin = xMin;
            blueLine.XMax = xMax;
            axisHelper.SetXValues(xMin, xMax);

            DrawTicks();
            InvalidateSurfaces();
        }

        /// <summary>
        /// Builds the stretch curve from (black, 0) to (white, 65535) through 29 interior points.
        /// Each step advances Y evenly, and X comes from the power curve that CalculatePowerValue
        /// derives from where gray sits between black and white.
        /// </summary>
        void UpdateGradientLine()
        {
            // this is called BEFORE the blackLine, etc. are initialised
            // therefore we have to check - esp on iOS
            if (pixelStretcher == null) return;

            double black = pixelStretcher.Black.Value.Value;
            double white = pixelStretcher.White.Value.Value;
            double gray = pixelStretcher.Gray.Value.Value;
            double range = white - black;
            // range is zero only if black equals white, which the marker bounds keep from
            // happening while dragging.
            double pow = Equation.CalculatePowerValue(gray - black, range);

            gradientLine.Reset();
            Point p = gradientLineAxisHelper.GetScreenPoint(black, 0);
            gradientLine.MoveTo((float)p.X, (float)p.Y);

            // 30 divisions give 31 points: the two ends plus i = 1..29. At i = 15, divFactor is
            // 0.5, so Y is 32767.5 and X is black plus the curve value at the halfway fraction.
            int divisions = 30;
            double divide = 1.0 / divisions;
            for (int i = 1; i < divisions; i++)
            {
                double divFactor = i * divide;
                double valX = black + Equation.GetFractionOfPowerCurve(pow, range, divFactor);
                double valY = 65535 * divFactor;
                Point pt = gradientLineAxisHelper.GetScreenPoint(valX, valY);
                gradientLine.LineTo(new SKPoint((float)pt.X, (float)pt.Y));
            }

            Point pFin = gradientLineAxisHelper.GetScreenPoint(white, 65535);
            gradientLine.LineTo(new SKPoint((float)pFin.X, (float)pFin.Y));
        }

        void DrawTicks()
        {
            Ixsalin.Core.Performance.App.TimeAction(IxsalinImagePerformanceSections.ImageHistogramViewerRedrawDrawTicks, () =>
            {
                if (AxisCanvas == null) return;

                tickLines.Clear();
                tickText.Clear();
                // Log axis: labels at both ends, plus dashed lines at the powers of ten 1, 10,
                // 100, 1000 and 10000 that lie above xMin. With xMin 0 all five are drawn; with
                // xMin 50 only 100, 1000 and 10000 are.
                if (xAxisType.Value == HistogramAxisType.Log)
                {
                    AddTick(xMin.Value, xMin.Value.ToString(), false);
                    for (int i = 0; i < 5; i++)
                    {
                        double val = Math.Pow(10, i);
                        if (val > xMin.Value)
                            AddTick(val, val.ToString(), true);
                    }
                    AddTick(xMax.Value, xMax.Value.ToString(), false);
                }
                else
                {
                    switch (normalTickType.Value)
                    {
                        case ImageHistogramNormalTickType.Default:
                            AddTick(xMin.Value, xMin.Value.ToString(), false);
                            // Linear axis: dashed lines every 10000 from 10000 to 60000, labelled
                            // "10K" through "60K"; i = 3 gives 30000 and "30K".
                            for (int i = 1; i < 7; i++)
                            {
                                double val = i * 10000;
                                AddTick(val, string.Format("{0}0K", i), true);
                            }
                            AddTick(xMax.Value, xMax.Value.ToString(), false);
                            break;
                        // Only the two end labels, with no grid lines; the low end is fixed at 0
                        // rather than xMin.
                        case ImageHistogramNormalTickType.MaxMinOnly:
                            AddTick(0, "0", false);
                            AddTick(xMax, xMax.ToString(), false);
                            break;
                    }
                }
            });

            AxisCanvas.InvalidateSurface();
        }

        /// <summary>
        /// Records a label at the value's screen X, shifted 20 units left, and optionally a
        /// vertical dashed line across the full grid height.
        /// </summary>
        protected void AddTick(double value, string text, bool includeTickLine)
        {
            var tickLabel = new Label();
            tickLabel.Text = text;
            tickLabel.TextColor = Color.Blue;
            double x = axisHelper.GetScreenX(value);
            Tuple<string, SKPoint, SKPaint> tick = new Tuple<string, SKPoint, SKPaint>(text, new SKPoint((float)(x - 20), 0), new SKPaint());
            tickText.Add(tick);


            if (includeTickLine)
            {
                SKPaint linePaint;
                linePaint = new SKPaint();
                // Light gray at half alpha, with two-unit dashes and two-unit gaps.
                linePaint.Color = new SKColor(220, 220, 220, 127);
                linePaint.Style = SKPaintStyle.Stroke;
                linePaint.StrokeWidth = 2;
                linePaint.PathEffect = SKPathEffect.CreateDash(new float[] { 2, 2 }, 0);

                var lineP1 = new SKPoint((float)x, 0);
                var lineP2 = new SKPoint((float)x, (float)MainGrid.Height);
                Line tickLine = new Line(lineP1, lineP2, linePaint);
                tickLines.Add(tickLine);
            }
        }


        /// <summary>
        /// Sizes the canvases from the grid: 18 units of text margin on each side, and the height
        /// less 20 and a 7-unit text strip, each step held to at least 1. A 400 by 200 grid gives a
        /// 364 by 173 plot. The axis helpers keep the full grid height.
        /// </summary>
        void OnSizeChanged(object sender, EventArgs e)
        {
            double textMargin = 18;
            double textHeight = 7;
            double width = Equation.BoundLow(MainGrid.Width - textMargin * 2, 1);
            double height = Equation.BoundLow(Equation.BoundLow(MainGrid.Height - 20, 1) - textHeight, 1);

            MainCanvas.WidthRequest = width;
            MainCanvas.HeightRequest = height;
            AxisCanvas.WidthRequest = width;
            AxisCanvas.HeightRequest = textHeight;

            axisHelper.SetWidthAndHeight(width, MainGrid.Height);
            gradientLineAxisHelper.SetWidthAndHeight(width, MainGrid.Height);

            // Markers recompute their screen lines from the new axis scale.
            blackLine.Refresh();
            whiteLine.Refresh();
            grayLine.Refresh();

            if (imageFF == null)
            {
                Redraw(null);
            }
            else
            {
                // Clearing prevImageID forces Redraw to redraw the current image at the new scale,
                // even though its ID is unchanged.
                prevImageID = -1;
                imageFF.PerformOnLatest(i => Redraw(i));
            }
            // Ticks and the stretch curve both depend on the new width, so they are rebuilt after
            // the helpers are resized.
            DrawTicks();
            UpdateGradientLine();
        }

        /// <summary>
        /// Every state change ends here, so all three canvases repaint together.
        /// </summary>
        void InvalidateSurfaces()
        {
            FullCanvas.InvalidateSurface();
            
            MainCanvas.InvalidateSurface();
            AxisCanvas.InvalidateSurface();
        }

        void OnTouchEffectAction(object sender, TouchActionEventArgs args)
        {
            // Converts the touch into plot coordinates: X relative to MainCanvas less a fixed
            // 17-unit offset, and Y flipped so it grows upward from the canvas bottom.
            Point touchPoint = new Point(
                args.Location.X - this.X - MainCanvas.X - this.Margin.Left - MainCanvas.Margin.Left - 17,
                this.Height - MainCanvas.Y - MainCanvas.Margin.Bottom - MainCanvas.Margin.Top - args.Location.Y);

            // Each marker's hit zone is a 16-unit strip just left of its line, covering the line's
            // full height.
            var grayThresholdHitZone = new Rectangle(grayLine.line.X1 - 16, grayLine.line.Y1, 16, grayLine.line.Y2 - grayLine.line.Y1);
            var blackThresholdHitZone = new Rectangle(blackLine.line.X1 - 16, blackLine.line.Y1, 16, blackLine.line.Y2 - blackLine.line.Y1);
            var whiteThresholdHitZone = new Rectangle(whiteLine.line.X1 - 16, whiteLine.line.Y1, 16, whiteLine.line.Y2 - whiteLine.line.Y1);

            switch (args.Type)
            {
                case TouchActionType.LeftPressed:
                    {
                        // While the adjuster is visible it takes all left-button input and the
                        // markers are ignored.
                        if (colourAdjuster.Visibility == true)
                        {
                            colourAdjuster.OnMouseDown(touchPoint);
                        }
                        else if (blackThresholdHitZone.Contains(touchPoint))
                        {
                            blackLine.OnMouseLeftButtonDown();
                        }
                        else if (grayThresholdHitZone.Contains(touchPoint))
                        {
                            grayLine.OnMouseLeftButtonDown();
                        }
                        else if (whiteThresholdHitZone.Contains(touchPoint))
                        {
                            whiteLine.OnMouseLeftButtonDown();
                        }
                        else
                        {
                            // A press outside every zone grabs the black marker and jumps it
                            // straight to the touch point.
                            blackLine.OnMouseLeftButtonDown();
                            blackLine.OnMouseMove(touchPoint);
                        }
                    }
                    break;
                case TouchActionType.LeftMoved:
                    {
                        if (colourAdjuster.Visibility == true)
                        {
                            colourAdjuster.OnMouseMove(touchPoint);
                        }
                        else
                        {
                            // Move and release go to all three markers, so this method never has
                            // to record which one was pressed.
                            grayLine.OnMouseMove(touchPoint);
                            blackLine.OnMouseMove(touchPoint);
                            whiteLine.OnMouseMove(touchPoint);
                        }
                    }
                    break;
                case TouchActionType.LeftReleased:
                    {
                        if (colourAdjuster.Visibility == true)
                        {
                            colourAdjuster.OnMouseUp();
                        }
                        else
                        {
                            grayLine.OnMouseButtonUp();
                            whiteLine.OnMouseButtonUp();
                            blackLine.OnMouseButtonUp();
                        }
                    }
                    break;

                // The right button always drags the white marker, even while the adjuster is
                // visible.
                case TouchActionType.RightPressed:
                    {
                        whiteLine.OnMouseLeftButtonDown();
                        whiteLine.OnMouseMove(touchPoint);
                    }
                    break;

                case TouchActionType.RightReleased:
                    {
                        whiteLine.OnMouseButtonUp();
                    }
                    break;
                case TouchActionType.Entered:
                    break; // do nothing
            }
            InvalidateSurfaces();
        }

        void OnFullCanvasBlit(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;
            canvas.Clear();
        }

        /// <summary>
        /// Curves are drawn first and markers last so the markers stay on top. Emptied curves draw
        /// nothing, so drawing all four is harmless.
        /// </summary>
        void OnMainCanvasBlit(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;
            canvas.Clear();

            canvas.DrawPath(monoLine.Line, monoLine.Paint);
            canvas.DrawPath(redLine.Line, redLine.Paint);
            canvas.DrawPath(greenLine.Line, greenLine.Paint);
            canvas.DrawPath(blueLine.Line, blueLine.Paint);

            canvas.DrawLine(blackLine.line);
            canvas.DrawLine(whiteLine.line);
            canvas.DrawLine(grayLine.line);
        }

        /// <summary>
        /// Tick lines are drawn first, then each entry in tickText is drawn as text.
        /// </summary>
        void OnAxisCanvasBlit(object sender, SKPaintSurfaceEventArgs args)
        {
            SKImageInfo info = args.Info;
            SKCanvas canvas = args.Surface.Canvas;
            canvas.Clear();
            foreach (Line tickLine in tickLines)
            {
                canvas.DrawLine(tickLine);
            }
            foreach (Tuple<string, SKPoint, SKPaint> tText in tickText)
            {
                canvas.DrawText(tText.Item1, 1, 1, monoLine.Paint);
            }
        }


    }
}
