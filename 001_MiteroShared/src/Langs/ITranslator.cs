/*
 * Contract that maps a string key to its translated text.
 */
namespace Mitero.Shared.Langs
{
    public interface ITranslator
    {
        string Translate(string key);
    }
}
