/*
 * Rear-axle list that also edits the effective wheel base, which is stored on the first rear
 * axle's data, and enables that field only while no rear axle is of the Fixed kind. Save replaces
 * the parent unit's rear axle list with the children's data.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ModelViews;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.WPF.Helpers.Attributes;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ViewModels
{
    internal class RearAxlesViewModel : AxlesViewModel<SettingsContextModel, RearAxlesModelView>
    {
        public string EffectiveWheelBase
        {
            get => GetValue<string>(nameof(EffectiveWheelBase));
            set => SetValue(value, nameof(EffectiveWheelBase));
        }

        public bool IsEffectiveEnabled { get => GetValue<bool>(nameof(IsEffectiveEnabled)); set => SetValue(value, nameof(IsEffectiveEnabled)); }

        public override string Title
        {
            get => Statics.REARAXLE;
        }

        public override void Init(SettingsContextModel dataModel)
        {
            // Detached while loading so the assignments below send no changes to the parent
            // settings view; reattached at the end.
            PropertyChanged -= ParentSettingsModelView.SettingsDataModelView_PropertyChanged;
            IsInitialized = false;
            base.Init(dataModel);

            var axles = ContextData.RearAxleData;
            // The callback reads the context axle data captured here, not the child model views: a
            // single Fixed axle disables the effective wheel base.
            OnAxleUpdated = () => { IsEffectiveEnabled = !axles.Any(o => o.AxleType == AxleKind.Fixed); };
            // Keeps the text being edited when EffectiveWheelBase itself triggered this reload;
            // otherwise reads it from the first rear axle, so the data must hold at least one, as
            // First throws on an empty sequence.
            EffectiveWheelBase = UpdatedName != nameof(EffectiveWheelBase) ? dataModel.RearAxleData.First().EffectiveWheelBase.ConvertString() : EffectiveWheelBase;
            FillChildren(axles);

            IsInitialized = true;
            PropertyChanged += ParentSettingsModelView.SettingsDataModelView_PropertyChanged;
        }

        /// <summary>
        /// Save values
        /// </summary>
        public override void Save()
        {
            base.Save();

            var s = GetParentViewModel<VehicleUnitModelView>().SettingsContext;
            s.RearAxleData.Clear();
            s.RearAxleData.AddRange(Children.Select(o => o.ContextData));
        }

        public override void UpdateValues()
        {
            for (int i = 0; i < Children.Count; i++)
            {
                var axleVM = Children[i];

                if (i == 0)
                {
                    axleVM.ContextData.EffectiveWheelBase = EffectiveWheelBase.ConvertDouble();
                }

                axleVM.UpdateValues();
            }
        }

        protected override void Axle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-evaluates the Fixed check only when an axle's AxleType changes.
            if (e.PropertyName == nameof(Axles.ModelViews.RearAxlesModelView.AxleType))
            {
                OnAxleUpdated();
            }
        }

    }
}
