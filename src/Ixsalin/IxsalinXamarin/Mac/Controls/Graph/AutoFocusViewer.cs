using Ixsalin.Core;
using Ixsalin.Core.Graph;
using Ixsalin.Image;
using Xamarin.Forms;

namespace Ixsalin.IxsalinXamarin.Mac.Controls.Graph
{
    /// <summary>
    /// Plots the V-curve points of an auto focus run: focuser position across, the measured value
    /// up. The plot is rebuilt whenever the run's progress moves.
    /// </summary>
    public class AutoFocusViewer : GraphViewer
    {
        public static readonly BindableProperty AutoFocuserProperty =
            BindableProperty.Create(
                propertyName: "AutoFocuser",
                returnType: typeof(IAutoFocuser),
                declaringType: typeof(AutoFocusViewer),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnAutoFocuserChanged
                );

        public IAutoFocuser AutoFocuser
        {
            get
            {
                return (IAutoFocuser)GetValue(AutoFocuserProperty);
            }
            set
            {
                SetValue(AutoFocuserProperty, value);
            }
        }

        private static void OnAutoFocuserChanged(BindableObject obj, object oldValue, object newValue)
        {
            AutoFocusViewer viewer = obj as AutoFocusViewer;
            if (viewer != null)
            {
                viewer.SetAutoFocuser(viewer.AutoFocuser);
            }
        }

        private IAutoFocuser autoFocuser;
        private SimpleGraph vCurveGraph;
        private GraphParam vCurveParam;
        private IGraphLineEditor vCurveLine;
        private DataSet vCurveData;

        public AutoFocusViewer()
        {
            vCurveGraph = new SimpleGraph();
            vCurveParam = new GraphParam();
            vCurveData = new DataSet();
            vCurveLine = vCurveGraph.AddLine(IxsalinColour.Red, 2, null);
            Graph = vCurveGraph;
            GraphParam = vCurveParam;
        }

        /// <summary>
        /// Unhooks the old focuser before hooking the new one, so only the bound focuser redraws.
        /// </summary>
        private void SetAutoFocuser(IAutoFocuser toSet)
        {
            if (autoFocuser != null)
            {
                autoFocuser.AutoFocusProgress.ProgressPercent.Updated -= AssertPoints;
            }
            autoFocuser = toSet;
            if (autoFocuser != null)
            {
                autoFocuser.AutoFocusProgress.ProgressPercent.Updated += AssertPoints;
            }
            AssertPoints();
        }

        private void AssertPoints()
        {
            vCurveData.Reset();
            if (autoFocuser != null)
            {
                foreach (IFocusVCurveInfo point in autoFocuser.FocusVCurvePoints)
                {
                    vCurveData.AddData(point.FocusPosition, point.Value);
                }
            }
            vCurveParam.SetFrom(vCurveData);
            vCurveLine.SetData(vCurveData, true);
        }
    }
}
