/*
 * Shows the autoguider's north-south and west-east guide data as two live line graphs, next to the
 * autoguider's start/stop toggle and settings editor. Each axis has its own graph, graph
 * parameters, red line and reusable data set. A listener on that axis's guide data rebuilds the
 * line from the newest points through OnData and resets the axis ranges.
 */
using Ixsalin.Core;
using Ixsalin.Core.Control;
using Ixsalin.Core.Graph;
using Ixsalin.Core.VM;
using Ixsalin.Image;
using static Dusk.Core.Model.PremadeStrings;

namespace Dusk.Core.VM
{
    public class GuideInfoVM : IxsalinWindowVMBase
    {
        DataSet dataSetNS;
        DataSet dataSetWE;
        IGraphLineEditor nsLine;
        IGraphLineEditor weLine;
        /// <summary>
        /// XMax is the number of newest points drawn. YMax sets the initial Y range of -6 to 6 and
        /// is passed to the bound helpers in OnData.
        /// </summary>
        const int XMax = 25;
        const int YMax = 6;

        public GuideInfoVM(IAutoGuider autoGuider) : base("Guide Info", null, false, null)
        {
            AutoGuide = autoGuider.AutoGuideStartStop;

            Settings = new SettingsEditor(autoGuider, true);
            GraphNS = new SimpleGraph();
            GraphParamNS = new GraphParam();
            GraphWE = new SimpleGraph();
            GraphParamWE = new GraphParam();
            GraphParamNS.Set(0, XMax, -YMax, YMax);
            GraphParamWE.Set(0, XMax, -YMax, YMax);
            nsLine = GraphNS.AddLine(IxsalinColour.Red, 2, null);
            weLine = GraphWE.AddLine(IxsalinColour.Red, 2, null);
            dataSetNS = new DataSet();
            dataSetWE = new DataSet();

            AddListen(autoGuider.AutoGuideDataNS, () => { OnData(autoGuider.AutoGuideDataNS.Data, nsLine, dataSetNS, GraphParamNS); });

            AddListen(autoGuider.AutoGuideDataWE, () =>
            {
                OnData(autoGuider.AutoGuideDataWE.Data, weLine, dataSetWE, GraphParamWE);
            });
        }

        /// <summary>
        /// Example: with 40 points, min is 15 and max is 40, so points 15 to 39 are drawn. With 10
        /// points, min becomes 0 and max 25, so the X range stays 25 wide while only points 0 to 9
        /// are drawn.
        /// </summary>
        void OnData(IArray<IDataPoint> data, IGraphLineEditor line, DataSet dataSet, GraphParam param)
        {
            var max = data.Count;
            var min = data.Count - XMax;

            if (min < 0)
            {
                min = 0;
                max = XMax;
            }

            // The data set is reused on every call, so it is reset before it is refilled.
            dataSet.Reset();
            var minValue = double.MaxValue;
            var maxValue = double.MinValue;

            for (int i = min; i < data.Count; i++)
            {
                var d = data[i];
                dataSet.AddData(d.X, d.Y);
                var val = d.Y;
                if (val < minValue) { minValue = val; }
                if (val > maxValue) { maxValue = val; }
            }

            // The extremes are scaled by 1.1 for headroom (-2 becomes -2.2), then bounded against
            // plus or minus YMax. With no points, the seeds remain, and scaling turns them into
            // positive and negative infinity before the bound helpers.
            minValue = Equation.BoundHigh(-YMax, minValue * 1.1);
            maxValue = Equation.BoundLow(YMax, maxValue * 1.1);
            param.Set(min, max, minValue, maxValue);

            line.SetData(dataSet);
        }

        public ISmartToggle AutoGuide { get; }
        public SettingsEditor Settings { get; }

        public SimpleGraph GraphNS { get; }
        public GraphParam GraphParamNS { get; }
        public SimpleGraph GraphWE { get; }
        public GraphParam GraphParamWE { get; }
    }
}
