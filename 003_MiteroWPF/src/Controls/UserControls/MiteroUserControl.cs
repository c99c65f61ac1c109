/*
 * Base class for the library's user controls that ties setup and teardown to WPF's Loaded and
 * Unloaded events. Construction applies the style resources and numeric culture, then subscribes
 * both handlers. Each handler first asks a virtual hook, OnLoaded or OnUnLoaded, whether to go on,
 * so derived classes can veto the work. Load applies the app-wide UI scale and then runs the
 * Onloaded callback. Unload logs, detaches everything and disposes the view model found in
 * DataContext.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Mitero.WPF.Helpers;
using Mitero.WPF.Helpers.Abstracts;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.WPF.Helpers.DebuggingMethods;
using Mitero.WPF.Utilities;
using Mitero.Shared;

namespace Mitero.WPF.Controls.UserControls
{
    /// <summary>
    /// The base user control.
    /// </summary>
    public abstract class MiteroUserControl : UserControl, IMiteroUserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MiteroUserControl"/> class.
        /// </summary>
        public MiteroUserControl()
        {
            // Skipped in the designer; at run time the control's resource dictionary is replaced,
            // not merged.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                Resources = MiteroStyleGlobals.StyleResources;
            }
            DigitalEx.LoadUSNumericCulture();

            Loaded += MiteroUserControl_Loaded;
            Unloaded += MiteroUserControl_Unloaded;
        }


        #region IMiteroUserControl Members

        public Action Onloaded { get; set; }
        /// <summary>
        /// Null when DataContext is not an IModelView, which the null checks below rely on.
        /// </summary>
        public virtual IModelView ViewModel
        {
            get { return DataContext as IModelView; }
        }
        #endregion

        /// <summary>
        /// When user control loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        protected virtual void MiteroUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (OnLoaded())
            {
                var viewmodel = ViewModel;
                // A uniform scale from the app settings is applied as a LayoutTransform, so the
                // parent lays out the scaled size: with a value of 1.25, a control measured at 200
                // by 100 takes 250 by 125.
                LayoutTransform = new ScaleTransform(MiteroStyleGlobals.AppGlobals.AppUISettings.UIScaleValue,
                   MiteroStyleGlobals.AppGlobals.AppUISettings.UIScaleValue);

               Onloaded?.Invoke();
            }
        }

        /// <summary>
        /// When user control unloaded.
        /// </summary>
        protected virtual void MiteroUserControl_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (OnUnLoaded())
            {
                QC.Log(GetType().Name + " has unloaded", ServiceReport<object>.WarningPrefix);
                Onloaded = null;
                // Because both handlers are removed, a control that is later added back to the
                // tree gets neither the scale nor the Onloaded callback again.
                Unloaded -= MiteroUserControl_Unloaded;
                Loaded -= MiteroUserControl_Loaded;

                if (ViewModel != null) 
                    ViewModel.Dispose(); // make sure VM is also disposed
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.FrameworkElement.Initialized" /> event. This method is invoked whenever
        /// <see cref="P:System.Windows.FrameworkElement.IsInitialized" /> is set to true internally.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.RoutedEventArgs" /> that contains the event data.</param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        // Consider using the OnLoaded of each deriving class if initialization must be done on load,
        // especially when several user controls use the same member. Preventing priorities conflicts.
        // When deriving a control, the OnLoaded method must always preserve the base

        /// <summary>
        /// Override this to add code to the class derived from MiteroUserControl that is to be performed when the class is Loaded.
        /// </summary>
        protected virtual bool OnLoaded()
        {
            return true;
        }

        /// <summary>
        /// OnUnLoaded
        /// </summary>
        protected virtual bool OnUnLoaded()
        {
            // With no view model there is nothing to keep, so cleanup goes ahead; otherwise the
            // view model's ReleaseResources flag decides.
            return ViewModel?.ReleaseResources ?? true;
        }
    }
}
