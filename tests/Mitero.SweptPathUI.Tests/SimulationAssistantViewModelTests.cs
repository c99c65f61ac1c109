/*
 * Checks that executing TurnWheelCommand with an explicit true parameter leaves TurnWheelChecked
 * true, on a view model whose switch starts enabled.
 */
using Mitero.SweptPathUI.Dialogs.SimulationAssistant.ViewModels;
using Xunit;

namespace Mitero.SweptPathUI.Tests;

public class SimulationAssistantViewModelTests
{
    [Fact]
    public void TurnWheel_WithExplicitBool_KeepsIt()
    {
        var vm = new SimulationAssistantViewModel(new DummySimulationAssistantContext(null));
        Assert.True(vm.EnableSwitch);

        vm.TurnWheelCommand.Execute(true);

        Assert.True(vm.TurnWheelChecked);
    }
}
