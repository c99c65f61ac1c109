/*
 * Enumerates message kinds; UnDefined comes first, so it is the zero value an unset MessageType
 * holds.
 */
using System.Windows;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Microsoft.Win32;

namespace Mitero.WPF.Services;

public enum MessageType
{
    UnDefined,
    Warning,
    Info,
    Error,
    QUESTION,
    Critical,
    Add,
}
