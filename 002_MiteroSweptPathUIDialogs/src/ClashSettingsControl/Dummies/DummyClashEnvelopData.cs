/*
 * Envelope clash context, taking all behaviour from DummyBaseClashData unchanged.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.IDialogs;

namespace Mitero.SweptPathUI.Dialogs.ClashSettingsControl.Dummies
{
    internal class DummyClashEnvelopData: DummyBaseClashData, IClashEnvelopContext
    {

    }
}
