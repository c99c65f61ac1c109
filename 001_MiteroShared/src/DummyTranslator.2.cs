/*
 * Passes text through unchanged, so any ITranslator consumer gets the English back.
 */
namespace Mitero.Shared
{
    public class DummyTranslator : Langs.ITranslator
    {
        public string Translate(string englishValue)
        {
            return englishValue;
        }
    }
}
