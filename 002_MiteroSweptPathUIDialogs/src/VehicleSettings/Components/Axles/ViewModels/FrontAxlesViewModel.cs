/*
 * Front-axle list: Init loads the unit's front axle data into child model views, Save writes each
 * child and then replaces the parent unit's front axle list with the children's data in display
 * order, and UpdateValues pushes each child's edits into its data.
 */
using System.Linq;
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ModelViews;
using Mitero.UIContext.IModels;
using Mitero.WPF.Helpers.Attributes;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ViewModels
{
    internal class FrontAxlesViewModel : AxlesViewModel<SettingsContextModel, FrontAxlesModelView>
    {
        public override string Title
        {
            get => Statics.FRONTAXLES;
        }
        public override void Init(SettingsContextModel settingsContext)
        {
            // Held false while the children are loaded and set true only afterwards.
            IsInitialized = false;
            base.Init(settingsContext);
            var f = ContextData.FrontAxleData;

            FillChildren(f);

            // Stays unset if the unit has no front axles.
            SelectedAxle ??= Children.FirstOrDefault();
            IsInitialized = true;
        }

        /// <summary>
        /// Save values
        /// </summary>
        public override void Save()
        {
            base.Save();
            var s = GetParentViewModel<VehicleUnitModelView>().SettingsContext;
            // Cleared first so deleted axles do not remain and the order matches Children.
            s.FrontAxleData.Clear();
            s.FrontAxleData.AddRange(Children.Select<FrontAxlesModelView, IFrontAxlesData>((FrontAxlesModelView o) => { return o.ContextData; }));
        }

        public override void UpdateValues()
        {
            foreach (var axleVM in Children)
            {
                axleVM.UpdateValues();
            }
        }
    }
}
