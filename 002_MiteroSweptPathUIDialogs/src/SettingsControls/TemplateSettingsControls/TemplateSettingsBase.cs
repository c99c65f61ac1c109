/*
 * Shared base for a template's settings model views. When it is attached to its parent
 * TemplateSettingsModelView, it copies the parent template's built-in flag and exposes hatch and
 * line-type name lists for the views to bind to.
 */
using Mitero.WPF.Helpers.Commons;
using System.Collections.Generic;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls;

internal abstract class TemplateSettingsBase<T> : ModelViewBase<T>
{
    protected TemplateSettingsBase()
    {
    }

    public bool IsBuiltIn
    {
        get => GetValue<bool>();

        set => SetValue(value);
    }

    protected Mitero.UIContext.IModels.ISweptTemplateSetttings ParentViewTemplate => GetParentViewModel<TemplateSettingsModelView>()?.ContextData;

    public List<string> Hatches { get; set; } = [];
    public List<string> LineTypes { get; set; } = [];

    public override void SetParentViewModel(WPF.Helpers.Abstracts.Interfaces.IModelView parentView)
    {
        base.SetParentViewModel(parentView);
        // The parent must be a TemplateSettingsModelView with context data; otherwise
        // ParentViewTemplate is null and reading IsBuiltIn throws.
        IsBuiltIn = ParentViewTemplate.IsBuiltIn;
        ReleaseResources = false;
    }
}
