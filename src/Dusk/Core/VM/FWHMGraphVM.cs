/*
 * Plots the FWHM monitor's image set as a blue line, plus a red horizontal line at the stacking
 * FWHM reject level when stacking settings are given. Monitor updates redraw both lines and the
 * axis range, while stacking setting updates redraw only the limit line. Shutdown must be called
 * to detach both event handlers.
 */
using System.Linq;
using Ixsalin.Core.Graph;
using Ixsalin.Image;
using Ixsalin.Core;

namespace Dusk.Core.VM
{
    public class FWHMGraphVM : IFWHMGraph
    {
        private IFWHMMonitor monitor;
        private IImageStackingSettings stackSettings;

        private SimpleGraph graph;
        private GraphParam graphParam;

        private IGraphLineEditor line;
        private IGraphLineEditor fwhmLimit;

        public FWHMGraphVM(IFWHMMonitor monitor, IImageStackingSettings stackSettings = null)
        {
            this.monitor = monitor;
            this.stackSettings = stackSettings;
            graph = new SimpleGraph();

            fwhmLimit = graph.AddLine(IxsalinColour.Red, 1, null);
            line = graph.AddLine(IxsalinColour.Blue, 1, null);

            graphParam = new GraphParam();

            monitor.Updated += NewGraphDataAdded;
            if (stackSettings != null)
            {
                this.stackSettings.Updated += this.AssertFWHM;
            }

            this.AssertGraph();
        }

        public void Shutdown()
        {
            monitor.Updated -= NewGraphDataAdded;
            if (stackSettings != null)
            {
                stackSettings.Updated -= this.AssertFWHM;
            }
        }

        void NewGraphDataAdded()
        {
            this.AssertGraph();
            this.AssertFWHM();
        }

        /// <summary>
        /// The x axis spans at least 10 from the first point and stretches to the last point. For
        /// example, a first X of 3 gives 3..13, or 3..20 if the last X is 20. An empty set gives
        /// 0..10. The y axis runs from 0 to MaxFWHM, with a floor of 10.
        /// </summary>
        void AssertGraph()
        {
            var set = monitor.NmrImageSet;
            line.SetData(set, true);

            double maxX = 10, minX = 0;
            if (set.Data.Count > 0)
            {
                minX = set.Data.First().X;
                maxX = minX + 10;

                var x = set.Data.Last().X;
                if (x > maxX)
                    maxX = x;
            }

            double maxY = monitor.MaxFWHM;
            if (maxY < 10)
            {
                maxY = 10;
            }

            graphParam.Set(minX, maxX, 0, maxY);
        }

        /// <summary>
        /// Without stacking settings, no limit line is drawn. Otherwise the line is cleared, then
        /// redrawn at the reject level as two points 30 apart on x, starting at the first data X,
        /// or at 0 when the set is empty. For example, level 4 with first X 12 gives (12,4) to
        /// (42,4).
        /// </summary>
        void AssertFWHM()
        {
            if (stackSettings == null)
                return;

            var set = monitor.NmrImageSet;
            fwhmLimit.Reset();

            // if there's no rejections we remove it from the graph
            if (!stackSettings.RejectFWHM)
            {
                // need to force the graph to assert the new point count!
                fwhmLimit.FireUpdated();
                return;
            }

            var list = new DataSet();
            var limitValue = stackSettings.FWHMRejectLevel.Value;
            if (set.Data.Count == 0)
            {
                list.AddData(0, limitValue, false);
                list.AddData(30, limitValue, false);
            }
            else
            {
                list.AddData(set.Data.First.X, limitValue, false);
                list.AddData(set.Data.First.X + 30, limitValue, false);
            }

            fwhmLimit.SetData(list, true);
        }

        public void ResetGraph()
        {
            this.monitor.Reset();
        }

        public IGraph Graph
        {
            get { return graph; }
        }

        public IGraphParam GraphParam
        {
            get { return graphParam; }
        }
    }
}
