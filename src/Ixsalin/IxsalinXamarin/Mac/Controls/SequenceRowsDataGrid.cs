/*
 * Shows a sequence's rows as an editable table: a framed, single-row header grid of titles sits
 * above a scrollable body grid. Assigning SequenceRowsVM stores the view model, subscribes to
 * update events on its row collection and on its ShowScripting flag, and rebuilds the table at
 * once. Each rebuild clears the body and adds one row per entry of vm.Rows, with every cell bound
 * to a property of that row, then rebuilds the header. Header and body are separate grids, so both
 * follow the same order of Auto and Star columns, and the Script column appears in both only while
 * ShowScripting.Value is true.
 */
using System.Linq.Expressions;
using Ixsalin.Core;
using Ixsalin.Image;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls
{
    /// <summary>
    /// The three Style properties are read only when cells are created, so a style change takes
    /// effect at the next rebuild, not on cells already shown.
    /// </summary>
    public class SequenceRowsDataGrid : ContentView
    {
        /// <summary>
        /// Assigned only in SetSequenceRowsVM; AddTitles and OnRowsUpdated dereference it, so
        /// neither may run before a view model is set.
        /// </summary>
        SequenceRowsVM vm;
        /// <summary>
        /// Body grid holding one Auto-height row per sequence row; it is wrapped in the ScrollView.
        /// </summary>
        Grid grid;
        /// <summary>
        /// Title grid with one row; its columns are recreated on every AddTitles call.
        /// </summary>
        Grid header;

        /// <summary>
        /// The propertyChanged callback is what wires the control to a newly assigned view model
        /// and triggers the first build.
        /// </summary>
        public static readonly BindableProperty SequenceRowsVMProperty =
            BindableProperty.Create(
                nameof(SequenceRowsVM),
                typeof(SequenceRowsVM),
                typeof(SequenceRowsDataGrid),
                default(SequenceRowsVM),
                propertyChanged: OnSequenceChanged);

        public SequenceRowsVM SequenceRowsVM
        {
            get => (SequenceRowsVM)GetValue(SequenceRowsVMProperty);
            set => SetValue(SequenceRowsVMProperty, value);
        }

        public static readonly BindableProperty SmartRangeIntStyleProperty =
            BindableProperty.Create(
                nameof(SmartRangeIntStyle),
                typeof(Style),
                typeof(SequenceRowsDataGrid),
                default(Style));

        public Style SmartRangeIntStyle
        {
            get => (Style)GetValue(SmartRangeIntStyleProperty);
            set => SetValue(SmartRangeIntStyleProperty, value);
        }

        public static readonly BindableProperty SmartRangeTimeSpanStyleProperty =
            BindableProperty.Create(
                nameof(SmartRangeTimeSpanStyle),
                typeof(Style),
                typeof(SequenceRowsDataGrid),
                default(Style));

        public Style SmartRangeTimeSpanStyle
        {
            get => (Style)GetValue(SmartRangeTimeSpanStyleProperty);
            set => SetValue(SmartRangeTimeSpanStyleProperty, value);
        }

        public static readonly BindableProperty DeleteStyleProperty =
            BindableProperty.Create(
                nameof(DeleteStyle),
                typeof(Style),
                typeof(SequenceRowsDataGrid),
                default(Style));

        public Style DeleteStyle
        {
            get => (Style)GetValue(DeleteStyleProperty);
            set => SetValue(DeleteStyleProperty, value);
        }

        /// <summary>
        /// By the time this callback runs the property already holds newValue, so reading it back
        /// passes the new view model.
        /// </summary>
        static void OnSequenceChanged(BindableObject sender, object oldValue, object newValue)
        {
            if (sender is SequenceRowsDataGrid s)
                s.SetSequenceRowsVM(s.SequenceRowsVM);
        }

        public SequenceRowsDataGrid()
        {
            grid = new Grid()
            {
                VerticalOptions = LayoutOptions.Start
            };

            // The ScrollView gets the body grid only, so the header stays in place while rows
            // scroll.
            var scrollView = new ScrollView { VerticalOptions = LayoutOptions.Start, Content = grid };

            header = new Grid()
            {
                VerticalOptions = LayoutOptions.Start,
                RowDefinitions =
                {
                    new RowDefinition(),
                }
            };

            var headerFrame = new Frame
            {
                Padding = 0f,
                Content = header,
                BorderColor = Color.Gray,
                BackgroundColor = Color.Transparent
            };

            // Row 0 is Auto for the header frame and row 1 is Star for the scroll view, which
            // takes the remaining height.
            var main = new Grid
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            Grid.SetRow(headerFrame, 0);
            Grid.SetRow(scrollView, 1);

            main.Children.Add(headerFrame);

            main.Children.Add(scrollView);

            Content = main;
        }

        /// <summary>
        /// Clears and rebuilds the titles in the same column order OnRowsUpdated uses: two Auto,
        /// four or five Star, one Auto; the ref counter assigns consecutive column indexes.
        /// </summary>
        void AddTitles()
        {
            var column = 0;
            header.Children.Clear();
            header.ColumnDefinitions.Clear();

            AddTitleAuto("#", ref column);
            AddTitleAuto("On", ref column);

            AddTitleStar("Exposure", ref column);
            AddTitleStar("Binning", ref column);
            AddTitleStar("FW", ref column);
            AddTitleStar("Filename", ref column);

            if (vm.ShowScripting.Value)
                AddTitleStar("Script", ref column);

            // Blank title above the Auto column that holds each row's delete button.
            AddTitleAuto(string.Empty, ref column);
        }

        /// <summary>
        /// The 2f margin matches the margin the body gives the row number and switch in these Auto
        /// columns.
        /// </summary>
        void AddTitleAuto(string text, ref int column)
        {
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var label = new Label()
            {
                Text = text,
                Margin = 2f,
            };
            Grid.SetColumn(label, column);
            Grid.SetRow(label, 0);
            column++;

            header.Children.Add(label);
        }

        void AddTitleStar(string text, ref int column)
        {
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var label = new Label()
            {
                Text = text
            };
            Grid.SetColumn(label, column);
            Grid.SetRow(label, 0);
            column++;

            header.Children.Add(label);
        }

        /// <summary>
        /// Subscribes OnRowsUpdated to the rows collection, cast to ISimpleUpdatable, and to
        /// ShowScripting, so adding or removing rows and toggling scripting both rebuild the body.
        /// </summary>
        void SetSequenceRowsVM(SequenceRowsVM toSet)
        {
            vm = toSet;

            ((ISimpleUpdatable)vm.Sequence.Rows).Updated += OnRowsUpdated;
            vm.ShowScripting.Updated += OnRowsUpdated;
            vm.ShowScripting.Updated += AddTitles;

            // Builds the table immediately instead of waiting for the first Updated event.
            OnRowsUpdated();
        }

        /// <summary>
        /// Rebuilds everything from scratch; existing cells and their bindings are dropped, and new
        /// ones are bound to the current row objects.
        /// </summary>
        void OnRowsUpdated()
        {
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();

            // With no sequence the body is left empty and the header is not rebuilt.
            if (vm.Sequence == null)
                return;

            // Counts the Star columns: Exposure, Binning, FW, Filename, plus Script when shown;
            // for example ShowScripting false gives 2 Auto + 4 Star + 1 Auto = 7 columns, indexes
            // 0 to 6.
            var columns = 5;

            if (!vm.ShowScripting.Value)
                columns = 4;

            grid.ColumnDefinitions.Add(
                new ColumnDefinition
                {
                    Width = GridLength.Auto
                });
            grid.ColumnDefinitions.Add(
                new ColumnDefinition
                {
                    Width = GridLength.Auto
                });

            for (var i = 0; i < columns; i++)
            {
                grid.ColumnDefinitions.Add(
                    new ColumnDefinition
                    {
                        Width = GridLength.Star
                    });
            }

            grid.ColumnDefinitions.Add(
                new ColumnDefinition
                {
                    Width = GridLength.Auto
                });

            // Grid row index of the row being built; it advances once per sequence row.
            var lastRow = 0;

            foreach (var row in vm.Rows)
            {
                // Auto height lets each row grow to its tallest cell, such as a multi-line Editor.
                grid.RowDefinitions.Add(
                    new RowDefinition
                    {
                        Height = GridLength.Auto
                    });

                //Add RowNumber
                {
                    var column = 0;
                    var label = new Label();
                    // Binding Source is the row object itself, not the BindingContext, so every
                    // cell follows its own row.
                    label.SetBinding(Label.TextProperty, new Binding
                    {
                        Source = row,
                        Path = Tools.GetPropertyName(() => row.RowNumber)
                    });

                    label.Margin = 2f;

                    Grid.SetColumn(label, column++);
                    Grid.SetRow(label, lastRow);

                    grid.Children.Add(label);
                }

                //Add On
                {
                    var column = 1;
                    var @switch = new Switch();
                    @switch.SetBinding(Switch.IsToggledProperty, new Binding
                    {
                        Source = row,
                        Path = Tools.GetPropertyName(() => row.On)
                    });

                    @switch.Margin = 2f;

                    Grid.SetColumn(@switch, column++);
                    Grid.SetRow(@switch, lastRow);

                    grid.Children.Add(@switch);
                }

                //Add ExposureTime
                {
                    // Exposure uses the time-span range control, while Binning and FilterWheel
                    // below share the int range control and its style.
                    var column = 2;
                    var smartRangeTimeSpanControl = new SmartTimeSpanRangeControl
                    {
                        Style = SmartRangeTimeSpanStyle
                    };
                    smartRangeTimeSpanControl.SetBinding(SmartTimeSpanRangeControl.SmartRangeTimeSpanProperty, new Binding
                    {
                        Source = row,
                        Path = Tools.GetPropertyName(() => row.ExposureTime)
                    });

                    Grid.SetColumn(smartRangeTimeSpanControl, column++);
                    Grid.SetRow(smartRangeTimeSpanControl, lastRow);

                    grid.Children.Add(smartRangeTimeSpanControl);
                }

                //Add Binning
                {
                    var column = 3;
                    var smartRangeIntControl = new SmartRangeIntControl()
                    {
                        Style = SmartRangeIntStyle
                    };
                    smartRangeIntControl.SetBinding(SmartRangeIntControl.SmartRangeIntProperty, new Binding
                    {
                        Source = row,
                        Path = Tools.GetPropertyName(() => row.Binning)
                    });

                    Grid.SetColumn(smartRangeIntControl, column++);
                    Grid.SetRow(smartRangeIntControl, lastRow);

                    grid.Children.Add(smartRangeIntControl);
                }

                //Add FilterWheel
                {
                    var column = 4;
                    var smartRangeIntControl = new SmartRangeIntControl()
                    {
                        Style = SmartRangeIntStyle
                    };
                    smartRangeIntControl.SetBinding(SmartRangeIntControl.SmartRangeIntProperty, new Binding
                    {
                        Source = row,
                        Path = Tools.GetPropertyName(() => row.FilterWheel)
                    });

                    Grid.SetColumn(smartRangeIntControl, column++);
                    Grid.SetRow(smartRangeIntControl, lastRow);

                    grid.Children.Add(smartRangeIntControl);
                }

                //Add Filename
                {
                    var column = 5;
                    var editor = new Editor();
                    editor.SetBinding(Editor.TextProperty, new Binding
                    {
                        Source = row,
                        Path = Tools.GetPropertyName(() => row.Filename)
                    });

                    Grid.SetColumn(editor, column++);
                    Grid.SetRow(editor, lastRow);

                    grid.Children.Add(editor);
                }

                //Add Script
                if (vm.ShowScripting.Value)
                {
                    // Script takes index 6 only when scripting is shown, which pushes the delete
                    // button to 7.
                    var column = 6;
                    var editor = new Editor();
                    editor.SetBinding(Editor.TextProperty, new Binding
                    {
                        Source = row,
                        Path = Tools.GetPropertyName(() => row.Script)
                    });

                    Grid.SetColumn(editor, column++);
                    Grid.SetRow(editor, lastRow);

                    grid.Children.Add(editor);
                }

                //Delete
                {
                    // Delete goes in the last column: 6 when there are 7 columns, or 7 when
                    // ShowScripting makes 8.
                    var column = 6;

                    if (vm.ShowScripting.Value)
                        column++;

                    var button = new IxsalinButtonImage
                    {
                        Style = DeleteStyle,
                        WidthRequest = 20,
                        HeightRequest = 20
                    };
                    // The button's Action is bound to row.Delete, so pressing it runs the row's
                    // own delete action; that change can then raise the collection's Updated event
                    // and rebuild.
                    button.SetBinding(IxsalinButtonImage.ActionProperty, new Binding
                    {
                        Source = row,
                        Path = Tools.GetPropertyName(() => row.Delete)
                    });

                    button.HorizontalOptions = LayoutOptions.Center;
                    button.VerticalOptions = LayoutOptions.Center;
                    button.Margin = 2f;

                    Grid.SetColumn(button, column++);
                    Grid.SetRow(button, lastRow);

                    grid.Children.Add(button);
                }

                lastRow++;
            }

            // Runs after the body so the header's column set always matches the ShowScripting
            // value the body was built with.
            AddTitles();
        }
    }
}
