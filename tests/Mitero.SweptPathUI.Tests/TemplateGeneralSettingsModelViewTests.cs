/*
 * Tests TemplateGeneralSettingsModelView on a stub template. Numbers are shown as text rounded to
 * three decimals, and the list of drawing units comes from the global settings service according
 * to the template's IsMetric flag. Save parses the edited text back into the template's numeric
 * and string properties.
 */
using Mitero.Shared;
using Mitero.Shared.Langs;
using Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings.ModelViews;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.GeneralSettings;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Xunit;

namespace Mitero.SweptPathUI.Tests;

public class TemplateGeneralSettingsModelViewTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so this static service is set again
    /// before each one.
    /// </summary>
    public TemplateGeneralSettingsModelViewTests() => SweptPathUIGlobals.SweptSettingsService = new Units();

    [Fact]
    public void Init_ShowsNumbersToThreeDecimals_TheTemplatesUnitAndItsBuiltInState()
    {
        var template = new Template { VehicleSpeed = 12.3456, VehicleStep = 0.5, DrawingUnits = "Meters", IsMetric = true, IsBuiltIn = true };

        // Built here with a parent SweptTemplateModelView, and without one in the Save test.
        var vm = template.ToModelView<TemplateGeneralSettingsModelView>(new SweptTemplateModelView());

        // 12.3456 rounds to 12.346, while 0.5 shows no trailing zeros.
        Assert.Equal("12.346", vm.VehicleSpeed);
        Assert.Equal("0.5", vm.VehicleStep);
        // IsMetric is true, so the stub service returns its metric list.
        Assert.Equal(["Millimeters", "Meters"], vm.DrawingUnitItems);
        Assert.Equal("Meters", vm.DrawingUnits);
        Assert.True(vm.IsBuiltIn);
    }

    [Fact]
    public void Save_WritesTheEditedTextBackAsNumbers()
    {
        // The template starts with Feet, and Inches is expected to be written back as given.
        var template = new Template { IsMetric = false, DrawingUnits = "Feet" };
        var vm = template.ToModelView<TemplateGeneralSettingsModelView>();

        vm.VehicleSpeed = "15.5";
        vm.MidOrdinateDistance = "0.25";
        // The trailing space of the prefix is kept on the way back.
        vm.DuplicateCombinationPrefix = "Copy of ";
        vm.DrawingUnits = "Inches";
        vm.Save();

        Assert.Equal(15.5, template.VehicleSpeed);
        Assert.Equal(0.25, template.MidOrdinateDistance);
        Assert.Equal("Copy of ", template.DuplicateCombinationPrefix);
        Assert.Equal("Inches", template.DrawingUnits);
    }

    /// <summary>
    /// Stub template holding only plain values; Clone throws, so any call to it would fail the
    /// test.
    /// </summary>
    private class Template : ISweptTemplateSetttings
    {
        public ulong Id { get; set; }
        public string Title { get; set; }
        public string DrawingUnits { get; set; }
        public string DuplicateCombinationPrefix { get; set; }
        public IGraphSettings GraphSettings { get; set; }
        public IHorizontalanalysisSettings HorizontalAnalysisSettings { get; set; }
        public bool IsBuiltIn { get; set; }
        public bool IsMetric { get; set; }
        public double MidOrdinateDistance { get; set; }
        public ITurnPredictionSettings TurnPredictSettings { get; set; }
        public IVehicleReportsSettings VehicleReportsSettings { get; set; }
        public double VehicleSpeed { get; set; }
        public double VehicleStep { get; set; }
        public IVerticalanalysisSettings VerticalAnalysisSettings { get; set; }
        public T Clone<T>() where T : IamCloned => throw new NotSupportedException();
        public void Remove() { }
    }

    /// <summary>
    /// Stub settings service: GetDrawingUnits returns a fixed metric or imperial list and every
    /// other member throws NotSupportedException, so a test fails if the view model reaches any of
    /// them.
    /// </summary>
    private class Units : ISweptSettingsService
    {
        public List<string> GetDrawingUnits(bool metric) => metric ? ["Millimeters", "Meters"] : ["Inches", "Feet"];
        public bool SaveUISettings(object settingsObject, string fileName) => throw new NotSupportedException();
        public T LoadUISettings<T>(string fileName) => throw new NotSupportedException();
        public List<string> GetBlocks() => throw new NotSupportedException();
        public List<string> GetHashes() => throw new NotSupportedException();
        public List<IColorIndex> GetIndexColors() => throw new NotSupportedException();
        public ITranslator GetLanguageTranslator() => throw new NotSupportedException();
        public List<string> GetLineTypes() => throw new NotSupportedException();
        public List<string> GetLayers() => throw new NotSupportedException();
        public ISweptGeneralSettings GetSweptSettings() => throw new NotSupportedException();
        public ISweptGeneralSettings Load() => throw new NotSupportedException();
        public void Save() => throw new NotSupportedException();
        public IColorIndex SelectColor() => throw new NotSupportedException();
        public void DisplayIsDemoDialog() => throw new NotSupportedException();
    }
}
