/*
 * Code-behind for a check box control declared in XAML. It adds no logic of its own and only
 * builds the visual tree from the markup.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.ClashSettingsControl.ViewModels;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.ClashSettingsControl;

/// <summary>
/// Interaction logic for ClashControlCheckBox.xaml
/// </summary>
public partial class ClashControlCheckBox
{
	public ClashControlCheckBox()
	{
		// Loads the XAML markup. The control has no other state or setup.
		InitializeComponent();
	}
}
