/*
 * Keeps a 1-based Target range control in step with a filter wheel. User changes write Target
 * minus one to the wheel's target, and changes in the wheel's position count rebuild the range
 * once the wheel stops moving.
 */
using System;
using System.Threading.Tasks;
using Ixsalin.Core;
using Ixsalin.Core.VM;
using Ixsalin.Image;

namespace Dusk.Core.VM
{
    public class FWVM : IxsalinWindowVMBase
    {
        private IFilterWheel fw;
        private IDeviceManagerFilterWheel devMan;

        public RangeValueControlLinearMinMax Target { get; set; }
        private SetupTabVM setup;

        public FWVM(IFilterWheel filterWheel, IDeviceManagerFilterWheel devMan)
            : base(string.Empty)
        {
            this.fw = filterWheel;
            this.devMan = devMan;
            this.Target = new RangeValueControlLinearMinMax(1, filterWheel.NmrPosition.Value, 1, 1);

            this.AddListen(this.Target, () =>
            {
                // For example, a Target value of 3 sets wheel target 2.
                filterWheel.Target.Value = (int)this.Target.Value - 1;
            });

            this.AddListen(filterWheel.NmrPosition, Update);
        }



        /// <summary>
        /// Polls every millisecond until the wheel leaves the Moving state. A count of 0 takes the
        /// SetMinMax form with -1 and true. Any other count except 99 sets the range 1..count with
        /// the value at Position + 1.
        /// </summary>
        public async void Update()
        {
            await Task.Delay(1);
            while (fw.State.Value == FilterWheelState.Moving)
            {
                await Task.Delay(1);
            }

            if (fw.NmrPosition.Value == 99)
                return;

            if (fw.NmrPosition.Value != 99 && fw.NmrPosition.Value != 0)
            {
                Target.SetMinMax(1, fw.NmrPosition.Value, fw.Position.Value + 1);
            }
            else
            {
                Target.SetMinMax(1, fw.NmrPosition.Value, -1, true);
            }
        }

        public void SetSetup(SetupTabVM setup)
        {
            this.setup = setup;
        }

    }
}
