/*
 * Wraps one layer name as a selectable row; each change to IsSelected makes the parent
 * LayerSelectionViewModel recompute its all-layers state.
 */
using Mitero.SweptPathUI.Dialogs.ClashSettingsControl.ViewModels;
using Mitero.WPF.Helpers.Commons;

namespace Mitero.SweptPathUI.Dialogs.ClashSettingsControl.ModelViews
{
    public class LayerModelView : ModelViewBase<string>
    {
        public bool IsSelected
        {
            get=>GetValue<bool>();
            set
            {
                // The value is stored before UpdateState reads it; the cast needs ParentModelView
                // to be a LayerSelectionViewModel before any assignment, as Init arranges.
                SetValue(value);
                ((LayerSelectionViewModel)ParentModelView).UpdateState();
            }
        }

        public override void Save()
        {
        }
    }
}
