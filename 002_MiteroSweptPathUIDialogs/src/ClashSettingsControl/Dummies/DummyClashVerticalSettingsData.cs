/*
 * Vertical clash settings context adding nothing to its base; construction only creates the base's
 * envelope and envelope-safety contexts.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.IDialogs;
using Mitero.WPF.Helpers.DebuggingMethods;

namespace Mitero.SweptPathUI.Dialogs.ClashSettingsControl.Dummies
{
    internal class DummyClashVerticalSettingsData : DummyContextClashSettingsBase, IClashVerticalSettingsContext
    {
        public DummyClashVerticalSettingsData()
        { 
        }
    }
}
