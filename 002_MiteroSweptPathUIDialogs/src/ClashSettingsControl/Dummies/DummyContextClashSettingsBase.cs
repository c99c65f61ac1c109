/*
 * Base for the horizontal and vertical clash group contexts: the constructor gives each group its
 * own envelope-safety and envelope contexts, and the group carries an active flag, a settings id
 * and a title.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.Events;
using System;

namespace Mitero.SweptPathUI.Dialogs.ClashSettingsControl.Dummies
{
    internal abstract class DummyContextClashSettingsBase : DummyContextBase, IClashGroupContext
    {
        public DummyContextClashSettingsBase()
        {
            // Ids come from one shared counter in order: a horizontal group taking id n gives the
            // safety context n+1, the envelope n+2 and the axle context n+3.
            ClashEnvelopBufferContext = new DummyClashEnvelopSafetyData();
            ClashEnvelopContext = new DummyClashEnvelopData();
        }

        public event EventHandler<UIContext.Events.AddValueChangedArgs>? GetWindowHandle;

        public IClashEnvelopSafetyContext ClashEnvelopBufferContext { get; set; }
        public IClashEnvelopContext ClashEnvelopContext { get; set; }
        public ulong ClashSettingsContextID { get; set; }
        public bool IsActive { get; set; }
        public string Title { get; set; }
        public void Save()
        {
            var arg = new AddValueChangedArgs(null);
        }
    }
}
