/*
 * Numbers as the dialogs show and read them: always with a dot as decimal separator and no
 * thousands separator, whatever the culture of the machine.
 */
using System.Globalization;

namespace Mitero.WPF.Utilities;

public static class DigitalEx
{
    /// <summary>
    /// Text of a number, rounded to the given decimals ("12.35" for 12.3456 with 2), or in the
    /// given numeric format when there is one.
    /// </summary>
    public static string ConvertString(this double value, string format = null, int decimalPoints = 2)
    {
        return format == null
            ? Math.Round(value, decimalPoints).ToString(CultureInfo.InvariantCulture)
            : value.ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The number a text holds, read with a dot as decimal separator; 0 for empty or non-numeric
    /// text.
    /// </summary>
    public static double ConvertDouble(this string value)
    {
        return double.TryParse(value?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var result) ? result : 0;
    }

    /// <summary>
    /// Keeps the current culture (its language, dates) but gives it US number formatting, so that
    /// what WPF shows and parses uses the dot that the numeric text boxes accept.
    /// </summary>
    public static void LoadUSNumericCulture()
    {
        var culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
        culture.NumberFormat = CultureInfo.GetCultureInfo("en-US").NumberFormat;
        CultureInfo.CurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentCulture = culture;
    }
}
