/*
 * Builds MiteroCommand instances around an asynchronous delegate. Every constructor ends in the
 * protected base constructor, which stores the delegate as _asyncCommand and leaves the
 * synchronous action unset. Execute starts the task without awaiting it and keeps IsBusy true
 * until the task ends, so CanExecute reports false while a run is pending.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using Mitero.WPF.Assets.Fonts;

namespace Mitero.WPF.Helpers.Commons;

[SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
public class MiteroCommandAsync : MiteroCommand
{
    public MiteroCommandAsync(Func<object, Task> action, string name, Glyphs iconPath, Predicate<object>? _canExecute,
        ButtonType appearance) : base(action, name, iconPath, _canExecute, appearance)
    {
    }

    public MiteroCommandAsync(Func<object, Task> action, string name, Glyphs iconPath, Predicate<object>? _canExecute)
        : this(action, name, iconPath, _canExecute, ButtonType.DontChangeTheme)
    {
    }

    public MiteroCommandAsync(Func<object, Task> action, string name, DrawingBrush iconPath,
        Predicate<object>? _canExecute)
        : this(action, name, Glyphs.empty, _canExecute, ButtonType.DontChangeTheme)
    {
        ImageBrush = iconPath;
    }

    /// <summary>
    /// The cast selects the DrawingBrush overload, so ImageBrush ends up null and the title is the
    /// literal "name".
    /// </summary>
    public MiteroCommandAsync(Func<object, Task> action, Func<bool> _canExecute)
        : this(action, "name", (DrawingBrush)null, x => _canExecute())
    {
    }

    public MiteroCommandAsync(Func<object, Task> action, string name)
        : this(action, name, Glyphs.empty, x => true, ButtonType.DontChangeTheme)
    {
    } // send in action only

    /// <summary>
    /// A null predicate still allows execution, because CanExecute refuses only when a predicate
    /// returns false.
    /// </summary>
    public MiteroCommandAsync(Func<object, Task> action, string name, Glyphs symbolResourceName)
        : this(action, name, symbolResourceName, null) // send in action and symbol only
    {
    }
}
