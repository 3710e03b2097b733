using Ixsalin.Core;
using Ixsalin.Core.Graph;
using Ixsalin.IxsalinXamarin.Mac.Controls.Graph;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;

namespace Ixsalin.IxsalinXamarin.Mac.Tests
{
    public class GraphViewerTests
    {
        [Fact]
        public void DrawsTheGraphsLineWhereItsDataLies()
        {
            // A graph as the guide information window makes one: 0 to 25 across, -6 to 6 up.
            var graph = new SimpleGraph();
            var param = new GraphParam();
            param.Set(0, 25, -6, 6);
            IGraphLineEditor line = graph.AddLine(IxsalinColour.Red, 2, null);

            var viewer = FormsHost.Show(new GraphViewer(), 500, 300);
            viewer.Graph = graph;
            viewer.GraphParam = param;

            // A level line at 3, half way between the middle and the top.
            var data = new DataSet();
            for (int x = 0; x <= 25; x++)
            {
                data.AddData(x, 3);
            }

            line.SetData(data, true);

            var canvas = viewer.FindByName<SKCanvasView>("GraphCanvas");
            SKBitmap painted = null;
            canvas.PaintSurface += (sender, e) =>
            {
                using (SKImage image = e.Surface.Snapshot())
                {
                    painted = SKBitmap.FromImage(image);
                }
            };
            canvas.InvalidateSurface();

            // The line's pixels lie a quarter of the way down the graph, across its width.
            SKColor lineColour = new SKColor(0, 255, 0);
            Assert.True(FormsHost.RunUntil(() => painted != null), "the graph was not painted");
            int row = painted.Height / 4;
            Assert.Equal(lineColour, painted.GetPixel(painted.Width * 3 / 4, row));
            Assert.Equal(lineColour, painted.GetPixel(painted.Width / 3, row));

            // Nothing of the line, nor any other stroke, lies in the lower half, where it has no
            // data.
            for (int y = painted.Height / 2; y < painted.Height; y++)
            {
                for (int x = 0; x < painted.Width; x++)
                {
                    Assert.Equal(SKColors.Empty, painted.GetPixel(x, y));
                }
            }
        }
    }
}
