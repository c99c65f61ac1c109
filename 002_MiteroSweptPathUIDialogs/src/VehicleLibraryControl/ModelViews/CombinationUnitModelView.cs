/*
 * Edits one combination unit, a lead vehicle followed by trailers, for the vehicle library.
 * Children holds the units in coupling order: PrepareForEdit puts the locomotive unit at index 0
 * and joins each stored trailer after it. AddTrailer checks the last unit's rear coupling and
 * picks a trailer type. BuildAndAddTrailer copies a template trailer and its settings, then
 * JoinTrailer inserts it. Save matches stored trailers to Children, moves the combination if its
 * library changed, and clears Children, so PrepareForEdit must run again before further edits.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleInformationControl;
using Mitero.SweptPathUI.Dialogs.VehicleInformationControl.Components;
using Mitero.SweptPathUI.VehicleLibraryControl.ViewModels;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers;
using Mitero.WPF.Helpers.Attributes;
using Mitero.WPF.Helpers.Commons;
using static Mitero.WPF.MiteroStyleGlobals;
using Mitero.WPF.Services;
using Mitero.WPF.Utilities;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;

internal class CombinationUnitModelView : ModelViewBase<ICombinationUnit, VehicleUnitModelView>
{
    public ObservableCollection<LibraryModelView> LibraryModels { get; set; } = [];

    public CombinationUnitModelView()
    {
        // canExecute returns true for every argument, so the command is never disabled; AddTrailer
        // checks the coupling itself.
        AddTrailerCommand = new MiteroCommand(AddTrailer, Statics.ADDTRAILER, canExecute: x => true);
    }

    public MiteroCommand AddTrailerCommand { get; set; }

    public void AddTrailer(object x)
    {
        try
        {
            // Only the unit at the end of the chain matters; Children must already hold the
            // locomotive from PrepareForEdit or Last throws.
            if (!Children.Last().SettingsContext.CouplingsData.IsRearCoupling)
            {
                Msgservice.AlertUser(WindowHandle, Statics.INFORMATION, Statics.THISVEHICLETYPEHASNOREARCOUPLINGPLEASEENABLEREARCOUPLINGPRIORADDINGANEWTRAILER, MessageType.Info);
                return;
            }

            TrailerDialog d = new();
            // Articulated buses skip the dialog because the trailer type follows from position
            // alone.
            if (LocoMotiveModel.GetUnitType() != VehicleTypeName.ArticulatedBus)
            {
                // Nothing is added when the dialog is cancelled or returns null.
                if (Msgservice.ShowWindow(this, d) == true)
                {
                    string trailerType = d.ViewModel.SelectedTrailerType;
                    BuildAndAddTrailer(trailerType);
                }
            }
            else
            {
                // With only the locomotive present (Count 1) the first joint gets
                // ArticulatedTrailer; every later one gets ArticulatedTrailerMiddle, which
                // JoinTrailer places before the last unit.
                BuildAndAddTrailer(Children.Count == 1 ? TrailerTypeName.ArticulatedTrailer : TrailerTypeName.ArticulatedTrailerMiddle);
            }
        }
        catch (System.Exception ex)
        {
            // Any failure while adding, including a First lookup that finds nothing, is shown as
            // an information message instead of propagating.
            Msgservice.AlertUser(WindowHandle, Statics.INFORMATION, ex.Message, MessageType.Info);
        }
    }

    private void BuildAndAddTrailer(string trailerType)
    {
        // Skip(1) leaves out the locomotive; a trailer of the same type already in this
        // combination is reused as the template.
        ITrailer trailer = Children.Skip(1).FirstOrDefault(o => o.GetUnitType() == trailerType)?.TrailerModel.ContextData;
        if (trailer == null)
        {
            // Otherwise libraries sharing the selected library's unit system are searched in
            // order, taking the first trailer of any of their combinations whose unit type
            // matches.
            foreach (var library in SweptPathUIGlobals.LibService.GetLibraries().Where(o => o.IsMetric == SelectedLibrary.IsMetric))
            {
                trailer = SweptPathUIGlobals.LibService.GetCombinations(library.Id).SelectMany(o => SweptPathUIGlobals.LibService.GetTrailers(o.Id).Where(d => d.GetSettings().GetGeneralData().UnitType == trailerType)).FirstOrDefault();
                if (trailer != null)
                {
                    break;
                }
            }
        }

        // With no template anywhere, the service creates a new trailer for this combination.
        ITrailer tempTrailer = trailer?.Clone<ITrailer>() ?? SweptPathUIGlobals.LibService.GetNewTrailer(ContextData);
        tempTrailer.Title = trailerType;
        tempTrailer.CombinationUnitId = ContextData.Id;

        ITrailerSettings trailerSettings = SweptPathUIGlobals.LibService.GetTrailerSettings(tempTrailer.SettingsId);
        SettingsContextModel settingsBackup = null;
        if (trailerSettings != null)
        {
            // Existing settings are wrapped and duplicated, and the trailer is pointed at the
            // duplicate's id before it is saved, so later edits target that record.
            settingsBackup = new SettingsContextModel(trailerSettings);
            settingsBackup.Duplicate();
            var rearAxles = settingsBackup.RearAxleData.ToList();

            settingsBackup.RearAxleData.Clear();
            settingsBackup.RearAxleData.AddRange(rearAxles);
            tempTrailer.SettingsId = settingsBackup.Settings.Id;
            settingsBackup.Save();
        }
        else
        {
            // No stored settings: build a fresh set from the trailer itself.
            trailerSettings = SweptPathUIGlobals.LibService.BuildTrailerSettings(tempTrailer);
            settingsBackup = new SettingsContextModel(trailerSettings);
        }

        // Title and unit type are both set to the requested type, because JoinTrailer titles the
        // view from GeneralData.UnitType and later type lookups compare against it.
        tempTrailer.Title = settingsBackup.GeneralData.UnitType = trailerType;

        JoinTrailer(tempTrailer, settingsBackup);
        // Must follow JoinTrailer, which creates the child being flagged as temporary.
        Children.Skip(1).First(o => o.TrailerModel.Id == tempTrailer.Id).TrailerModel.IsTempModel = true;
        SweptPathUIGlobals.LibService.AddTrailer(tempTrailer);
    }

    /// <summary>
    /// Renumbers the remaining units 1-based, e.g. removing the second of four leaves orders 1, 2,
    /// 3.
    /// </summary>
    public void RemoveTrailer(VehicleUnitModelView vehicleUnitModel)
    {
        Children.Remove(vehicleUnitModel);
        for (int i = 0; i < Children.Count; i++)
        {
            Children[i].UnitOrder = i + 1;
        }
    }

    public override void Save()
    {
        var parent = GetParentViewModel<VehicleLibraryViewModel>();
        // Falls back to this instance when the parent list has no entry with this id; index is
        // then -1 unless this instance is itself listed.
        var temp = parent.CombinationModels.FirstOrDefault(o => o.Id == ContextData.Id) ?? this;
        int index = parent.CombinationModels.IndexOf(temp);
        ContextData.Title = Title;
        var trailers = SweptPathUIGlobals.LibService.GetTrailers(temp.Id);
        // Stored trailers no longer present among Children are deleted.
        foreach (var trailer in trailers)
        {
            if (!Children.Any(o => o.ContextData.Id == trailer.Id))
            {
                trailer.Remove();
            }
        }

        // Trailers present in Children but not yet stored are added; the locomotive is skipped.
        foreach (var child in Children.Skip(1))
        {
            if (!trailers.Any(o => o.Id == child.TrailerModel.ContextData.Id))
            {
                SweptPathUIGlobals.LibService.AddTrailer(child.TrailerModel.ContextData);
            }
        }

        // A changed library is handled as remove from the old one plus add to the selected one.
        if (ContextData.LibraryId != SelectedLibrary.ContextData.Id)
        {
            SweptPathUIGlobals.LibService.RemoveCombination(ContextData.Id);
            SweptPathUIGlobals.LibService.AddCombination(ContextData, SelectedLibrary.Id);
        }

        // First throws when the selected library is not among the parent's children.
        var l = parent.Children.First(o => o.Id == SelectedLibrary.Id);
        ParentModelView = l;
        l.IsChecked = true;
        // Settings of every unit are passed in Children order, locomotive first.
        SweptPathUIGlobals.LibService.UpdateCombination(ContextData, SelectedLibrary.Id, [.. Children.Select(o => o.SettingsContext)]);
        // Re-running Init recounts Units from the stored trailers.
        Init(ContextData);
        NotifyAllProperties();
        if (index != -1)
        {
            // Replaces the list entry so the grid shows the saved instance.
            parent.CombinationModels[index] = this;
        }

        parent.SelectedCombinationUnit = this;
        // Children is emptied after saving; PrepareForEdit rebuilds it.
        Children.Clear();
    }

    /// <summary>
    /// Wraps a trailer in a unit view, wires parent links both ways, and inserts it at its coupling
    /// position.
    /// </summary>
    internal VehicleUnitModelView JoinTrailer(ITrailer trailer, SettingsContextModel set)
    {
        TrailerModelView t = trailer.ToModelView<TrailerModelView>(this);
        VehicleUnitModelView newUnitModelView = new(t)
        {
            ParentModelView = this
        };
        newUnitModelView.SettingsContext = set;
        newUnitModelView.UpdateTrailerMAxHorizArtAngle();

        t.ParentModelView = newUnitModelView;
        newUnitModelView.SettingsContext.VehicleUnit = trailer;
        newUnitModelView.TrailerModel.ParentModelView = newUnitModelView;

        t.Title = set.GeneralData.UnitType;
        // A middle trailer takes the last unit's slot, e.g. Children = [bus, rear] gives UnitOrder
        // 2, inserted at index 1 between them; other types are appended.
        if (t.GetUnitType() == TrailerTypeName.ArticulatedTrailerMiddle)
        {
            t.UnitOrder = Children.Count;
        }
        else
        {
            t.UnitOrder = Children.Count + 1;
        }

        Children.Insert(t.UnitOrder - 1, newUnitModelView);
        // Renumbering keeps UnitOrder equal to position + 1 after the insert.
        for (int i = 0; i < Children.Count; i++)
        {
            Children[i].UnitOrder = i + 1;
        }

        return newUnitModelView;
    }

    internal void UIEdit()
    {
        var library = GetParentViewModel<LibraryModelView>().ContextData;
        // Editing works on a second model view built from the same data, and the dialog is shown
        // for that view.
        CombinationUnitModelView temp = ContextData.ToModelView<CombinationUnitModelView>(ParentModelView);
        temp.PrepareForEdit();

        VehicleInformationDialog d = new(temp);
        Msgservice.ShowWindow(d.ViewModel, d);
    }

    public bool DefaultCombination { get => GetValue<bool>(); set => SetValue(value); }

    public bool IsBuiltIn { get => GetValue<bool>(); set => SetValue(value); }

    [Order(3)]
    [DisplayNameEx("LENGTH")]
    [DataGridColumnWidth(1, System.Windows.Controls.DataGridLengthUnitType.Auto)]
    public string Length
    {
        get => ContextData.GetTotalLength().ConvertString();
    }

    [Browsable(false)]
    public ulong LibraryId => ContextData?.LibraryId ?? 0;

    [Order(1)]
    [DisplayNameEx("LIBRARY")]
    [AlignmentContent(HorizontalAlignment.Left, VerticalAlignment.Center)]
    [DataGridColumnWidth(1, System.Windows.Controls.DataGridLengthUnitType.Star)]
    public string LibraryName
    {
        get => ParentModelView.Title;
    }

    [Browsable(false)]
    [DataGridColumnWidth(1, System.Windows.Controls.DataGridLengthUnitType.SizeToHeader)]
    public VehicleModelView LocoMotiveModel { get; set; }

    [DisplayNameEx("MSA")]
    [Order(4)]
    [DataGridColumnWidth(1, System.Windows.Controls.DataGridLengthUnitType.Auto)]
    public string MaxSteeringAngle
    {
        // Queries the library service for the locomotive on every read, as does Width.
        get => SweptPathUIGlobals.LibService.GetVehicle(ContextData.LocoMotiveId).GetSettings().GetSteering().ReadMaxSteeringAngle().ConvertString();
    }

    public LibraryModelView SelectedLibrary { get => GetValue<LibraryModelView>(); set => SetValue(value); }

    public VehicleUnitModelView SelectedTrailer { get => GetValue<VehicleUnitModelView>(); set => SetValue(value); }
    [Order(5)]
    [DisplayNameEx("UNITS")]
    [DataGridColumnWidth(1, System.Windows.Controls.DataGridLengthUnitType.SizeToHeader)]
    [AlignmentContent(HorizontalAlignment.Center, VerticalAlignment.Center)]
    public int Units
    {
        get => GetValue<int>(); set => SetValue(value);
    }
    [AlignmentContent(HorizontalAlignment.Left, VerticalAlignment.Top)]
    [DisplayNameEx("VEHICLE")]
    [DataGridColumnWidth(2, System.Windows.Controls.DataGridLengthUnitType.Star)]
    [Order(0)]
    public string VehicleName
    {
        get => ContextData.Title;
    }
    [Order(2)]
    [DisplayNameEx("WIDTH")]
    [DataGridColumnWidth(1, System.Windows.Controls.DataGridLengthUnitType.Auto)]
    public string Width
    {
        get => SweptPathUIGlobals.LibService.GetVehicle(ContextData.LocoMotiveId).GetSettings().GetVehicleBody().Width.ConvertString();
    }

    /// <summary>
    /// Child units are disposed before the collection is cleared and the base is disposed.
    /// </summary>
    public override void Dispose()
    {
        FilterKeys.Clear();
        LocoMotiveModel = null;
        foreach (var c in Children)
        {
            c.Dispose();
        }
        Children.Clear();
        base.Dispose();
    }

    /// <summary>
    /// Filter keys mirror the grid columns plus the title, so searching matches what the grid
    /// shows.
    /// </summary>
    public override void FillFilter()
    {
        base.FillFilter();
        FilterKeys.Add(LibraryName);
        FilterKeys.Add(VehicleName);
        FilterKeys.Add(Title);
        FilterKeys.Add(Width);
        FilterKeys.Add(Length);
        FilterKeys.Add(MaxSteeringAngle);
    }

    public override void Init(ICombinationUnit dataModel)
    {
        base.Init(dataModel);
        Id = dataModel.Id;
        // Counts the locomotive plus stored trailers, e.g. two trailers gives 3.
        Units = SweptPathUIGlobals.LibService.GetTrailers(dataModel.Id).Count() + 1;
        CloseDialogCommand.Title = Statics.CANCEL;
    }

    public void PrepareForEdit(bool istemp = false)
    {
        // The edit is read-only when the library is built in, when no parent library view model
        // exists, or when its data is view-only.
        IsBuiltIn = SweptPathUIGlobals.LibService.GetLibrary(LibraryId)?.IsBuiltInLibrary ?? false;

        var libContext = GetParentViewModel<VehicleLibraryViewModel>()?.ContextData;
        IsBuiltIn = IsBuiltIn || libContext == null || libContext.IsViewOnly;
        LibraryModels.Clear();
        var libs = SweptPathUIGlobals.LibService.GetLibraries();
        var library = SweptPathUIGlobals.LibService.GetLibrary(LibraryId);
        // Offers only libraries with the same unit system as the current one; built-in libraries
        // other than the current one are skipped.
        foreach (var l in libs)
        {
            if (l.IsBuiltInLibrary && l.Id != LibraryId)
                continue;

            if (l.IsMetric != library.IsMetric)
            {
                continue;
            }
            LibraryModelView t = l.ToModelView<LibraryModelView>(this);

            LibraryModels.Add(t);
            if (t.Id == LibraryId)
            {
                // The current library becomes the selection.
                SelectedLibrary = t;
            }
        }

        var libLocomotive = SweptPathUIGlobals.LibService.GetVehicle(ContextData.LocoMotiveId);
        LocoMotiveModel = libLocomotive.ToModelView<VehicleModelView>(this);
        VehicleUnitModelView locoMotiveUnit = new(LocoMotiveModel)
        {
            ParentModelView = this
        };

        locoMotiveUnit.IsTempModel = istemp;

        LocoMotiveModel.ParentModelView = locoMotiveUnit;
        locoMotiveUnit.LoadSettings(null);
        // The locomotive unit is placed at index 0 before trailers are joined behind it.
        Children.Clear();
        Children.Add(locoMotiveUnit);
        var trailers = SweptPathUIGlobals.LibService.GetTrailers(ContextData.Id);
        Units = trailers.Count() + 1;
        // Each stored trailer is joined in stored order with its own settings and shares the
        // locomotive's temporary flag.
        foreach (var trailer in trailers)
        {
            ISettings trailerSettings = trailer.GetSettings();
            SettingsContextModel c = new(trailerSettings);
            var newC = JoinTrailer(trailer, c);
            newC.IsTempModel = istemp;
        }
    }
}
