/*
 * Lists the supported UI languages as two-letter enum members. Each member carries a display name
 * in its own language through DescriptionAttribute, and the TypeConverter attribute sends
 * conversions of this enum through EnumDescriptionConverter.
 */
using System.ComponentModel;

namespace Mitero.Translations
{
    [TypeConverter(typeof(EnumDescriptionConverter))]
    public enum SupportedLanguageEnum
    {
        [Description("English")]
        EN,
        [Description("Deutsch")]
        DE,
        [Description("Slovenščina")]
        SL,
        [Description("Español")]
        ES,
        [Description("Français")]
        FR,
        [Description("Svenska")]
        SV,
        [Description("Norsk")]
        NO,
        [Description("Dansk")]
        DA,
        [Description("Suomi")]
        FI,
        [Description("Italiano")]
        IT,
        [Description("Português")]
        PT,
        [Description("Română")]
        RO,
        [Description("Bŭlgarski")]
        BG,
        /// <summary>
        /// XX is the only member whose description is not a language name.
        /// </summary>
        [Description("General")]
        XX,
    }
}
