/*
 * Hosts the clash detection settings view. The constructor wraps the given clash group context in
 * a ClashDetectionViewModel, then subscribes to the GetWindowHandle event of each sub-context so
 * those contexts can ask for this window's handle. The axle context is hooked only when the group
 * is a horizontal settings context. OnUnLoaded removes the same handlers using the same type
 * check, so every subscription made here is undone.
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
/// Interaction logic for ClashDetectionDialog.xaml
/// </summary>
public partial class ClashDetectionDialog
{
	public ClashDetectionDialog(IClashGroupContext clashSettings)
	{
		// The view model is in place before InitializeComponent, so the XAML bindings resolve
		// against it from the start.
		DataContext = ModelViewHelper.ToModelView<ClashDetectionViewModel>(clashSettings);
		clashSettings.ClashEnvelopBufferContext.GetWindowHandle += Context_GetWindowHandle;
		clashSettings.ClashEnvelopContext.GetWindowHandle += Context_GetWindowHandle;
		if (clashSettings is IClashHorizontalSettingsContext context) context.ClashVehicleAxleContext.GetWindowHandle += Context_GetWindowHandle;

		InitializeComponent();
	}

	internal ClashDetectionViewModel ViewModel => DataContext as ClashDetectionViewModel;

	protected override bool OnUnLoaded()
	{
		ViewModel.ContextData.ClashEnvelopBufferContext.GetWindowHandle -= Context_GetWindowHandle;
		ViewModel.ContextData.ClashEnvelopContext.GetWindowHandle -= Context_GetWindowHandle;
		if (ViewModel.ContextData is IClashHorizontalSettingsContext context) context.ClashVehicleAxleContext.GetWindowHandle -= Context_GetWindowHandle;
		return base.OnUnLoaded();
	}

	/// <summary>
	/// Answers a context's request by writing this dialog's window handle into the event args'
	/// NewValue.
	/// </summary>
	void Context_GetWindowHandle(object sender, AddValueChangedArgs e)
	{
		e.NewValue = this.Handle();
	}
}
