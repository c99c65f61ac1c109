/*
 * Tests ClashDetectionViewModel against stub clash groups. The view model built by ToModelView
 * turns each clash type's selected layers and entities into count texts, and shows the axle
 * section only for a horizontal group. Save writes the checked boxes back to IsActive and then
 * calls the group's Save. The stubs keep selections in plain lists, so clearing entities through
 * the command empties the list the test holds.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.ClashSettingsControl.ViewModels;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Xunit;

namespace Mitero.SweptPathUI.Tests;

public class ClashDetectionViewModelTests
{
    [Fact]
    public void Init_ShowsLayerAndEntityCountsOfEachClashType()
    {
        // Two layers, one entity and an active axle type; the buffer type has nothing selected, so
        // its texts fall back to the "none" strings.
        var group = new HorizontalGroup
        {
            ClashEnvelopContext = new Envelop { Layers = ["Roads", "Kerbs"], Entities = [new object()] },
            ClashEnvelopBufferContext = new Buffer(),
            ClashVehicleAxleContext = new Axles { Layers = ["Walls"], IsActive = true },
        };

        var vm = group.ToModelView<ClashDetectionViewModel>();

        Assert.Equal($"2 {Statics.LAYERSSELECTED}", vm.ClashEnvelopeLayersList);
        Assert.Equal("Roads, Kerbs", vm.ClashEnvelopeLayersName);
        // A count of one uses the singular string in lower case, while counts above one use the
        // plural string as it is.
        Assert.Equal($"1 {Statics.ENTITYSELECTED.ToLower()}", vm.ClashEnvelopEntities);
        Assert.Equal(Statics.NOLAYERSELECTED, vm.ClashBufferLayersList);
        Assert.Equal(Statics.NOENTITIESSELECTED, vm.ClashBufferEntities);
        Assert.True(vm.ShowClashAxleSettings);
        Assert.True(vm.ClashAxle);
        Assert.Equal($"1 {Statics.LAYERSELECTED.ToLower()}", vm.ClashAxleLayersList);
    }

    [Fact]
    public void Save_WritesTheCheckedTypesBack_WithoutAxleSectionForVerticalGroups()
    {
        // A vertical group has no axle type, which is why ShowClashAxleSettings is expected to be
        // false.
        var group = new VerticalGroup { ClashEnvelopContext = new Envelop(), ClashEnvelopBufferContext = new Buffer { IsActive = true } };
        var vm = group.ToModelView<ClashDetectionViewModel>();

        vm.ClashEnvelop = true;
        vm.ClashBuffer = false;
        vm.Save();

        Assert.False(vm.ShowClashAxleSettings);
        Assert.True(group.ClashEnvelopContext.IsActive);
        Assert.False(group.ClashEnvelopBufferContext.IsActive);
        // Saved counts calls to the group's Save, so exactly one call is expected.
        Assert.Equal(1, group.Saved);
    }

    [Fact]
    public void ClearEntitiesCommand_ClearsTheSelectionAndItsText()
    {
        var envelop = new Envelop { Entities = [new object(), new object()] };
        var vm = new VerticalGroup { ClashEnvelopContext = envelop, ClashEnvelopBufferContext = new Buffer() }
            .ToModelView<ClashDetectionViewModel>();
        Assert.Equal($"2 {Statics.ENTITIESSELECTED}", vm.ClashEnvelopEntities);

        vm.ClashEnvelopClearEntitiesCommand.Execute(null);

        // The command clears the stub's own Entities list, which is the same list the test holds.
        Assert.Empty(envelop.Entities);
        Assert.Equal(Statics.NOENTITIESSELECTED, vm.ClashEnvelopEntities);
    }

    /// <summary>
    /// Stub for all three clash types: selection requests return false, and the selected layers and
    /// entities are the public lists, so a test can set and inspect them directly.
    /// </summary>
    private abstract class ClashType : IClashTypeContext
    {
        public List<string> Layers { get; set; } = [];
        public List<object> Entities { get; set; } = [];
        public ulong Id { get; set; }
        public string Title { get; set; }
        public ulong ClashGroupContextId { get; set; }
        public bool IsActive { get; set; }
        public event EventHandler<AddValueChangedArgs> GetWindowHandle;
        public bool RequestSelectEntities() => false;
        public List<object> GetSelectedEntities() => Entities;
        public bool ClearSelectedEntities() { Entities.Clear(); return true; }
        public List<string> GetSelectedLayers() => Layers;
        public bool RequestLayerSelection() => false;
        public void SetSelectedLayers(List<string> layers) => Layers = layers;
    }

    private class Envelop : ClashType, IClashEnvelopContext { }
    private class Buffer : ClashType, IClashEnvelopSafetyContext { }
    private class Axles : ClashType, IClashAxlesTracesContext { }

    private class VerticalGroup : IClashVerticalSettingsContext
    {
        public int Saved { get; private set; }
        public ulong Id { get; set; }
        public string Title { get; set; }
        public bool IsActive { get; set; }
        public IClashEnvelopContext ClashEnvelopContext { get; set; }
        public IClashEnvelopSafetyContext ClashEnvelopBufferContext { get; set; }
        public ulong ClashSettingsContextID { get; set; }
        public event EventHandler<AddValueChangedArgs> GetWindowHandle;
        public void Save() => Saved++;
        public bool CloseDialogCommand() => true;
        public bool ConfirmDialogCommand() => true;
    }

    /// <summary>
    /// Adds the axle type, so this group implements the horizontal settings interface.
    /// </summary>
    private class HorizontalGroup : VerticalGroup, IClashHorizontalSettingsContext
    {
        public IClashAxlesTracesContext ClashVehicleAxleContext { get; set; }
    }
}
