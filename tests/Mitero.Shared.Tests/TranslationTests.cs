/*
 * Checks that Statics and LanguageService.GetString read the English table, that an unknown key
 * gives an empty string, and that a Translator set on LanguageService takes over the lookups.
 */
using Mitero.Shared;
using Mitero.Shared.Langs;
using Xunit;

namespace Mitero.Shared.Tests
{
    public class TranslationTests
    {
        private class UpperTranslator : ITranslator
        {
            public string Translate(string key) => key.ToUpperInvariant();
        }

        [Fact]
        public void StaticsReadTheEnglishTableThroughTheTranslator()
        {
            Assert.Equal("Cancel", Statics.CANCEL);
            Assert.Equal("Ok", LanguageService.GetString("ok"));
            Assert.Equal(string.Empty, LanguageService.GetString("NO_SUCH_KEY"));

            LanguageService.Translator = new UpperTranslator();
            try
            {
                Assert.Equal("CANCEL", Statics.CANCEL);
            }
            finally
            {
                // The translator is static, shared state, so it is cleared even when the assertion
                // fails.
                LanguageService.Translator = null;
            }
        }
    }
}
