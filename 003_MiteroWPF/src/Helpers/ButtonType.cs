/*
 * Names sixteen button types; Secondary, not Default, is the zero value an unset ButtonType holds.
 */
namespace Mitero.WPF.Helpers;

public enum ButtonType
{
    Secondary,
    Primary,
    Info,
    Dark,
    Light,
    Danger,
    Success,
    Caution,
    Transparent,
    HyperLink,
    DontChangeTheme,
    Cancel,
    Accept,
    Default,
    Standard,
    Toggle
}
