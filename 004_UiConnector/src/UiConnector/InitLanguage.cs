/*
 * Specializes the generic DefaultSettings base for LanguageModel, forwarding the file name and
 * message flag unchanged.
 */
using Mitero.Translations;
using BrimeRix.ACADLib;

namespace UiConnector
{
    class InitLanguage : DefaultSettings<LanguageModel>
    {
        public InitLanguage(string FileName, bool showMessages) : base(FileName, showMessages)
        {

        }
    }
}
