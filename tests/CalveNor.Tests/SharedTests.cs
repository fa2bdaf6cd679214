using CalveNor.Shared;
using Xunit;

namespace CalveNor.Tests
{
	public class SharedTests : Sandbox
	{
		enum Step { Start, Load, Ready, Failed }

		[Fact]
		public void StateMachineRunsHandlersOnEnteringTheirState()
		{
			StateMachine<Step> machine = new StateMachine<Step>(Step.Start);
			int started = 0, loads = 0, readies = 0;
			machine.On(Step.Start, () => started++);
			machine.Once(Step.Load, () => loads++);
			machine.On(Step.Ready, () => readies++);

			machine.ChangeState(Step.Load);
			machine.ChangeState(Step.Load);
			Assert.False(machine.Transition(Step.Start, Step.Ready));
			Assert.True(machine.Transition(Step.Load, Step.Ready));

			Assert.Equal((1, 1, 1), (started, loads, readies));
			Assert.True(machine.IsIn(Step.Failed, Step.Ready));
			Assert.False(machine.IsIn(Step.Load));
		}
	}
}
