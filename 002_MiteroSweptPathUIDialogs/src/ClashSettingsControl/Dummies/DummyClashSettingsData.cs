/*
 * Top-level clash settings context holding horizontal and vertical group contexts, a combination
 * id and a title; both group contexts stay null until assigned.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.IDialogs;

namespace Mitero.SweptPathUI.Dialogs.ClashSettingsControl.Dummies
{
    internal class DummyClashSettingsData : DummyContextBase, IClashSettingsContext
    {
        public IClashHorizontalSettingsContext ClashHorizontalSettingsContext { get; set; }

        public IClashVerticalSettingsContext ClashVerticalSettingsContext { get; set; }

        public ulong CombinationId { get; set; }

        public string Title { get; set; }
    }
}
