using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Core.Tests
{
    public class SmartHandlerTests
    {
        [Fact]
        public void UpdatedFiresOnlyOnAChange()
        {
            var handler = new SmartHandler<int>(1);
            int fired = 0;
            handler.Updated += () => fired++;

            handler.Value = 1;
            handler.Value = 2;
            handler.Value = 2;
            handler.ClearValue();

            Assert.Equal(2, fired);
            Assert.Equal(1, handler.Value);
        }

        [Fact]
        public void HoldersFollowTheirSource()
        {
            var source = new SmartHandler<string>("a");
            var holder = new SmartHandlerHolder<string>("none");
            var settable = new SmartSettableHandlerHolder<string>("own");
            holder.SetHandler(source);
            settable.SetHandler(source);

            settable.Value = "b";
            Assert.Equal("b", source.Value);
            Assert.Equal("b", holder.Value);

            holder.Clear();
            settable.Clear();
            source.Value = "c";
            Assert.Equal("none", holder.Value);
            Assert.Equal("own", settable.Value);
        }

        [Fact]
        public void SmartRangeClampsAndStopsStepping()
        {
            var range = SmartRangeInt.CreateLinear(0, 10, 5, 5);

            range.Value.Value = 42;
            Assert.Equal(10, range.Value.Value);
            Assert.False(range.GoForward.CanPerform.Value);

            range.GoBack.Perform();
            range.GoBack.Perform();
            Assert.Equal(0, range.Value.Value);
            Assert.False(range.GoBack.CanPerform.Value);
            Assert.True(range.IsAtStart());

            var list = SmartRangeDouble.CreateList(1.0, 2.0, 4.0);
            list.Value.Value = 3.0;
            Assert.Equal(4.0, list.Value.Value);

            // A control given no values has nothing to step to.
            var noValues = new RangeValueControlSetValues(null, 5);
            double before = noValues.Value;
            noValues.GoForward();
            noValues.GoBack();
            Assert.Equal(before, noValues.Value);
        }

        [Fact]
        public void ActionsAndTogglesRespectCanPerform()
        {
            var canPerform = new SmartHandler<bool>(false);
            int performed = 0;
            var action = new SmartAction(() => performed++, canPerform);
            var toggle = new SmartToggle(action, "On", new SmartAction(() => { }), "Off");

            toggle.Toggle.Perform();
            Assert.Equal(0, performed);
            Assert.False(toggle.IsOn.Value);

            canPerform.Value = true;
            toggle.Toggle.Perform();
            Assert.Equal(1, performed);
            Assert.True(toggle.IsOn.Value);
            Assert.Equal("Off", toggle.Text.Value);
        }
    }
}
