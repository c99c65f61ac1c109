/*
 * Vertical clash settings that use only the inherited envelope and buffer groups, adding no
 * members.
 */
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;

namespace UiConnector.MileZa
{
    internal class MiteroClashVerticalSettingsData : MiteroContextClashSettingsBase, IClashVerticalSettingsContext
    {
        public MiteroClashVerticalSettingsData()
        {
        }

    }
}
