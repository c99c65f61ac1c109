/*
 * Implements the translator contract by returning the given text unchanged.
 */
using Mitero.Shared.Langs;

namespace Mitero.Shared
{

    public class DummyTranslator : ITranslator
    {
        public string Translate(string englishValue)
        {
            return englishValue;
        }
    }
}
