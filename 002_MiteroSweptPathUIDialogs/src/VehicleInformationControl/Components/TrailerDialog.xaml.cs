/*
 * Hosts the trailer type picker: the constructor gives the view a new TrailerDialogViewModel as
 * DataContext, and ViewModel reads it back as that type.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.Shared;
using Mitero.UIContext.Enums;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.WPF.Helpers.Commons;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl;
using System.Windows;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.VehicleInformationControl.Components
{
    /// <summary>
    /// Interaction logic for TrailerDialog.xaml
    /// </summary>
    public partial class TrailerDialog : MiteroUserControl
    {
        #region Contructors
        public TrailerDialog()
        {
            this.DataContext = new TrailerDialogViewModel();
            this.InitializeComponent();
        }
        

        #endregion

        #region Properties
        public TrailerDialogViewModel ViewModel
        {
            // Returns null if DataContext has since been replaced with anything other than a
            // TrailerDialogViewModel.
            get { return DataContext as TrailerDialogViewModel; }
        }

        #endregion

    }
}
