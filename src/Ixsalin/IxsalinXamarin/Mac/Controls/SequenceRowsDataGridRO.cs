/*
 * A read-only table of sequence rows: eight fixed titles in a framed header grid, with a scrolling
 * body grid below it. Both grids have eight equal star columns. Setting SequenceRowsVM moves the
 * subscription to the sequencer's RowProgress.Updated event and rebuilds the body. Each update
 * clears the body and rebuilds it from vm.Rows, one grid row per entry, then re-adds the titles.
 * Every cell is bound to a property of its row object, so values can change between rebuilds
 * without new controls. TimeSpanConverter shows the exposure TimeSpan as a number of seconds.
 */
using System;
using Ixsalin.Core;
using Ixsalin.Image;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
    {
	public class SequenceRowsDataGridRO : ContentView
		{
        public static readonly BindableProperty SequenceRowsVMProperty =
            BindableProperty.Create("SequenceRowsVM", typeof(SequenceRowsROVM), typeof(SequenceRowsDataGridRO),
                propertyChanged: OnSequenceChanged);

        public SequenceRowsROVM SequenceRowsVM
			{
            get { return (SequenceRowsROVM)GetValue(SequenceRowsVMProperty); }
            set { SetValue(SequenceRowsVMProperty, value); }
			}
        /// <summary>
        /// The view model this control is subscribed to. SetSequenceRowsVM reads it as the old
        /// value so it can detach from it before it stores the new one.
        /// </summary>
        private SequenceRowsROVM vm;

		/// <summary>
		/// Reads SequenceRowsVM back from the control rather than using newValue; after the change
		/// both hold the same object.
		/// </summary>
		private static void OnSequenceChanged(BindableObject sender, object oldValue, object newValue)
			{
            SequenceRowsDataGridRO layout = sender as SequenceRowsDataGridRO;
            if (layout != null)
				{
                layout.SetSequenceRowsVM(layout.SequenceRowsVM);
				}
			}

        private Grid grid;
        private Grid header;

        public SequenceRowsDataGridRO()
			{
            this.grid = new Grid();
            this.grid.VerticalOptions = LayoutOptions.Start;
            // Eight columns, matching the eight titles written by AddTitles and the columns 0 to 7
            // that each row fills.
            for (int c = 0; c < 8; c++)
                {
                this.grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
                }
            var scroller = new ScrollView();
            scroller.VerticalOptions = LayoutOptions.Start;
            scroller.Content = this.grid;

            // The header is a separate grid outside the ScrollView, so it stays at the top while
            // the body scrolls.
            this.header = new Grid();
            this.header.VerticalOptions = LayoutOptions.Start;
            this.header.RowDefinitions.Add(new RowDefinition());
            for (int c = 0; c < 8; c++)
                {
                this.header.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
                }
            var detailsFrame = new Frame()
                {
                Padding = 0,
                Content = this.header,
                BorderColor = Color.Gray,
                BackgroundColor = Color.Transparent,
				VerticalOptions = LayoutOptions.Start,
                };

			// Row 0 (Auto) sizes to the header frame and row 1 (Star) gives the rest of the height
			// to the scroller.
			Grid finalStack = new Grid()
				{
				VerticalOptions = LayoutOptions.StartAndExpand,
				RowDefinitions =
					{
					new RowDefinition
						{
						Height = GridLength.Auto
						},
					new RowDefinition
						{
						Height = GridLength.Star
						}
					}
				};

			Grid.SetRow(detailsFrame, 0);
			Grid.SetRow(scroller, 1);

			finalStack.Children.Add(detailsFrame);
			finalStack.Children.Add(scroller);
			this.Content = finalStack;
          }

        /// <summary>
        /// Clears the header first, so repeated rebuilds do not pile up duplicate title labels.
        /// </summary>
        private void AddTitles()
			{
            this.header.Children.Clear();
            AddTitle("#", 0);
            AddTitle("On", 1);
            AddTitle("Exposure", 2);
            AddTitle("Binning", 3);
            AddTitle("FW", 4);
            AddTitle("Filename", 5);
            AddTitle("Script", 6);
            AddTitle("Progress", 7);
			}

        /// <summary>
        /// Puts a title label in header row 0 at the given column. When the body grid has children,
        /// the label's WidthRequest is copied from the Width of the body child whose index equals
        /// column.
        /// </summary>
        private void AddTitle(string text, int column)
			{
            Label label = new Label();
            label.Text = text;
            if (this.grid.Children.Count > 0)
				{
                label.WidthRequest = this.grid.Children[column].Width;
				}
            Grid.SetColumn(label, column);
            Grid.SetRow(label, 0);
            this.header.Children.Add(label);
			}

        /// <summary>
        /// Detaches from the old view model's RowProgress.Updated, attaches to the new one, then
        /// rebuilds at once. A null view model leaves no subscription and an empty body.
        /// </summary>
        private void SetSequenceRowsVM(SequenceRowsROVM toSet)
			{
            if (this.vm != null)
				{
                this.vm.Sequencer.RowProgress.Updated -= OnRowsUpdated;
				}
            this.vm = toSet;
            if (this.vm != null)
				{
                this.vm.Sequencer.RowProgress.Updated += OnRowsUpdated;
				}
            OnRowsUpdated();
			}

        /// <summary>
        /// Rebuilds the whole body. Children and row definitions are cleared first. If vm or
        /// vm.Rows is null, it returns before AddTitles, so the titles are not re-added.
        /// </summary>
        private void OnRowsUpdated()
			{
            this.grid.Children.Clear();
            this.grid.RowDefinitions.Clear();

			if (this.vm == null || this.vm.Rows == null)
				{
				return;
				}
            // The first entry goes into grid row 1, the second into row 2, and so on; r goes up
            // once per entry.
            int r = 1;
            foreach (var row in this.vm.Rows)
				{
                this.grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                Label rowNumber = new Label();
                // Each binding uses the row object as Source, so a cell follows that row's
                // property without a rebuild.
                var rowNumberBinding = new Binding()
                    {
                    Source = row,
                    Path = Tools.GetPropertyName(() => row.RowNumber)
                    };
                rowNumber.SetBinding(Label.TextProperty, rowNumberBinding);
                rowNumber.VerticalOptions = LayoutOptions.Center;
                rowNumber.HorizontalOptions = LayoutOptions.Center;
                Grid.SetColumn(rowNumber, 0);
                Grid.SetRow(rowNumber, r);
                this.grid.Children.Add(rowNumber);

                Switch on = new Switch();
                // The switch is disabled, so it only shows the row's On value and cannot be
                // toggled here.
                on.IsEnabled = false;
                var onBinding = new Binding()
                    {
                    Source = row,
                    Path = Tools.GetPropertyName(()=>row.On),
                    };
                on.SetBinding(Switch.IsToggledProperty, onBinding);
                on.VerticalOptions = LayoutOptions.Center;
                on.HorizontalOptions = LayoutOptions.Center;
                Grid.SetColumn(on, 1);
                Grid.SetRow(on, r);
                this.grid.Children.Add(on);

                Label exposure = new Label();
                var exposureBinding = new Binding()
                    {
                    Source = row,
                    Path = Tools.GetPropertyName(() => row.ExposureTime),
                    Converter = new TimeSpanConverter()
                    };
                exposure.SetBinding(Label.TextProperty, exposureBinding);
                exposure.VerticalOptions = LayoutOptions.Center;
                exposure.HorizontalOptions = LayoutOptions.Center;
                Grid.SetColumn(exposure, 2);
                Grid.SetRow(exposure, r);
                this.grid.Children.Add(exposure);

                Label binning = new Label();
                var binningBinding = new Binding()
                    {
                    Source = row,
                    Path = Tools.GetPropertyName(() => row.Binning),
                    };
                binning.SetBinding(Label.TextProperty, binningBinding);
                binning.VerticalOptions = LayoutOptions.Center;
                binning.HorizontalOptions = LayoutOptions.Center;
                Grid.SetColumn(binning, 3);
                Grid.SetRow(binning, r);
                this.grid.Children.Add(binning);

                Label fw = new Label();
                var fwBinding = new Binding()
                    {
                    Source = row,
                    Path = Tools.GetPropertyName(() => row.FilterWheel),
                    };
                fw.SetBinding(Label.TextProperty, fwBinding);
                fw.VerticalOptions = LayoutOptions.Center;
                fw.HorizontalOptions = LayoutOptions.Center;
                Grid.SetColumn(fw, 4);
                Grid.SetRow(fw, r);
                this.grid.Children.Add(fw);

                Label fn = new Label();
                var fnBinding = new Binding()
                    {
                    Source = row,
                    Path = Tools.GetPropertyName(() => row.Filename),
                    };
                fn.SetBinding(Label.TextProperty, fnBinding);
                fn.VerticalOptions = LayoutOptions.Center;
                fn.HorizontalOptions = LayoutOptions.Center;
                Grid.SetColumn(fn, 5);
                Grid.SetRow(fn, r);
                this.grid.Children.Add(fn);

                Label script = new Label();
                var scriptBinding = new Binding()
                    {
                    Source = row,
                    Path = Tools.GetPropertyName(() => row.Script),
                    };
                script.SetBinding(Label.TextProperty, scriptBinding);
                script.VerticalOptions = LayoutOptions.Center;
                script.HorizontalOptions = LayoutOptions.Center;
                Grid.SetColumn(script, 6);
                Grid.SetRow(script, r);
                this.grid.Children.Add(script);

                Label status = new Label();
                var statusBinding = new Binding()
                    {
                    Source = row,
                    Path = Tools.GetPropertyName(() => row.Status),
                    Mode = BindingMode.OneWay
                    };
                status.SetBinding(Label.TextProperty, statusBinding);
                status.HorizontalOptions = LayoutOptions.Center;
                // A fixed 100 by 15 bar bound to row.Progress. It is stacked under the status
                // label so both fit in column 7.
                ProgressBar progress = new ProgressBar();
                progress.WidthRequest = 100;
                progress.HeightRequest = 15;
                progress.Margin = 5;
                progress.VerticalOptions = LayoutOptions.Center;
                
                var progressBinding = new Binding() { Source = row, Path = Tools.GetPropertyName(() => row.Progress) };
                progress.SetBinding(ProgressBar.ProgressProperty, progressBinding);

                StackLayout pstack = new StackLayout();
                pstack.Children.Add(status);
                pstack.Children.Add(progress);
                Grid.SetColumn(pstack, 7);
                Grid.SetRow(pstack, r);
                this.grid.Children.Add(pstack);
                r++;
				}
            // Titles are added after the rows, so AddTitle can read widths from the body children
            // just added.
            this.AddTitles();
			}
		}

    /// <summary>
    /// Used one way only: ConvertBack throws NotSupportedException, so only bindings that go from
    /// source to target can use it.
    /// </summary>
    public class TimeSpanConverter : IValueConverter
		{
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a TimeSpan. The result is the double TotalSeconds; for example,
            // 00:00:02.5 gives 2.5.
            TimeSpan ts = (TimeSpan)value;
            return ts.TotalSeconds;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
		}
	}
