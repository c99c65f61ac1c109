/*
 * Layer picker dialog for one clash type context. It wraps the context in a
 * LayerSelectionViewModel and answers the context's GetWindowHandle requests with this window's
 * handle until OnUnLoaded unsubscribes.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.ClashSettingsControl.ViewModels;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.ClashSettingsControl;

/// <summary>
/// Interaction logic for LayerSelectionDialog.xaml
/// </summary>
public partial class LayerSelectionDialog
{
	internal LayerSelectionDialog(IClashTypeContext context)
	{
		DataContext = ModelViewHelper.ToModelView<LayerSelectionViewModel>(context);
		context.GetWindowHandle += Context_GetWindowHandle;
		InitializeComponent();
	}

	void Context_GetWindowHandle(object sender, AddValueChangedArgs e)
	{
		e.NewValue = this.Handle();
	}

	internal LayerSelectionViewModel ViewModel => DataContext as LayerSelectionViewModel;
	protected override bool OnUnLoaded()
	{
		// Unsubscribes through the view model's ContextData, so the context stops calling back
		// into this dialog once it is unloaded.
		ViewModel.ContextData.GetWindowHandle -= Context_GetWindowHandle;
		return base.OnUnLoaded();
	}
}
