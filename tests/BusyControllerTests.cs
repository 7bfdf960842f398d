using caltevia.Common.Utility.Dev.Progress;
using Xunit;

namespace caltevia.Common.Utility.Dev.Tests
{
    public class BusyControllerTests
    {
        [Fact]
        public void BusyStateChangedIsRaisedOnlyWhenIsBusyTakesANewValue()
        {
            var controller = new BusyController();
            var raised = 0;
            controller.BusyStateChanged += (sender, e) => raised++;

            controller.IsBusy = true;
            controller.IsBusy = true;

            Assert.Equal(1, raised);
            Assert.True(controller.IsBusy);
        }
    }
}
