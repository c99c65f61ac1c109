/*
 * Edits one vehicle library's name, description, country and unit system. IsChecked and IsMetric
 * are written through to the data model as soon as they are set, while title, description and
 * country reach it only in Save. ConfirmDialog runs Validate, then Save, then closes the dialog
 * through the base.
 */
using Mitero.Shared;
using Mitero.WPF.Helpers.Commons;
using static Mitero.WPF.MiteroStyleGlobals;
using System.Linq;

namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;

internal class LibraryModelView : ModelViewBase<Mitero.UIContext.IModels.ILibrary,
    CombinationUnitModelView>
{
    public LibraryModelView()
    {
        CloseDialogCommand.Title = Statics.CANCEL;
    }

    public string Country { get => GetValue<string>(); set => SetValue(value); }

    public string Description { get => GetValue<string>(); set => SetValue(value); }

    public bool IsBuiltInLibrary
    {
        get => ContextData.IsBuiltInLibrary;
    }

    public bool IsChecked
    {
        get => GetValue<bool>(); set
        {
            SetValue(value);
            // Writing through here keeps the data model's checked state in step without waiting
            // for Save.
            ContextData.IsChecked = value;
        }
    }

    public bool IsMetric { get => GetValue<bool>(); set { SetValue(value); ContextData.IsMetric = value; } }

    public bool IsNew { get => GetValue<bool>(); set => SetValue(value); }

    public override void Init(Mitero.UIContext.IModels.ILibrary dataModel)
    {
        base.Init(dataModel);
        IsChecked = dataModel.IsChecked;
        Title = dataModel.Title;
        Description = dataModel.Description;
        Country = dataModel.Country;
        IsMetric = dataModel.IsMetric;
        // A library is new when the service has nothing stored under its id.
        IsNew = SweptPathUIGlobals.LibService.GetLibrary(ContextData.Id) == null;
    }

    public override void Save()
    {
        // Copies the edited fields back; IsChecked and IsMetric are not copied because their
        // setters already did.
        ContextData.Id = Id;
        ContextData.Title = Title;
        ContextData.Description = Description;
        ContextData.Country = Country;
    }

    public override bool Validate()
    {
        // An empty or null title is rejected before the duplicate check.
        if (string.IsNullOrEmpty(Title))
        {
            Msgservice.AlertUser(WindowHandle, Statics.DUPLICATION, "Invalid Name");
            return false;
        }
        // Names must be unique regardless of letter case, so "Trucks" and "TRUCKS" clash. Every
        // other existing library is compared; this one is skipped when it is already stored.
        if (SweptPathUIGlobals.LibService.GetLibraries().FirstOrDefault(o => o.Id != ContextData.Id && o.Title.Equals(Title, System.StringComparison.OrdinalIgnoreCase))
            is not null)
        {
            Msgservice.AlertUser(WindowHandle, Statics.DUPLICATION, Statics.LIBRARYWITHTHESAMENAMEALREADYEXISTS);
            return false;
        }
        return true;
    }

    protected override void ConfirmDialog(object x)
    {
        // On a failed validation the dialog stays open with nothing saved.
        if (Validate())
        {
            Save();
            base.ConfirmDialog(x);
        }
    }
}
