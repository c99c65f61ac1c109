/*
 * Lists the supported interface languages, each with its native display name.
 * EnumDescriptionConverter is the type converter, so the Description text can be shown in place of
 * the code.
 */
using System.ComponentModel;

namespace Mitero.Translations
{
    [TypeConverter(typeof(EnumDescriptionConverter))]
    public enum SupportedLanguageEnum
    {
        [Description("English")] EN,
        [Description("Deutsch")] DE,
        [Description("Slovenščina")] SL,
        [Description("Español")] ES,
        [Description("Français")] FR,
        [Description("Svenska")] SV,
        [Description("Norsk")] NO,
        [Description("Dansk")] DA,
        [Description("Suomi")] FI,
        [Description("Italiano")] IT,
        [Description("Português")] PT,
        [Description("Română")] RO,
        [Description("Bŭlgarski")] BG,
        /// <summary>
        /// XX is labelled General rather than naming a language.
        /// </summary>
        [Description("General")] XX
    }
}
