/*
 * Base class for the application's user controls. Outside the designer it applies the shared style
 * resources; in every case it loads a US numeric culture and hooks Loaded and Unloaded. On load,
 * if OnLoaded returns true, the Onloaded callback runs. On unload, if OnUnLoaded returns true, it
 * clears the callback, detaches both handlers and disposes the view model, so later Loaded events
 * do nothing. By default OnUnLoaded returns the view model's ReleaseResources.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Mitero.Shared;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.WPF.Helpers.DebuggingMethods;
using Mitero.WPF.Utilities;

namespace Mitero.WPF.Controls.UserControls;

public abstract class MiteroUserControl : UserControl, IMiteroUserControl
{
    public Action Onloaded { get; set; }

    public virtual IModelView ViewModel => DataContext as IModelView;

    #region Constructors

    public MiteroUserControl()
    {
        if (!DesignerProperties.GetIsInDesignMode(this))
            Resources = MiteroStyleGlobals.StyleResources;
        DigitalEx.LoadUSNumericCulture();
        Loaded += MiteroUserControl_Loaded;
        Unloaded += MiteroUserControl_Unloaded;
    }

    protected virtual void MiteroUserControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (OnLoaded())
        {
            // ReSharper disable once UnusedVariable
            var vm = ViewModel;
            Onloaded?.Invoke();
        }
    }

    protected virtual void MiteroUserControl_Unloaded(object sender, RoutedEventArgs e)
    {
        if (OnUnLoaded())
        {
            QC.Log($"{GetType().Name} has unloaded", ServiceReport.WarningPrefix);
            Onloaded = null;
            Unloaded -= MiteroUserControl_Unloaded;
            Loaded -= MiteroUserControl_Loaded;
            ViewModel?.Dispose();
        }
    }

    protected override void OnInitialized(EventArgs e)
    {
        // Protected call of base OnInitialized()
        base.OnInitialized(e);
    }

    protected virtual bool OnLoaded()
    {
        return true;
    }

    protected virtual bool OnUnLoaded()
    {
        // With no IModelView as DataContext this returns true, so a control without a view model
        // is torn down on its first unload.
        return ViewModel?.ReleaseResources ?? true;
    }

    #endregion
}
