/*
 * Passes the constructor argument through LanguageService.GetString and gives the result to
 * DisplayNameAttribute as the display name.
 */
using Mitero.Shared.Langs;

namespace Mitero.WPF.Helpers.Attributes;

public class DisplayNameEx(string displayName) : DisplayNameAttribute(LanguageService.GetString(displayName))
{
    public string PropertyName { get; } = string.Empty;
}
