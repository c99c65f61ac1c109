/*
 * Declares the contract for a user control: a settable, nullable Onloaded callback and a read-only
 * IModelView view model.
 */
using System;
using Mitero.WPF.Helpers.Abstracts.Interfaces;

namespace Mitero.WPF.Controls.UserControls
{
    public interface IMiteroUserControl
    {
        public Action? Onloaded { get; set; }
        public IModelView ViewModel { get; }
    }
}
