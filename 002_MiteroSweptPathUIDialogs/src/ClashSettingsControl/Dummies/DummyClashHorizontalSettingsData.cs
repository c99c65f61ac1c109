/*
 * Horizontal clash settings context: the base's envelope and envelope-safety contexts plus an
 * axle-traces context created at construction, each with its own id and random layers.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.Events;

namespace Mitero.SweptPathUI.Dialogs.ClashSettingsControl.Dummies
{
    internal class DummyClashHorizontalSettingsData : DummyContextClashSettingsBase, IClashHorizontalSettingsContext
    {
        public DummyClashHorizontalSettingsData()
        { 
            ClashVehicleAxleContext = new DummyClashAxlesTracesData();
        }

        public IClashAxlesTracesContext ClashVehicleAxleContext { get; set; }
    }
}
