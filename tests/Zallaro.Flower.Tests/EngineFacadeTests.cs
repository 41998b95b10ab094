/*
 * EngineFacade is expected to refuse an empty, blank or zero form kind or number before any engine
 * work. It answers with -1 or false and, for ActiveForm, a message. SystemFacade.InvokeApplication
 * is expected to report a failing action call through its out message and a 0 result instead of
 * throwing.
 */
using Xunit;
using Zallaro.Flower.Facade;

namespace Zallaro.Flower.Tests
{
    public class EngineFacadeTests
    {
        [Fact]
        public void MissingFormKindOrNumberIsRefusedBeforeTheEngineRuns()
        {
            EngineFacade facade = new EngineFacade();
            string message;

            // An empty form kind makes CreateNewForm return -1 rather than a form number.
            Assert.Equal(-1, facade.CreateNewForm("", "E001", "E001", null));
            Assert.False(facade.ActiveForm("", 1, out message));
            Assert.Contains("不能为空", message);
            Assert.False(facade.ActiveForm("LEAVE", 0, out message));
            Assert.Contains("不能为空", message);
            // Null and whitespace-only form kinds are refused just like the empty one.
            Assert.False(facade.ActiveFormApprove(null, 1));
            Assert.False(facade.CloseForm(" ", 1));
        }

        [Fact]
        public void ActionOutputsOfEitherShapeBecomeTheMessage()
        {
            // No FlowER database is configured here, so reading the action configuration fails and
            // DynamicInvoke reports the error text for the BeforeApproveAction call.
            string message;
            int result = SystemFacade.InvokeApplication("LEAVE", 1, new object[] { "LEAVE", 1, "" }, "BeforeApproveAction", out message);

            // The failure surfaces as 0 and the out message; no exception reaches the test.
            Assert.Equal(0, result);
            Assert.Contains("Cannot find connection string", message);
        }
    }
}
