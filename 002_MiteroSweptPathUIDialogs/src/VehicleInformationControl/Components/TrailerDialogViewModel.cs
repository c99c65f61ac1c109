/*
 * Backs the trailer type picker with one command per trailer kind and an OK command. Each kind
 * command ignores its own parameter and passes its fixed Statics name to SelectedType, which
 * stores that text in SelectedTrailerType. ConfirmCommand routes to the base class's
 * ConfirmDialog.
 */
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers;
using Mitero.WPF.Helpers.Commons;
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using ResourceValues = Mitero.WPF.Assets.ResourceValues;

namespace Mitero.SweptPathUI.Dialogs.VehicleInformationControl.Components
{
    public class TrailerDialogViewModel : ModelViewBase
    {
        #region Bindable Properties

        /// <summary>
        /// Holds the basic trailer value until a kind command runs.
        /// </summary>
        public string SelectedTrailerType { get; set; } = TrailerTypeName.BasicTrailer;
        public List<MiteroCommand> TrailerTypesCommands { get; set; } = new List<MiteroCommand>();

        #endregion

        #region Contructors
        public TrailerDialogViewModel()
        {
            // There are three commands, in the order basic, semi and drawbar. Each shows the side
            // drawing of its kind with dimensions removed and is always enabled; only the basic
            // trailer command is marked as the default.
            var btc = new MiteroCommand(x => SelectedType(Statics.BASICTRAILER), Statics.BASICTRAILER, VehicleUnitHelper.RemoveDimesions(ResourceValues.DrawingBrushs.db_BasicTrailer_Side), x => true) { IsDefault=true};
            var str = new MiteroCommand(x => SelectedType(Statics.SEMITRAILER), Statics.SEMITRAILER, VehicleUnitHelper.RemoveDimesions(ResourceValues.DrawingBrushs.db_SemiTrailer_Side), x => true);
            var dbt = new MiteroCommand(x => SelectedType(Statics.DRAWBARTRAILER), Statics.DRAWBARTRAILER, VehicleUnitHelper.RemoveDimesions(ResourceValues.DrawingBrushs.db_DrawBar_Side), x => true);
            TrailerTypesCommands.Add(btc);
            TrailerTypesCommands.Add(str);
            TrailerTypesCommands.Add(dbt);
        }

        #endregion

        #region Commands
        public MiteroCommand ConfirmCommand
        {
            // Each read of this property builds a new command instance, so two reads never return
            // the same object.
            get
            {
                return new MiteroCommand(this.ConfirmDialog, Statics.OK,
                 Validate: x => true, buttonType: ButtonType.Primary) { IsDefault=true};
            }
        }
        #endregion

        #region Bindable Properties

        [Browsable(false)]
        public bool IsVehicle { get; set; } = false;

        #endregion

        #region Public Methods
        public override void Save()
        {
        }

        public void SelectedType(object x)
        {
            try
            {
                // Stores the parameter's ToString text; the kind commands built in the constructor
                // always pass one of the Statics names.
                this.SelectedTrailerType = x.ToString();

            }
            catch (Exception e)
            {
              
            }
        }
        #endregion
        #region Overriden Methods

        protected override void CloseDialog(object x)
        {
            base.CloseDialog(x);
        }
        #endregion
    }
}
